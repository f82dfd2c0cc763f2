/*
 * Tests the inventory API for a user linked to a controller: login, the read routes of an
 * apertura, validation of counted products, insertion numbered from the PC's range, and two kinds
 * of quantity update. ClienteControlador supplies the usual client. Contados builds request
 * bodies, Insertar posts them with the numbering headers, and Cantidad reads back one row. Some
 * handlers are called directly through programa.Mediador().Send, and their failures are read with
 * Error.
 */
using System.Net;
using System.Net.Http.Json;
using Aplicacion;
using Aplicacion.Sucursal;
using Aplicacion.TipoComprobante;
using Xunit;
using static Pruebas.ProgramaWeb;

namespace Pruebas
{
    [Collection("web")]
    public class InventarioPruebas
    {
        private readonly ProgramaWeb programa;
        public InventarioPruebas(ProgramaWeb programa) => this.programa = programa;

        /// <summary>
        /// Logs in through the mediator rather than over HTTP, then adds the token and the
        /// "numapertura" header AP-0001. Every request from this client refers to that apertura
        /// unless a test changes the header.
        /// </summary>
        private async Task<HttpClient> ClienteControlador()
        {
            var login = await programa.Mediador().Send(new LoginUsuario.EjecutaLoginUsuario { username = "jgomez", password = "inv123", serial = "SER-001" });
            var cliente = programa.ClienteConToken(login.token);
            cliente.DefaultRequestHeaders.Add("numapertura", "AP-0001");
            return cliente;
        }

        [Fact]
        public async Task LoginUsuario_DaTokenAlControladorYRechazaLosDemas()
        {
            var login = await programa.Mediador().Send(new LoginUsuario.EjecutaLoginUsuario { username = "jgomez", password = "inv123", serial = "SER-001" });
            // The login answer carries the controller's code and description and an expiry later
            // than the current UTC time.
            Assert.Equal(3m, login.codControlador);
            Assert.Equal("Controlador Deposito Central", login.descripcion);
            Assert.True(login.expires > DateTime.UtcNow);

            var mediador = programa.Mediador();
            // Three failures are told apart, each with its own message: a wrong password, a user
            // with no linked controller, and a request with no serial.
            Assert.Equal("Usuario y/o Contraseña incorrectos",
                await Error(mediador.Send((object)new LoginUsuario.EjecutaLoginUsuario { username = "jgomez", password = "mala", serial = "SER-001" })));
            Assert.Equal("Usuario no esta enlazado con un controlador.",
                await Error(mediador.Send((object)new LoginUsuario.EjecutaLoginUsuario { username = "lruiz", password = "abc", serial = "SER-001" })));
            Assert.Equal("Campo serial(Requerido) no ingresado",
                await Error(mediador.Send((object)new LoginUsuario.EjecutaLoginUsuario { username = "lruiz", password = "abc" })));
        }

        /// <summary>
        /// Each row names a route under /api/Inventario, a fragment that must appear (compared
        /// ignoring case) and a text that must not appear (compared with case). For "/Consulta",
        /// the absence of "[" shows the answer is a single object, not an array.
        /// </summary>
        [Theory]
        [InlineData("", "\"CODPRODUCTO\":1001", "\"CODPRODUCTO\":1003")]
        [InlineData("/ProductosInventariadosxd", "\"NUMINVENTARIO\":\"121\",\"CODPRODUCTO\":1002", "1001")]
        [InlineData("/ProductosInventarioAperturaxd", "\"CODPRODUCTO\":1002,\"CODIGOBARRA\":\"7790001000028\"", "\"codproducto\":1003")]
        [InlineData("/Inventario_x_Apertura", "\"CODINVENTARIO\":50,\"NUMINVENTARIO\":\"121\"", "1001")]
        [InlineData("/Consulta", "\"CODINVENTARIOAPERTURA\":10,\"CODSUCURSAL\":1", "[")]
        [InlineData("/Consulta/Producto", "\"codproducto\":1002", "1001")]
        [InlineData("/Consultar", "\"codproducto\":1003", "AP-0002")]
        public async Task Consultas_DevuelvenLasFilasDeLaApertura(string ruta, string esperado, string ausente)
        {
            var cliente = await ClienteControlador();
            // These headers go with every row; in the "/Consulta/Producto" row they bring product
            // 1002 and keep 1001 out.
            cliente.DefaultRequestHeaders.Add("codigobarra", "7790001000028");
            cliente.DefaultRequestHeaders.Add("codproducto", "1002");
            string cuerpo = await cliente.GetStringAsync("/api/Inventario" + ruta);
            Assert.Contains(esperado, cuerpo, StringComparison.OrdinalIgnoreCase);
            Assert.DoesNotContain(ausente, cuerpo);
        }

        [Fact]
        public async Task SinNumeroDeApertura_Responde400ConElMensajeDelManejador()
        {
            var cliente = await ClienteControlador();
            cliente.DefaultRequestHeaders.Remove("numapertura");
            var respuesta = await cliente.GetAsync("/api/Inventario/Inventario_x_Apertura");
            Assert.Equal(HttpStatusCode.BadRequest, respuesta.StatusCode);
            // A missing header gives 400, with the handler's text in "errores".
            Assert.Equal("Campo numapertura(requerido) no ingresado", Json(respuesta).GetProperty("errores").GetString());

            // An apertura number that does not exist gives the same text on Consulta and on
            // Consulta/Producto, with or without a barcode.
            cliente.DefaultRequestHeaders.Add("numapertura", "AP-9999");
            Assert.Equal("Numero de Apertura no encontrado. Verifique!!!", Json(await cliente.GetAsync("/api/Inventario/Consulta")).GetProperty("errores").GetString());
            Assert.Equal("Numero de Apertura no encontrado. Verifique!!!", Json(await cliente.GetAsync("/api/Inventario/Consulta/Producto")).GetProperty("errores").GetString());
            cliente.DefaultRequestHeaders.Add("codigobarra", "7790001000028");
            Assert.Equal("Numero de Apertura no encontrado. Verifique!!!", Json(await cliente.GetAsync("/api/Inventario/Consulta/Producto")).GetProperty("errores").GetString());
        }

        [Fact]
        public async Task Validar_RevisaCadaProductoContado()
        {
            var cliente = await ClienteControlador();
            // The four counts are judged one by one, in order. 1001 passes, 1002 is already
            // counted in the apertura, and 1003 is not assigned to the controller. The repeated
            // 1001 fails only on its negative quantity.
            var productos = new[]
            {
                new { NUMAPERTURA = "AP-0001", CODPRODUCTO = 1001m, CANTIDAD = 38m },
                new { NUMAPERTURA = "AP-0001", CODPRODUCTO = 1002m, CANTIDAD = 10m },
                new { NUMAPERTURA = "AP-0001", CODPRODUCTO = 1003m, CANTIDAD = 5m },
                new { NUMAPERTURA = "AP-0001", CODPRODUCTO = 1001m, CANTIDAD = -1m },
            };
            var resultado = Json(await cliente.PostAsJsonAsync("/api/Inventario/Validar", productos));
            Assert.Equal(new[] { "OK", "Producto ya inventariado en la apertura", "Producto no asignado al controlador", "Cantidad no valida" },
                resultado.EnumerateArray().Select(r => r.GetProperty("mensaje").GetString()));

            // An empty array is refused by both Validar and the insert route with the same
            // "productos" message. MODIFICAR_INVENTARIO_NUEVO instead reports an empty list in
            // "resultado" as nothing to update.
            foreach (var ruta in new[] { "/api/Inventario/Validar", "/api/Inventario" })
            {
                var vacio = await cliente.PostAsJsonAsync(ruta, Array.Empty<object>());
                Assert.Equal("Campo productos(requerido) no ingresado", Json(vacio).GetProperty("errores").GetString());
            }
            var sinCambios = await cliente.PutAsJsonAsync("/api/Inventario/MODIFICAR_INVENTARIO_NUEVO", Array.Empty<object>());
            Assert.Equal("NO HAY PRODUCTOS QUE ACTUALIZAR", Json(sinCambios).GetProperty("resultado").GetString());
        }

        /// <summary>
        /// Builds the body for an insert or an update: one object per (producto, cantidad) pair,
        /// all sharing the given apertura number and code.
        /// </summary>
        private static object[] Contados(string numapertura, decimal codinventarioapertura, params (int producto, int cantidad)[] productos) =>
            productos.Select(p => new { NUMAPERTURA = numapertura, CODINVENTARIOAPERTURA = codinventarioapertura, CODPRODUCTO = p.producto, CANTIDAD = p.cantidad }).ToArray();

        /// <summary>
        /// Sends the insert with the codsucursal, codcomprobante and IP headers that select the
        /// numbering range, plus ID. It fails the test on any status other than 200 and returns the
        /// body, which is the assigned inventory number.
        /// </summary>
        private async Task<string> Insertar(HttpClient cliente, string ip, object[] productos)
        {
            var pedido = new HttpRequestMessage(HttpMethod.Post, "/api/Inventario") { Content = JsonContent.Create(productos) };
            pedido.Headers.Add("codsucursal", "1");
            pedido.Headers.Add("codcomprobante", "3");
            pedido.Headers.Add("IP", ip);
            pedido.Headers.Add("ID", "1");
            var respuesta = await cliente.SendAsync(pedido);
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            return await respuesta.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Finds the single row in the route's array with the given inventory number and product
        /// and returns its cantidad. Single fails if there is no such row or more than one.
        /// </summary>
        private static async Task<decimal> Cantidad(HttpClient cliente, string ruta, string numinventario, int producto) =>
            Json(await cliente.GetAsync("/api/Inventario/" + ruta)).EnumerateArray()
                .Single(f => f.GetProperty("numinventario").GetString() == numinventario && f.GetProperty("codproducto").GetDecimal() == producto)
                .GetProperty("cantidad").GetDecimal();

        [Fact]
        public async Task Insertar_NumeraDesdeElUltimoDeLaPCYAgregaAlInventarioDeLaApertura()
        {
            // ULTIMO de la PC 192.0.2.10 es 120 y el 121 es del inventario 50
            var cliente = await ClienteControlador();
            // Since 121 is already taken, the insert skips to 122, and the range's ultimo follows
            // it, as the mediator query confirms.
            Assert.Equal("122", await Insertar(cliente, "192.0.2.10", Contados("AP-0002", 11, (1001, 7))));
            var rango = await programa.Mediador().Send(new RangoComprobante.EjecutaRangoComprobante { codsucursal = 1, codcomprobante = 3, IP = "192.0.2.10" });
            Assert.Equal(122m, rango.ultimo);

            // La apertura ya tiene inventario: lo contado se agrega a el, sin otra cabecera
            Assert.Equal("122", await Insertar(cliente, "192.0.2.20", Contados("AP-0002", 11, (1002, 3))));
            // Add appends to DefaultRequestHeaders, so the old numapertura is removed first;
            // otherwise both values would be sent.
            cliente.DefaultRequestHeaders.Remove("numapertura");
            cliente.DefaultRequestHeaders.Add("numapertura", "AP-0002");
            // The two counts, posted from two different PCs, sit under the same inventory number
            // 122.
            Assert.Equal(7m, await Cantidad(cliente, "ProductosInventariadosxd", "122", 1001));
            Assert.Equal(3m, await Cantidad(cliente, "ProductosInventariadosxd", "122", 1002));
        }

        [Fact]
        public async Task Modificar_CambiaLaCantidadDelInventarioIndicado()
        {
            var cliente = await ClienteControlador();
            // The PUT names its target in the "numinventario" header. Number 121 answers with its
            // code "50", and product 1002 then reads 9.
            var pedido = new HttpRequestMessage(HttpMethod.Put, "/api/Inventario") { Content = JsonContent.Create(Contados("AP-0001", 10, (1002, 9))) };
            pedido.Headers.Add("numinventario", "121");
            Assert.Equal("50", await (await cliente.SendAsync(pedido)).Content.ReadAsStringAsync());
            Assert.Equal(9m, await Cantidad(cliente, "ProductosInventariadosxd", "121", 1002));

            // Without that header, the same body is refused with 400.
            var sinNumero = await cliente.PutAsJsonAsync("/api/Inventario", Contados("AP-0001", 10, (1002, 9)));
            Assert.Equal(HttpStatusCode.BadRequest, sinNumero.StatusCode);
            Assert.Equal("Campo numinventario(requerido) no ingresado", Json(sinNumero).GetProperty("errores").GetString());
        }

        [Fact]
        public async Task ModificarInventarioNuevo_CambiaLaCantidadInventariadaEnLaApertura()
        {
            var cliente = await ClienteControlador();
            // This route finds rows by CODINVENTARIO and CODPRODUCTO and sets
            // CANTIDADINVENTARIADA, which reads back as "cantidad" from Inventario_x_Apertura
            // under number 121.
            var respuesta = await cliente.PutAsJsonAsync("/api/Inventario/MODIFICAR_INVENTARIO_NUEVO",
                new[] { new { CODINVENTARIO = 50, CODPRODUCTO = 1002, CANTIDADINVENTARIADA = 14 } });
            Assert.Equal("Inventarios Actualizados Correctamente!!", Json(respuesta).GetProperty("resultado").GetString());
            Assert.Equal(14m, await Cantidad(cliente, "Inventario_x_Apertura", "121", 1002));

            // Si un producto no se puede actualizar, no se actualiza ninguno ni se informa exito
            var fallida = await cliente.PutAsJsonAsync("/api/Inventario/MODIFICAR_INVENTARIO_NUEVO", new[] {
                new { CODINVENTARIO = 50, CODPRODUCTO = 1002, CANTIDADINVENTARIADA = 20m }, new { CODINVENTARIO = 50, CODPRODUCTO = 1002, CANTIDADINVENTARIADA = 1e17m } });
            Assert.NotEqual(HttpStatusCode.OK, fallida.StatusCode);
            // The quantity is still 14, not 20: the valid first item was not kept when the second
            // one, 1e17, failed.
            Assert.Equal(14m, await Cantidad(cliente, "Inventario_x_Apertura", "121", 1002));
        }

        [Fact]
        public async Task Sucursales()
        {
            var mediador = programa.Mediador();
            // Sucursal numbers are sorted before comparing, so the order the handler returns them
            // in does not matter.
            Assert.Equal(new[] { "01", "02" }, (await mediador.Send(new ListaSucursal.EjecutaListaSucursal())).Select(s => s.numsucursal).OrderBy(n => n));
            Assert.Equal("Sucursal Norte", (await mediador.Send(new ConsultaSucursal.EjecutaConsultaSucursal { numsucursal = "02" })).dessucursal);
            Assert.Equal("Sucursal no existe.", await Error(mediador.Send((object)new ConsultaSucursal.EjecutaConsultaSucursal { numsucursal = "09" })));
            // A numsucursal made only of whitespace gets its own message, different from the one
            // for the unknown "09".
            Assert.Equal("El parametro de sucursal no puede estar vacio", await Error(mediador.Send((object)new ConsultaSucursal.EjecutaConsultaSucursal { numsucursal = " " })));
        }

        [Fact]
        public async Task TiposDeComprobante_SegunSuUsoYRangoDeLaPC()
        {
            var mediador = programa.Mediador();
            // Codigos sorts and joins the codcomprobante of each type returned for one TIPO;
            // COMPRAS returns none, so nothing is joined.
            async Task<string> Codigos(ListaTipoComprobante.TIPO tipo) =>
                string.Join(",", (await mediador.Send(new ListaTipoComprobante.EjecutaListaTipoComprobante { tipo = tipo })).Select(t => t.codcomprobante).OrderBy(c => c));
            Assert.Equal("1", await Codigos(ListaTipoComprobante.TIPO.VENTAS));
            // VENTAS and CONVENTAS both give type 1, so one voucher type can serve more than one
            // use.
            Assert.Equal("1", await Codigos(ListaTipoComprobante.TIPO.CONVENTAS));
            Assert.Equal("2", await Codigos(ListaTipoComprobante.TIPO.COBROS));
            Assert.Equal("3", await Codigos(ListaTipoComprobante.TIPO.INVENTARIO));
            Assert.Equal("4", await Codigos(ListaTipoComprobante.TIPO.NCREDITO));
            Assert.Equal("5", await Codigos(ListaTipoComprobante.TIPO.NDEBITO));
            Assert.Equal("", await Codigos(ListaTipoComprobante.TIPO.COMPRAS));

            var rango = await mediador.Send(new RangoComprobante.EjecutaRangoComprobante { codsucursal = 1, codcomprobante = 1, IP = "192.0.2.10" });
            Assert.Equal(3000m, rango.ultimo);
            // A PC with no range loaded for the type gets an error that names its IP.
            Assert.Equal("No existe rango cargado para la pc 192.0.2.11",
                await Error(mediador.Send((object)new RangoComprobante.EjecutaRangoComprobante { codsucursal = 1, codcomprobante = 3, IP = "192.0.2.11" })));
        }
    }
}
