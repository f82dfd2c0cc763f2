namespace Aplicacion.General.Models
{
    /// <summary>
    /// Clase de los datos de la sesion del usuario
    /// </summary>
    public class DatosSesion
    {
        /// <summary>
        /// Each field becomes a JWT claim of the same name. Claim rejects null, so all four must be
        /// set.
        /// </summary>
        public string docNumId { get; set; }
        public string persNombre { get; set; }
        public string persPaterno { get; set; }
        public string persMaterno { get; set; }
    }
}
