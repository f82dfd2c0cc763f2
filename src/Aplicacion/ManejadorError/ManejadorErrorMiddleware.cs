/*
 * Middleware that turns a ManejadorExcepcion thrown further down the pipeline into the HTTP
 * response.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Aplicacion.ManejadorError
{
    /// <summary>
    /// Devuelve una ManejadorExcepcion como respuesta: su codigo HTTP y sus errores
    /// </summary>
    public class ManejadorErrorMiddleware
    {
        private readonly RequestDelegate siguiente;

        public ManejadorErrorMiddleware(RequestDelegate siguiente)
        {
            this.siguiente = siguiente;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await siguiente(context);
            }
            catch (ManejadorExcepcion e)
            {
                // Only ManejadorExcepcion is caught, and other exceptions pass up unchanged; the
                // body is written as JSON of the form { errores: ... }.
                context.Response.StatusCode = (int)e.Codigo;
                await context.Response.WriteAsJsonAsync(new { errores = e.Errores });
            }
        }
    }
}
