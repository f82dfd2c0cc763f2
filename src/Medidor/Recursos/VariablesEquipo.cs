/*
 * Holds public, writable static device settings: APP_NOMBRE and APP_MODELO_DISPOSITIVO are copied
 * once from Librerias.Clases.Variables when the type initializes, next to fixed numeric values and
 * four rate labels.
 */
namespace Aplicacion.Recursos
{
    public class VariablesEquipo
    {
        #region VARIABLES
        public static string APP_NOMBRE = Librerias.Clases.Variables.VAL_APP_NOMBRE;
        public static string APP_MODELO_DISPOSITIVO = Librerias.Clases.Variables.VAL_APP_MODELO_DISPOSITIVO;
        public static int RESPUESTA_TIEMPO = 200;
        public static int ID_DIR = 4099;
        public static int ID_CANT_REG = 1;

        public static string[] TARIFAS = { "Tarifa 1", "Tarifa 2", "Tarifa 3", "Tarifa 4" };

        public VariablesEquipo() { }
        #endregion
    }
}
