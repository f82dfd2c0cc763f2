namespace Aplicacion.General.Models
{
    /// <summary>
    /// Clase de una asignatura para las listas: codigo, nombre y horas
    /// </summary>
    public class ComboBoxAsignatura
    {
        public string id { get; set; }
        public string detalle { get; set; }
        /// <summary>
        /// Same shape as ComboBox, plus horas as an integer.
        /// </summary>
        public int horas { get; set; }
    }
}
