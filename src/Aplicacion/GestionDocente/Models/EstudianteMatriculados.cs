namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase que obtiene la lista de estudiantes matriculados por una asignatura
    /// </summary>
    public class EstudianteMatriculados
    {
        /// <summary>
        /// Propiedad que obtiene el codigo del estudiante
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Propiedad que obtiene el nombre completo del estudiante
        /// </summary>
        public string Nombre { get; set; }

        /// <summary>
        /// Propiedad que obtiene el celular del estudiante encontrado
        /// </summary>
        public string Celular { get; set; }
    }

}
