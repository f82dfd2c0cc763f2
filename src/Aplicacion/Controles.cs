/*
 * Shared helpers for the handlers. Two credential lookups against the usuario table return the
 * matching user's code, and a writer appends a TRANSACCIONBANCARD log row and saves the context.
 */
using Dominio;
using Microsoft.EntityFrameworkCore;
using Persistencia;
using System.Linq;
using System.Threading.Tasks;

namespace Aplicacion
{
    public static class Controles
    {
        /// <summary>
        /// Requires an exact name and password match plus PRONET equal to 1, and returns the
        /// CODUSUARIO of the first match.
        /// </summary>
        public static async Task<decimal?> UsuarioValidoAsync(ValdeRelDBContext context, string usuario, string password)
        {
            var validUsuario = await context.usuario
                .Where(u => u.DESUSUARIO.Equals(usuario) && u.PASSUSUARIO.Equals(password) && u.PRONET == 1)
                .Select(u => u.CODUSUARIO)
                .FirstOrDefaultAsync();

            return validUsuario;
        }

        /// <summary>
        /// Same lookup without the PRONET condition; the login handler uses this one.
        /// </summary>
        public static async Task<decimal?> UsuarioInventarioAsync(ValdeRelDBContext context, string usuario, string password)
        {
            var validUsuario = await context.usuario
                .Where(u => u.DESUSUARIO.Equals(usuario) && u.PASSUSUARIO.Equals(password))
                .Select(u => u.CODUSUARIO)
                .FirstOrDefaultAsync();

            return validUsuario;
        }

        /// <summary>
        /// Returns the row count that SaveChangesAsync reports for everything pending on the
        /// context.
        /// </summary>
        public static async Task<int> InsertarTransaccionBancard(ValdeRelDBContext context, string descripcion, string desRetorno)
        {
            var transaccion = new TRANSACCIONBANCARD();

            transaccion.descripcion = descripcion;
            transaccion.DesRetorno = desRetorno;


            context.TransaccionBancard.Add(transaccion);
            return await context.SaveChangesAsync();
        }

    }
}
