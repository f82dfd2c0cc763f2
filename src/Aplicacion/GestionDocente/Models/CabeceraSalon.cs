namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase de los datos de la cabecera de un salon
    /// </summary>
    public class CabeceraSalon
    {
        /// <summary>
        /// Propiedad del codigo del salon
        /// </summary>
        public int codigo { get; set; }

        /// <summary>
        /// Propiedad del codigo de la seccion 
        /// </summary>
        public string seccion { get; set; }

        /// <summary>
        /// Propiedad del codigo de la facultad
        /// </summary>
        public string facId { get; set; }

        /// <summary>
        /// Propiedad del nombre de la facultad
        /// </summary>
        public string facultad { get; set; }

        /// <summary>
        /// Propiedad del codigo de la carrera
        /// </summary>
        public string carId { get; set; }

        /// <summary>
        /// Propiedad del nombre de la carrera
        /// </summary>
        public string carrera { get; set; }

        /// <summary>
        /// Propiedad del codigo de la especialidad
        /// </summary>
        public string espId { get; set; }

        /// <summary>
        /// Propiedad del nombre de la especialidad
        /// </summary>
        public string especialidad { get; set; }

        /// <summary>
        /// Propiedad del codigo de la sede
        /// </summary>
        public string sedId { get; set; }

        /// <summary>
        /// Propiedad del nombre de la sede
        /// </summary>
        public string sede { get; set; }

        /// <summary>
        /// Propiedad del codigo de la modalidad
        /// </summary>
        public string macId { get; set; }

        /// <summary>
        /// Propiedad del nombre de la modalidad
        /// </summary>
        public string modalidad { get; set; }

        /// <summary>
        /// Propiedad del nivel
        /// </summary>
        public string nivel { get; set; }

        /// <summary>
        /// Propiedad del local
        /// </summary>
        public string local { get; set; }

        /// <summary>
        /// Propiedad del aula
        /// </summary>
        public string aula { get; set; }

        /// <summary>
        /// Propiedad del pabellon del aula
        /// </summary>
        public string pabellon { get; set; }

        /// <summary>
        /// Propiedad del plan de estudio
        /// </summary>
        public string planEstudio { get; set; }

        /// <summary>
        /// Propiedad del nombre de la seccion
        /// </summary>
        public string DescSeccion { get; set; }

        /// <summary>
        /// Propiedad del codigo del aula
        /// </summary>
        public int aulaId { get; set; }

        /// <summary>
        /// Propiedad del aforo del aula
        /// </summary>
        public int aforo { get; set; }

        /// <summary>
        /// Propioedad para indicar si es especial
        /// </summary>
        public bool especial { get; set; }

        /// <summary>
        /// Propiedad del año del salon
        /// </summary>
        public string anio { get; set; }

        /// <summary>
        /// Propiedad del periodo
        /// </summary>
        public string periodo { get; set; }
    }

}
