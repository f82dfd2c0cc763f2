namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase para obtener la lista de electivos
    /// </summary>
    public class ElectivoResponse
    {
        /// <summary>
        /// Propiedad del codigo de la asignatura
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// Propiedad del detalle de la asignatura
        /// </summary>
        public string detalle { get; set; }

        /// <summary>
        /// Propiedad de un electivo seleccionado
        /// </summary>
        public string seleccionado { get; set; }
    }

}
