namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase que obtiene el horario del aula especifica, este es un reemplazo de la clase Horario
    /// </summary>
    public class HorarioAula
    {
        /// <summary>
        /// Propiedad que obtiene el codigo de la asignatura
        /// </summary>
        public string asignaturaId { get; set; }

        /// <summary>
        /// Propiedad que obtiene el nombre de la carrera profesional 
        /// </summary>
        public string Car_Carrera{ get; set; }

       
        /// <summary>
        /// Propiedad que obtiene el codigo de la programacion del aula
        /// </summary>
        public int codCursal { get; set; }

        /// <summary>
        /// Propiedad que obtiene la hora de inicio de esa programacion
        /// </summary>
        public string hora_ini{ get; set; }

        /// <summary>
        /// Propiedad que obtiene la hora del fin de esa programacion
        /// </summary>
        public string hora_fin{ get; set; }

        /// <summary>
        /// Propiedad que obtiene el codigo del dia
        /// </summary>
        public int Dia { get; set; }

        /// <summary>
        /// Propiedad que obtiene el nombre de la asignatura
        /// </summary>
        public string Asignatura { get; set; }

        /// <summary>
        /// Propiedad que obtiene el nombre del aula
        /// </summary>
        public string Aula { get; set; }

        /// <summary>
        /// Propiedad que obtiene la seccion
        /// </summary>
        public string Seccion { get; set; }

        /// <summary>
        /// Propiedad que obtiene la observacion de la programacion
        /// </summary>
        public string Observacion { get; set; }

        /// <summary>
        /// Propiedad que obtiene el codigo del docente
        /// </summary>
        public string perId { get; set; }

        /// <summary>
        /// Propiedad que obtiene la capacidad maxima del aula
        /// </summary>
        public int Capacidad { get; set; }

        /// <summary>
        /// Propiedad que obtiene la ocupacion actual del aula
        /// </summary>
        public int Ocupado { get; set; }

        /// <summary>
        /// Propiedad que obtiene el nombre completo del docente
        /// </summary>
        public string Docente { get; set; }

        /// <summary>
        /// Propiedad que obtiene el codigo de color hexadecimal
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Propiedad que obtiene el modo de horas que tiene: academicas o cronologicas
        /// </summary>
        public string modHora { get; set; }

        /// <summary>
        /// Propiedad que obtiene la modalidad
        /// </summary>
        public string modalidad { get; set; }

        /// <summary>
        /// Proiedad que obtiene el estado de la programacion
        /// </summary>
        public string disponible { get; set; }

        /// <summary>
        /// Propiedad que obtiene la visibilidad de la programacion
        /// </summary>
        public int visible { get; set; }

        /// <summary>
        /// Propiedad que obtiene el nivel
        /// </summary>
        public string nivel { get; set; }

    }

}
