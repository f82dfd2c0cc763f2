namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase para registrar los electivos
    /// </summary>
    public class ElectivoRequest
    {
        /// <summary>
        /// Propiedad de la carrera
        /// </summary>
        public string carrera { get; set; }

        /// <summary>
        /// Propiedad del ciclo
        /// </summary>
        public string ciclo { get; set; }

        /// <summary>
        /// Propiedad de una lista electivos
        /// </summary>
        public string[] electivos { get; set; }

        /// <summary>
        /// Propiedad de la especialidad de la carrera
        /// </summary>
        public string especialidad{ get; set; }

        /// <summary>
        /// Propiedad de la sede
        /// </summary>
        public string sede { get; set; }

        /// <summary>
        /// Propiedad de la modalidad
        /// </summary>
        public string modalidad { get; set; }

        /// <summary>
        /// Propiedad del plan de estudio
        /// </summary>
        public string planEst { get; set; }
        
        /// <summary>
        /// Propiedad del usuario
        /// </summary>
        public string usuario { get; set; }
    }
}
