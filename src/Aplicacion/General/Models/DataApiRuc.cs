namespace Aplicacion.General.Models
{
    /// <summary>
    /// Clase de los datos de una empresa que devuelve el servicio de consulta RUC
    /// </summary>
    public class DataApiRuc
    {
        /// <summary>
        /// Snake_case names because System.Text.Json matches JSON field names case-sensitively.
        /// </summary>
        public string ruc { get; set; }
        public string nombre_o_razon_social { get; set; }
        public string estado { get; set; }
        public string condicion { get; set; }
        public string direccion { get; set; }
    }
}
