namespace Aplicacion.General.Models
{
    /// <summary>
    /// Clase de la entrada de auditoria que el cliente registra
    /// </summary>
    public class Logs
    {
        /// <summary>
        /// Written verbatim into the daily audit file, with null printed as empty.
        /// </summary>
        public string uri { get; set; }
        public string error { get; set; }
        public string errorInfo { get; set; }
        public string detalle { get; set; }
    }
}
