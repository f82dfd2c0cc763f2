/*
 * Drives the General endpoints through the web host of the shared ProgramaWeb fixture: login, the
 * user's data, menu and lists, the audit log and the token check. Clients come either from
 * CreateClient, with no token, or from ClienteConToken, with one. Responses are read with Json
 * before their properties are checked.
 */
using System.Net;
using System.Net.Http.Json;
using Xunit;
using static Pruebas.ProgramaWeb;

namespace Pruebas
{
    /// <summary>
    /// Tests in the "web" collection share one ProgramaWeb instance, and xUnit does not run them in
    /// parallel with each other.
    /// </summary>
    [Collection("web")]
    public class GeneralPruebas
    {
        private readonly ProgramaWeb programa;
        public GeneralPruebas(ProgramaWeb programa) => this.programa = programa;

        [Fact]
        public async Task Login_ConClaveCorrectaDaTokenYConClaveErradaElMensaje()
        {
            var cliente = programa.CreateClient();
            var mala = await cliente.PostAsJsonAsync("/General/Login", new { usuario = "12345678", clave = "otra" });
            // A wrong password is not answered with 401: it comes back as a 500 whose JSON body
            // carries the text in "mensaje".
            Assert.Equal(HttpStatusCode.InternalServerError, mala.StatusCode);
            Assert.Equal("Usuario y/o contraseña incorrectos", Json(mala).GetProperty("mensaje").GetString());

            var usuario = Json(await programa.ClienteConToken().GetAsync("/General/getUsuario"));
            Assert.Equal("12345678", usuario.GetProperty("docNumId").GetString());
            Assert.Equal("Perez", usuario.GetProperty("persPaterno").GetString());
        }

        [Fact]
        public async Task RutaProtegidaSinTokenResponde401()
        {
            var respuesta = await programa.CreateClient().GetAsync("/General/getAplicaciones");
            Assert.Equal(HttpStatusCode.Unauthorized, respuesta.StatusCode);
        }

        [Fact]
        public async Task ObtenerMenu_ArmaElArbolDeLaAplicacionDelUsuario()
        {
            var menu = Json(await programa.ClienteConToken().GetAsync("/General/obtenerMenu/1"));
            // Application 1 yields two top-level entries, and the first one holds its children in
            // "hijos" in the order shown. Application 2 yields an empty array.
            Assert.Equal(2, menu.GetArrayLength());
            Assert.Equal("Horarios", menu[0].GetProperty("nombre").GetString());
            var hijos = menu[0].GetProperty("hijos");
            Assert.Equal(new[] { "Por seccion", "Por aula" }, hijos.EnumerateArray().Select(h => h.GetProperty("nombre").GetString()));
            Assert.Equal(0, Json(await programa.ClienteConToken().GetAsync("/General/obtenerMenu/2")).GetArrayLength());
        }

        [Fact]
        public async Task Listas_AplicacionesFacultadesSedesModalidadesCarrerasEspecialidades()
        {
            var cliente = programa.ClienteConToken();
            // Ids blocks on .Result and joins the "id" of each item in the response's "list"
            // property. An example is "FAC01,FAC02", so the order the endpoint returns matters.
            string Ids(string ruta) => string.Join(",", Json(cliente.GetAsync(ruta).Result).GetProperty("list").EnumerateArray().Select(x => x.GetProperty("id").GetString()));

            Assert.Equal(1, Json(await cliente.GetAsync("/General/getAplicaciones"))[0].GetProperty("id").GetInt32());
            Assert.Equal("FAC01,FAC02", Ids("/General/getFacultad/12345678"));
            Assert.Equal("SED01,SED02", Ids("/General/getSede/12345678"));
            Assert.Equal("MOD01", Ids("/General/getModalidad/12345678/SED02"));
            Assert.Equal("CAR01,CAR02", Ids("/General/getCarrera/FAC01"));
            Assert.Equal("ESP01,ESP02", Ids("/General/getEspecialidad/CAR01"));
        }

        [Fact]
        public async Task Auditoria_AgregaLaEntradaAlArchivoDelDia_YLogin1Responde400()
        {
            var cliente = programa.CreateClient();
            var marca = Guid.NewGuid().ToString();
            if (Directory.Exists("Logs")) Directory.Delete("Logs", true);   // sin la carpeta de registros, se crea
            var respuesta = await cliente.PostAsJsonAsync("/General/auditoria", new { uri = "/x", error = marca, errorInfo = "i", detalle = "d" });
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            var hoy = DateTime.Today;
            // The log file name is day-month-year without zero padding, so day 5 of month 3 gives
            // a name starting "5-3-".
            Assert.Contains($"ERROR: {marca}", File.ReadAllText($"Logs/{hoy.Day}-{hoy.Month}-{hoy.Year}.txt"));

            // An empty body on Login1 is rejected with 400. The token-protected "/General" route
            // answers plain text, not JSON.
            Assert.Equal(HttpStatusCode.BadRequest, (await cliente.PostAsJsonAsync("/General/Login1", new { })).StatusCode);
            Assert.StartsWith("Tu dirección IP es", await programa.ClienteConToken().GetStringAsync("/General"));
        }
    }
}
