namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clse de la Proyeccion
    /// </summary>
    public class Proyeccion
    {
        /// <summary>
        /// Propiedad a obtener la cantidad de proyectabilidad
        /// </summary>
        public int Cantidad { get; set; }

        /// <summary>
        /// Propiedad que obtienes la cantidad registrado de una asignatura
        /// </summary>
        public int Registrados { get; set; }

        /// <summary>
        /// Propiedad que obtienes el cantidad sobrante de una asignatura
        /// </summary>
        public int Sobrante { get; set; }
    }

}
