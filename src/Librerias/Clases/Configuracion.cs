/*
 * Sets an application's window title from a resource key, stores and reads a language value in the
 * current user's registry, and returns the folder of the running assembly. The registry path is
 * HKCU\Software\<company>\<device model>\<version>, with each segment read from the application
 * resources "EmpresaNombreComercial", "AppModeloDispositivo" and "AppVersion". The setter creates
 * any missing levels of that path, while the getter only opens existing ones. Both registry
 * methods swallow every exception, so callers get no error signal.
 */
using System;
using System.Windows;

namespace Librerias.Clases
{
    public static class Configuracion
    {
        /// <summary>
        /// Builds a new Style based on the current "Pantalla" style, adds a Title setter, and
        /// stores it back under the same key. Lookups of "Pantalla" made after this call see the
        /// title. The window passed in gets its Title set directly.
        /// </summary>
        public static void SetAplicacionNombre(Window pPantalla, string pAppNombre)
        {
            // pAppNombre is a resource key, not the title itself. If the key is absent, the title
            // becomes null.
            string lcAppNombre = Application.Current.Resources[pAppNombre] as string;

            Style lcStyle;
            lcStyle = new Style();
            lcStyle.TargetType = typeof(Window);
            // BasedOn chains to the previous style, so each call nests one more style level.
            lcStyle.BasedOn = Application.Current.Resources["Pantalla"] as Style;
            lcStyle.Setters.Add(new Setter(Window.TitleProperty, lcAppNombre));

            Application.Current.Resources["Pantalla"] = lcStyle;

            pPantalla.Title = lcAppNombre;
        }
        /// <summary>
        /// Writes pIdioma as the "Idioma" value, creating the company, device and version subkeys
        /// when they do not exist. A failure, such as a null resource name, leaves the registry
        /// unchanged without telling the caller.
        /// </summary>
        public static void SetAplicacionIdioma(string pIdioma)
        {
            try
            {
                string lcId = "Idioma";

                string EmpresaNombre = Application.Current.Resources["EmpresaNombreComercial"] as string;
                string ModeloDispositivo = Application.Current.Resources["AppModeloDispositivo"] as string;
                string AppVersion = Application.Current.Resources["AppVersion"] as string;

                using Microsoft.Win32.RegistryKey lcSoftware = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
                using Microsoft.Win32.RegistryKey lcEmpresa = lcSoftware.OpenSubKey(EmpresaNombre, true) ?? lcSoftware.CreateSubKey(EmpresaNombre);
                using Microsoft.Win32.RegistryKey lcDispositivo = lcEmpresa.OpenSubKey(ModeloDispositivo, true) ?? lcEmpresa.CreateSubKey(ModeloDispositivo, true);
                using Microsoft.Win32.RegistryKey lcAppVersion = lcDispositivo.OpenSubKey(AppVersion, true) ?? lcDispositivo.CreateSubKey(AppVersion, true);

                lcAppVersion.SetValue(lcId, pIdioma);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Walks the same path without creating keys and returns "" when any level is missing. A
        /// missing "Idioma" value makes GetValue return null, so ToString throws. The catch then
        /// also yields "".
        /// </summary>
        public static string GetAplicacionIdioma()
        {
            string lcId = "Idioma";
            string AppIdioma = "";

            try
            {
                string EmpresaNombre = Application.Current.Resources["EmpresaNombreComercial"] as string;
                string ModeloDispositivo = Application.Current.Resources["AppModeloDispositivo"] as string;
                string AppVersion = Application.Current.Resources["AppVersion"] as string;

                using Microsoft.Win32.RegistryKey lcSoftware = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);

                if (lcSoftware != null)
                {
                    using Microsoft.Win32.RegistryKey lcEmpresa = lcSoftware.OpenSubKey(EmpresaNombre, true);

                    if (lcEmpresa != null)
                    {
                        using Microsoft.Win32.RegistryKey lcDispositivo = lcEmpresa.OpenSubKey(ModeloDispositivo, true);
                        if (lcDispositivo != null)
                        {
                            using Microsoft.Win32.RegistryKey lcAppVersion = lcDispositivo.OpenSubKey(AppVersion, true);

                            if (lcAppVersion != null)
                            {
                                AppIdioma = lcAppVersion.GetValue(lcId).ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            return AppIdioma;
        }
        public static string GetRutaAplicacion()
        {
            try
            {
                // Returns "" if the assembly location cannot be resolved.
                return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
            catch (Exception) { }

            return "";
        }
    }
}
