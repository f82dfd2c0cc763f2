/*
 * Calls the FE library's static DE and RUC clients against the external-services program that
 * ProgramaWeb starts, and calls the web program's DNI and RUC lookup endpoints over HTTP. The
 * constructor creates a client so the program starts and sets DEConfig.config. Tests that replace
 * DEConfig.config with another token manager or base address restore it in finally, because the
 * setting is static and shared by every test in the collection. Documento builds a small document
 * of type 6 that several calls reuse as request data. One test starts its own minimal API so it
 * can check how the clients handle HTTP errors.
 */
using FE.Schema.DE.Cancelacion;
using FE.Schema.DE.EnvioDE;
using FE.Schema.User;
using FE.Ws;
using FE.Ws.Envio;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Xunit;
using static FE.Schema.DE.Inutilizacion.Inutilizacion;
using static Pruebas.ProgramaWeb;

namespace Pruebas
{
    [Collection("web")]
    public class ServiciosExternosPruebas
    {
        private readonly ProgramaWeb programa;

        public ServiciosExternosPruebas(ProgramaWeb programa)
        {
            this.programa = programa;
            // The client created here is not kept.
            programa.CreateClient();   // el programa arranca y configura la libreria FE (DEConfig.config)
        }

        /// <summary>
        /// The given number is used both as ID_DE and as numeroComprobante; every document has one
        /// detail line of 2 units and a total of 1100.
        /// </summary>
        private static DE_Request.Cabecera Documento(string numero) => new DE_Request.Cabecera
        {
            ID_DE = numero, tipoDocElectronico = 6, timbrado = "12345678", numeroComprobante = numero, fechaHora = "2026-12-01T10:00:00", total = 1100,
            detalle = new List<DE_Request.Detalle> { new DE_Request.Detalle { codigo = "P1", cantidad = 2 } }
        };

        [Fact]
        public async Task ConsultaDniRuc_DesdeElServicioConLaKey()
        {
            var cliente = programa.CreateClient();
            // Without a Key header the two routes act differently: the DNI route answers 500,
            // while the RUC route answers with a JSON message.
            Assert.Equal(500, (int)(await cliente.GetAsync("/General/dni/46027897")).StatusCode);
            Assert.Equal("No ingreso la Key", Json(await cliente.GetAsync("/General/ruc/20131312955")).GetProperty("mensaje").GetString());

            cliente.DefaultRequestHeaders.Add("Key", "<CLIENT_API_KEY>");
            var dni = Json(await cliente.GetAsync("/General/dni/46027897"));
            Assert.Equal("DELGADO HUAMAN, ROXANA KARINA", dni.GetProperty("data").GetProperty("nombre_completo").GetString());
            // An unknown DNI or RUC still gets a JSON body, with success set to false.
            Assert.False(Json(await cliente.GetAsync("/General/dni/99999999")).GetProperty("success").GetBoolean());
            var ruc = Json(await cliente.GetAsync("/General/ruc/20131312955"));
            Assert.Equal("HABIDO", ruc.GetProperty("data").GetProperty("condicion").GetString());
            Assert.False(Json(await cliente.GetAsync("/General/ruc/20000000001")).GetProperty("success").GetBoolean());

            // La Key se toma de la configuracion (ConsultaDniRucKey)
            var rotada = programa.WithWebHostBuilder(b => b.ConfigureAppConfiguration((_, c) =>
                c.AddInMemoryCollection(new Dictionary<string, string> { ["ConsultaDniRucKey"] = "clave-rotada" }))).CreateClient();
            rotada.DefaultRequestHeaders.Add("Key", "<CLIENT_API_KEY>");
            // After the setting is replaced, the key that worked before is rejected.
            Assert.Equal("Ingrese una key valida", Json(await rotada.GetAsync("/General/dni/46027897")).GetProperty("mensaje").GetString());
            // Remove comes first because DefaultRequestHeaders.Add adds a further value to an
            // existing header instead of replacing it.
            rotada.DefaultRequestHeaders.Remove("Key");
            rotada.DefaultRequestHeaders.Add("Key", "clave-rotada");
            Assert.True(Json(await rotada.GetAsync("/General/dni/46027897")).GetProperty("success").GetBoolean());
        }

        [Fact]
        public async Task DocumentosElectronicos_EnvioConsultaCancelacionEInutilizacion()
        {
            var enviados = await DE.SendDTE(new[] { Documento("001-001-0000101"), Documento("001-001-0000102") }, Guid.NewGuid().ToString());
            // The results come back in the same order as the documents sent.
            Assert.Equal(new[] { "001-001-0000101", "001-001-0000102" }, enviados.Select(r => r.numeroComprobante));
            // Only the last ten digits are left free; the [12] lets one pattern match both
            // document numbers.
            Assert.All(enviados, r => Assert.Matches("^06800123450001001000010[12]1202612011[0-9]{10}$", r.codigoControl));
            // Index 1 is the document numbered 001-001-0000102.
            string cdc = enviados[1].codigoControl;

            var consulta = await DE.ConsultarDTE(6, "001-001-0000102", "12345678", Documento("001-001-0000102"), "");
            // The query by type, number and timbrado returns the same control code that the send
            // returned, in the approved state.
            Assert.Equal((cdc, "Aprobado"), (consulta.Single().codigoControl, consulta.Single().estado));
            var xml = (await DE.ConsultarCDC(cdc, Documento("001-001-0000102"), "")).Comprobantes.Single().xmlContent;
            // The XML returned by the control-code query uses that code as the Id attribute of its
            // DE element.
            Assert.Contains($"<DE Id=\"{cdc}\"><tipoDocElectronico>6</tipoDocElectronico>", xml);

            Assert.Equal("Cancelado", (await DE.Cancelacion(new List<CancelacionRequest> { new CancelacionRequest { cdc = cdc } }, "")).Single().estado);
            // A second cancellation of the same code reports that it is already cancelled, and the
            // later query shows the cancelled state.
            Assert.Equal("El documento ya fue cancelado", (await DE.Cancelacion(new List<CancelacionRequest> { new CancelacionRequest { cdc = cdc } }, "")).Single().descripcionResultado);
            Assert.Equal("Cancelado", (await DE.ConsultarDTE(6, "001-001-0000102", "12345678", Documento("001-001-0000102"), "")).Single().estado);

            var rango = new[] { "001-001-0000101", "001-001-0000103", "001-001-0000104" }
                .Select(n => new InutilizacionRequest { timbrado = "12345678", tipoDocElectronico = "6", numeroComprobante = n }).ToList();
            // Number 0000101 was already sent and is rejected; 0000103 and 0000104 were never used
            // and are marked unusable.
            Assert.Equal(new[] { "Rechazado", "Inutilizado", "Inutilizado" }, (await DE.Inutilizacion(rango, "")).Select(r => r.estado));
            // Once 0000103 has been marked unusable, sending a document with that number is
            // rejected.
            Assert.Equal("Rechazado", (await DE.SendDTE(new[] { Documento("001-001-0000103") }, "")).Single().estado);
        }

        [Fact]
        public async Task ConsultaRuc_YLoginConClaveErrada()
        {
            var conocido = await RUC.ConsultarRUC("80012345");
            Assert.Equal(("0502", "ELRIVO S.A.", "S"), (conocido.codigoRespuesta, conocido.razonSocial, conocido.facturadorElectronico));
            Assert.Equal("0500", (await RUC.ConsultarRUC("80000001")).codigoRespuesta);

            // The current configuration is kept so that finally can put it back.
            var configuracion = DEConfig.config;
            // Con un token vencido el API responde 401: se inicia sesion de nuevo y se reenvia el pedido
            DEConfig.config = new DEConfig(configuracion.BASE_URL, configuracion.Log, new TokenManager("facturador", "facturador123", new Token { accessToken = "vencido" }));
            try
            {
                Assert.Equal("0502", (await RUC.ConsultarRUC("80012345")).codigoRespuesta);
                // Both the RUC query and the document send succeed with the expired token, because
                // each one logs in again and retries.
                Assert.Equal("001-001-0000105", (await DE.SendDTE(new[] { Documento("001-001-0000105") }, "")).Single().numeroComprobante);
                // This token manager has no token and a wrong password, so its login fails and the
                // query throws.
                DEConfig.config = new DEConfig(configuracion.BASE_URL, configuracion.Log, new TokenManager("facturador", "mala"));
                var error = await Assert.ThrowsAsync<Exception>(() => RUC.ConsultarRUC("80012345"));
                Assert.Equal("No se ha podido iniciar sesión con el usuario facturador", error.Message);
            }
            finally
            {
                DEConfig.config = configuracion;
            }
        }

        [Fact]
        public async Task ErroresDelApi_SeRegistranYLasConsultasDevuelvenNull()
        {
            // Port 0 lets the system pick a free port; after StartAsync, api.Urls.First() gives
            // the address that was actually bound.
            await using var api = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            api.Run(async c =>
            {
                // The upload path gets 503 with a plain-text body; the timbrado query gets 404
                // with a JSON error; every other path gets 404 with an empty body.
                c.Response.StatusCode = c.Request.Path == "/comprobantes/uploadasync" ? 503 : 404;
                if (c.Request.Path == "/comprobantes/consultacomprobantetimbrado") await c.Response.WriteAsJsonAsync(new { error = "Comprobante no encontrado" });
                if (c.Response.StatusCode == 503) await c.Response.WriteAsync("En mantenimiento");
            });
            await api.StartAsync();
            var configuracion = DEConfig.config;
            var registros = new List<string>();
            // Each Log entry's Data is collected; the handler is removed in finally because the
            // Log object is shared.
            EventHandler registrar = (log, _) => registros.Add(((FE.Dominio.Log)log).Data);
            configuracion.Log.OnRegister += registrar;
            DEConfig.config = new DEConfig(api.Urls.First(), configuracion.Log, new TokenManager("facturador", "facturador123", new Token { accessToken = "t" }));
            try
            {
                // A 404 with a JSON error body makes the query return null instead of throwing.
                Assert.Null(await DE.ConsultarDTE(6, "001-001-0000999", "12345678", Documento("001-001-0000999"), ""));
                Assert.Null(await DE.ConsultarCDC("0680012345", Documento("001-001-0000999"), ""));   // 404 sin cuerpo
                // The 503 from the upload path makes the send throw, and the log entry ends with
                // the status code and the response body.
                await Assert.ThrowsAsync<Exception>(() => DE.SendDTE(new[] { Documento("001-001-0000999") }, ""));
                Assert.Contains(registros, r => r.EndsWith("Código:503\nMensaje:\nEn mantenimiento"));

                // Sin respuesta del API el inicio de sesion falla con su mensaje
                DEConfig.config = new DEConfig("http://127.0.0.1:1", configuracion.Log, new TokenManager("facturador", "facturador123"));
                // With nothing listening at the address, the login fails with the same message as
                // a wrong password.
                Assert.Equal("No se ha podido iniciar sesión con el usuario facturador", (await Assert.ThrowsAsync<Exception>(() => RUC.ConsultarRUC("80012345"))).Message);
            }
            finally
            {
                configuracion.Log.OnRegister -= registrar;
                DEConfig.config = configuracion;
            }
        }
    }
}
