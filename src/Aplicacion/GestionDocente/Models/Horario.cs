namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase de los datos del Horario
    /// </summary>
    public class Horario
    {
        /// <summary>
        /// Propiedad del codigo de la asignatura
        /// </summary>
        public string asignaturaId { get; set; }

        /// <summary>
        /// Propiedad del codigo de la programacion en el supersalon
        /// </summary>
        public int codCursal { get; set; }

        /// <summary>
        /// Propiedad de la hora inicio de clase
        /// </summary>
        public string hora_ini{ get; set; }

        /// <summary>
        /// Propiedad del codigo de la hora final
        /// </summary>
        public string hora_fin{ get; set; }

        /// <summary>
        /// Propiedad del codigo de su dia
        /// </summary>
        public int Dia { get; set; }

        /// <summary>
        /// Propiedad del nombre de la asignatura
        /// </summary>
        public string Asignatura { get; set; }

        /// <summary>
        /// Propiedad del nombre del aula
        /// </summary>
        public string Aula { get; set; }

        /// <summary>
        /// Propiedad de la seccion
        /// </summary>
        public string Seccion { get; set; }

        /// <summary>
        /// Propiedad de la observacion de la asignatura
        /// </summary>
        public string Observacion { get; set; }

        /// <summary>
        /// Propiedad del codigo del docente
        /// </summary>
        public string perId { get; set; }

        /// <summary>
        /// Propiedad de la capacidad del aula
        /// </summary>
        public int Capacidad { get; set; }

        /// <summary>
        /// Propiedad de la ocupacion actual del aula
        /// </summary>
        public int Ocupado { get; set; }

        /// <summary>
        /// Propiedad del nombre del docente encargado
        /// </summary>
        public string Docente { get; set; }

        /// <summary>
        /// Propiedad del codigo del color
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Propiedad del formato de las horas
        /// </summary>
        public string modHora { get; set; }

        /// <summary>
        /// Propiedad de la modalidad
        /// </summary>
        public string modalidad { get; set; }

        /// <summary>
        /// Propiedad que indica si esta disponible
        /// </summary>
        public string disponible { get; set; }

        /// <summary>
        /// Propiedad que indica si esta visible
        /// </summary>
        public int visible { get; set; }
    }

}
