namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase de una fila de la carga lectiva: asignatura programada en una seccion, con su docente y sus horas
    /// </summary>
    public class CargaLectiva
    {
        public string sede { get; set; }
        public string modalidad { get; set; }
        public string facultad { get; set; }
        public string carrera { get; set; }
        public string nivel { get; set; }
        public string seccion { get; set; }
        public string asignatura { get; set; }
        public string docente { get; set; }
        /// <summary>
        /// Only horas is numeric, and every other field is text.
        /// </summary>
        public int horas { get; set; }
    }
}
