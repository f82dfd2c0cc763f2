namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase de los datos a registrar un horario de una asignatura
    /// </summary>
    public class RequestAsignaturaHorario
    {
        /// <summary>
        /// Propiedad del codigo de la programacion del supersalon
        /// </summary>
        public int cursal { get; set; }

        /// <summary>
        /// Propiedad del codigo de la seccion del aula
        /// </summary>
        public int codSaltem { get; set; }
        
        /// <summary>
        /// Propiedad del codigo de la asignatura
        /// </summary>
        public string codAsignatura { get; set; }
        
        /// <summary>
        /// Propiedad del aforo de la programacion
        /// </summary>
        public int capacidad { get; set; }
        
        /// <summary>
        /// Propiedad de la hora de inicio de la asignatura
        /// </summary>
        public string horaIni { get; set; }
        
        /// <summary>
        /// Propiedad de la hora fin de la asignatura
        /// </summary>
        public string horaFin { get; set; }
        
        /// <summary>
        /// Propiedad del codigo del dia
        /// </summary>
        public int codDia { get; set; }
        
        /// <summary>
        /// Propiedad de las horas academicas acumuladas en total
        /// </summary>
        public int horasAcademicas { get; set; }

        /// <summary>
        /// Propiedad del codigo HEX de color
        /// </summary>
        public string color { get; set; }
        
        /// <summary>
        /// Propiedad de la observacion
        /// </summary>
        public string observacion { get; set; }
        
        /// <summary>
        /// Propiedad del codigo del docente
        /// </summary>
        public string perId { get; set; }
        
        /// <summary>
        /// Propiedad de la modalidad
        /// </summary>
        public string modalidad { get; set; }
        
        /// <summary>
        /// Propiedad del codigo del usuario que registra
        /// </summary>
        public string userReg { get; set; }
        
        /// <summary>
        /// Propiedad del modo de horas si es academica o cronologica
        /// </summary>
        public string modHoras { get; set; }
        
        /// <summary>
        /// Propiedad del indicador automatico de la programacion
        /// </summary>
        public int auto { get; set; }
        
        /// <summary>
        /// Propiedad de la visibilidad de la programacion
        /// </summary>
        public int visible { get; set; }

        /// <summary>
        /// Constructor de cursal a 0
        /// </summary>
        public RequestAsignaturaHorario()
        {
            // Zero marks a programming that is not yet stored. insertarAsignaturaHorario never
            // sends cursal, so the procedure does not receive one on insert. putAsignaturaHorario
            // sends it as cod_cursal to pick the row to update, so it must hold the stored code
            // there. An int field already starts at 0, so this line only makes that default
            // explicit. The class is also the row type returned by both calls.
            this.cursal = 0;
        }
    }

}
