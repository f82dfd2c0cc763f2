namespace Aplicacion.General.Models
{
    /// <summary>
    /// Clase de un elemento de lista: codigo y detalle
    /// </summary>
    public class ComboBox
    {
        /// <summary>
        /// Shape shared by every list endpoint of GeneralService.
        /// </summary>
        public string id { get; set; }
        public string detalle { get; set; }
    }
}
