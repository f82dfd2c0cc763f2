namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase que se obtiene los datos del Docente
    /// </summary>
    public class Docente
    {
        /// <summary>
        /// Propiedad que se obtiene el codigo
        /// </summary>
        public string PerId { get; set; }

        /// <summary>
        /// Propiedad que se obtiene el nombre completo del docente
        /// </summary>
        public string Nombre { get; set; }
    }

}
