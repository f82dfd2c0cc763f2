namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase de los datos ahacer registrando un salon en el repositorio de horario
    /// </summary>
    public class RequestHorario
    {
        /// <summary>
        /// Propiedad de la facultad a la que pertenece
        /// </summary>
        public string facultad { get; set; }

        /// <summary>
        /// Propiedad de la sede a la que pertenece
        /// </summary>
        public string sede { get; set; }

        /// <summary>
        /// Propiedad de la modalidad a la que pertenece
        /// </summary>
        public string modalidad { get; set; }

        /// <summary>
        /// Propiedad de la carrera profesional 
        /// </summary>
        public string programa { get; set; }

        /// <summary>
        /// Propiedad del nivel al que perteneces
        /// </summary>
        public string nivel { get; set; }

        /// <summary>
        /// Propiedad del local al que pertenece
        /// </summary>
        public string local { get; set; }

        /// <summary>
        /// Propiedad del aula
        /// </summary>
        public string aula { get; set; }

        /// <summary>
        /// Propiedad de del responsable que da la indicacion del salon
        /// </summary>
        public string responsable{ get; set; }

        /// <summary>
        /// Propiedad del plan de estudio de una carrera profesional
        /// </summary>
        public string plan { get; set; }

        /// <summary>
        /// Propiedad de la seccion que esta pertenece
        /// </summary>
        public string seccion { get; set; }

        /// <summary>
        /// Propiedad de la especialidad que esta pertenece
        /// </summary>
        public string especialidad { get; set; }

        /// <summary>
        /// Propiedad del codigo del aula
        /// </summary>
        public int aulaId { get; set; }

        /// <summary>
        /// Propiedad del periodo a la que pertenecera el salon
        /// </summary>
        public string periodo { get; set; }

        /// <summary>
        /// Propiedad del año a la que pertenecera el salon
        /// </summary>
        public string anio { get; set; }
    }

}
