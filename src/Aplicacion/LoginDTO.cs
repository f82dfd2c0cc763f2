/*
 * Result of a successful login: the token, its expiry, and the linked controller's code and
 * trimmed description.
 */
using System;

namespace Aplicacion
{
    public class LoginDTO
    {
        public string token { get; set; }
        public DateTime expires { get; set; }
        public decimal codControlador { get; set; }
        public string descripcion { get; set; }
    }
}
