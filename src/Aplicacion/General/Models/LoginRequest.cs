namespace Aplicacion.General.Models
{
    /// <summary>
    /// Clase de las credenciales del inicio de sesion
    /// </summary>
    public class LoginRequest
    {
        /// <summary>
        /// Both values go unchanged to the login stored procedure.
        /// </summary>
        public string usuario { get; set; }
        public string clave { get; set; }
    }
}
