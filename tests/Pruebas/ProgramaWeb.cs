using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using MediatR;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Pruebas
{
    /// <summary>
    /// El programa web tal como arranca (Program y Startup), en el entorno Development: base de datos PostgreSQL de db/postgresql,
    /// con el programa de servicios externos (stubs/ServiciosExternos) escuchando en la direccion de su configuracion
    /// </summary>
    public class ProgramaWeb : WebApplicationFactory<Aplicacion.Program>
    {
        /// <summary>
        /// The port must match the address the web program's configuration points at. A second stub
        /// started at the same time could not bind it.
        /// </summary>
        private readonly WebApplication servicios = ServiciosExternos.Programa.Crear(new[] { "--urls", "http://127.0.0.1:5090" });

        public ProgramaWeb()
        {
            // Fixture constructors can't await. The stub must be up before the web program calls
            // it.
            servicios.StartAsync().Wait();
        }

        protected override void Dispose(bool disposing)
        {
            // The stub stops before the factory disposes the web program.
            servicios.StopAsync().Wait();
            base.Dispose(disposing);
        }

        public HttpClient ClienteConToken(string token = null)
        {
            // With no token given, it logs in with the seeded user and uses the "permiso" value as
            // the bearer token.
            var cliente = CreateClient();
            if (token == null)
            {
                var respuesta = cliente.PostAsJsonAsync("/General/Login", new { usuario = "12345678", clave = "clave123" }).Result;
                token = JsonDocument.Parse(respuesta.Content.ReadAsStringAsync().Result).RootElement.GetProperty("permiso").GetString();
            }
            cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return cliente;
        }

        /// <summary>
        /// El IMediator del proveedor de servicios del programa, en un ambito nuevo
        /// </summary>
        public IMediator Mediador()
        {
            // A new scope on each call keeps scoped services such as the DbContext from being
            // shared between sends.
            return Services.CreateScope().ServiceProvider.GetRequiredService<IMediator>();
        }

        /// <summary>
        /// El mensaje de la ManejadorExcepcion (400) con que el manejador rechaza el pedido
        /// </summary>
        public static async Task<string> Error(Task<object> pedido)
        {
            // Fails the test unless the request ends in ManejadorExcepcion with 400.
            var error = await Assert.ThrowsAsync<Aplicacion.ManejadorError.ManejadorExcepcion>(() => pedido);
            Assert.Equal(System.Net.HttpStatusCode.BadRequest, error.Codigo);
            return error.Errores.ToString();
        }

        public static JsonElement Json(HttpResponseMessage respuesta)
        {
            return JsonDocument.Parse(respuesta.Content.ReadAsStringAsync().Result).RootElement;
        }
    }

    [CollectionDefinition("web")]
    public class ColeccionWeb : ICollectionFixture<ProgramaWeb> { }
}
