using System.Windows;

namespace Aplicacion
{
    /// <summary>
    /// Inicio de la aplicación: abre la pantalla de conexión (Inicio)
    /// </summary>
    public partial class App : Application
    {
    }
}
