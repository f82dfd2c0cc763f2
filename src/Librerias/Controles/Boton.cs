using System.Windows.Controls;

namespace Librerias.Controles
{
    /// <summary>
    /// Botón con un texto que se puede traducir
    /// </summary>
    public class Boton : Button
    {
        /// <summary>
        /// Maps the text onto Content; reads null when Content is null.
        /// </summary>
        public string Texto
        {
            get => Content?.ToString();
            set => Content = value;
        }
    }
}
