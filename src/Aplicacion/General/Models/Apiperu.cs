namespace Aplicacion.General.Models
{
    /// <summary>
    /// Clase de la respuesta del servicio de consulta DNI/RUC
    /// </summary>
    public class Apiperu<T> where T : class
    {
        /// <summary>
        /// data is null whenever success is false in getRucApi.
        /// </summary>
        public bool success { get; set; }
        public T data { get; set; }
    }
}
