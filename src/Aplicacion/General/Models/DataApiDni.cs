namespace Aplicacion.General.Models
{
    /// <summary>
    /// Clase de los datos de una persona que devuelve el servicio de consulta DNI
    /// </summary>
    public class DataApiDni
    {
        /// <summary>
        /// Snake_case names because System.Text.Json matches JSON field names case-sensitively.
        /// </summary>
        public string numero { get; set; }
        public string nombre_completo { get; set; }
        public string nombres { get; set; }
        public string apellido_paterno { get; set; }
        public string apellido_materno { get; set; }
    }
}
