/*
 * Sends collection requests through the application's mediator and checks the outcomes: client
 * debt queries, installment payments, payment voids and request validation. The ProgramaWeb
 * fixture is shared by the "web" collection, so data written by one test stays visible to the
 * others. The payment tests therefore void what they pay, and F-0001 is pending again when the
 * debt query expects it first among ten rows. Rejected requests are sent through the object
 * overload of Send and read with ProgramaWeb's Error helper, rather than returning a response
 * code.
 */
using Aplicacion;
using Microsoft.Extensions.DependencyInjection;
using Persistencia;
using Xunit;
using static Pruebas.ProgramaWeb;

namespace Pruebas
{
    [Collection("web")]
    public class CobranzaPruebas
    {
        private readonly ProgramaWeb programa;
        public CobranzaPruebas(ProgramaWeb programa) => this.programa = programa;

        private ConsultaCabecera.ConsultaPorClienteCabecera Consulta(string nroDocumento, string password = "pronet") =>
            new ConsultaCabecera.ConsultaPorClienteCabecera { usuario = "pronet", password = password, nroDocumento = nroDocumento, moneda = "PYG" };

        [Fact]
        public async Task ConsultaCabecera_SegunLasDeudasDelCliente_YRegistraCadaConsulta()
        {
            var mediador = programa.Mediador();
            // Each call takes a context from a new scope and counts the TRANSACCIONBANCARD rows in
            // the database, so the count includes rows written while the mediator handled a query.
            int Transacciones() => programa.Services.CreateScope().ServiceProvider.GetRequiredService<ValdeRelDBContext>().TransaccionBancard.Count();
            int antes = Transacciones();

            var conDeudas = await mediador.Send(Consulta("4567890"));
            Assert.Equal(("000", "Aprobado", "Carlos Benitez"), (conDeudas.codRetorno, conDeudas.desRetorno, conDeudas.nombreApellido));
            Assert.Equal(10, conDeudas.cantFilas);
            Assert.All(conDeudas.Detalle, d => Assert.Equal("PYG", d.moneda));
            // Comparing the list with a copy of itself ordered by due date checks that the handler
            // already returns debts in ascending due-date order. F-0001 is then the earliest due.
            Assert.Equal(conDeudas.Detalle.OrderBy(d => d.fcVto).Select(d => d.nroFactura), conDeudas.Detalle.Select(d => d.nroFactura));
            Assert.Equal("F-0001", conDeudas.Detalle[0].nroFactura);

            var sinDeudas = await mediador.Send(Consulta("1234567"));
            Assert.Equal(("001", "No hay ninguna deuda"), (sinDeudas.codRetorno, sinDeudas.desRetorno));
            var noExiste = await mediador.Send(Consulta("999"));
            Assert.Equal(("002", "Cliente no existe", 0), (noExiste.codRetorno, noExiste.desRetorno, noExiste.Detalle.Count));
            // Three more rows means every query is recorded, including the one with no debts and
            // the one for an unknown client. The bad-password query below is sent after this
            // count.
            Assert.Equal(antes + 3, Transacciones());

            Assert.Equal("Usuario y/o Contraseña incorrectos", await Error(mediador.Send((object)Consulta("4567890", "mala"))));
        }

        /// <summary>
        /// Every payment uses the amount 15000100 and the pronet/pronet credentials. Tests change
        /// single fields afterwards to build invalid variants.
        /// </summary>
        private static CobroFacturas.EjecutaSP Cobro(string nroFactura, string fechaVencimiento, string codTransaccion) => new CobroFacturas.EjecutaSP
        {
            usuario = "pronet", password = "pronet", nroFactura = nroFactura, importe = "15000100", moneda = "PYG",
            medioPago = "1", codTransaccion = codTransaccion, fechaVencimiento = fechaVencimiento
        };

        private static AnularCobro.EjecutaSP2 Anulacion(string nroFactura, string codTransaccion, string codTransaccionAnular) => new AnularCobro.EjecutaSP2
        {
            usuario = "pronet", password = "pronet", tipoTrx = "3", nroFactura = nroFactura, codTransaccion = codTransaccion, codTransaccionAnular = codTransaccionAnular
        };

        [Fact]
        public async Task Cobro_SacaLaCuotaDeLasPendientes_YSuAnulacionLaDevuelve()
        {
            var mediador = programa.Mediador();
            // An invoice counts as pending while it still appears in the client's debt query.
            async Task<bool> Pendiente(string factura) => (await mediador.Send(Consulta("4567890"))).Detalle.Any(d => d.nroFactura == factura);

            Assert.Equal(("000", "Aprobado"), Respuesta(await mediador.Send(Cobro("F-0001", "2026-02-10", "TX0001"))));
            Assert.False(await Pendiente("F-0001"));
            // The void gets a new transaction code of its own and names the paid one, TX0001, in
            // codTransaccionAnular.
            Assert.Equal(("000", "Aprobado"), Respuesta(await mediador.Send(Anulacion("F-0001", "TX0002", "TX0001"))));
            Assert.True(await Pendiente("F-0001"));
        }

        [Fact]
        public async Task Cobro_RechazaCuotaCobradaOInexistente_YAnulacionDeTransaccionInexistente()
        {
            var mediador = programa.Mediador();
            Assert.Equal("000", (await mediador.Send(Cobro("F-0012", "2027-01-10", "TX0101"))).codRetorno);
            // Same invoice and due date with a new transaction code is refused, so a paid
            // installment is found by invoice and due date, not by transaction code.
            Assert.Equal(("001", "Cuota ya cobrada"), Respuesta(await mediador.Send(Cobro("F-0012", "2027-01-10", "TX0102"))));
            // F-0012 has no installment due on this date, so the lookup answers 002.
            Assert.Equal(("002", "Cuota no existe"), Respuesta(await mediador.Send(Cobro("F-0012", "2027-02-10", "TX0103"))));
            var centavos = Cobro("F-0012", "2027-02-10", "TX0107"); centavos.importe = "5";
            // An amount of 5 passes validation, since Send returns a response rather than failing,
            // and the lookup again answers 002.
            Assert.Equal(("002", "Cuota no existe"), Respuesta(await mediador.Send(centavos)));
            Assert.Equal(("002", "Transaccion no existe"), Respuesta(await mediador.Send(Anulacion("F-0012", "TX0104", "TX0199"))));
            Assert.Equal("000", (await mediador.Send(Anulacion("F-0012", "TX0105", "TX0101"))).codRetorno);
            // The earlier void makes TX0101 no longer voidable: a second void of it is answered as
            // a transaction that does not exist. The first void also returns F-0012 to the pending
            // debts.
            Assert.Equal(("002", "Transaccion no existe"), Respuesta(await mediador.Send(Anulacion("F-0012", "TX0106", "TX0101"))));
        }

        private static (string, string) Respuesta(Dominio.MovimientosResponse respuesta) => (respuesta.codRetorno, respuesta.desRetorno);

        [Fact]
        public async Task CobroFacturas_ValidaElPedido()
        {
            var mediador = programa.Mediador();
            var sinFactura = Cobro(null, "2026-02-10", "TX-1");
            var importeCero = Cobro("F-0001", "2026-02-10", "TX-1"); importeCero.importe = "0";
            // "1500,50" gets the same message as zero, so a comma-decimal amount is not accepted
            // as a positive amount.
            var importeConComa = Cobro("F-0001", "2026-02-10", "TX-1"); importeConComa.importe = "1500,50";
            // Sixteen characters, one over the 15-character limit.
            var codigoLargo = Cobro("F-0001", "2026-02-10", "1234567890123456");
            var sinVencimiento = Cobro("F-0001", null, "TX-1");
            // Credentials other than pronet/pronet are rejected with the same message as a wrong
            // password.
            var otroUsuario = Cobro("F-0001", "2026-02-10", "TX-1"); otroUsuario.usuario = "jgomez"; otroUsuario.password = "inv123";

            Assert.Equal("Campo nroFactura(Requerido) no ingresado", await Error(mediador.Send((object)sinFactura)));
            Assert.Equal("Campo importe debe ser mayor a 0", await Error(mediador.Send((object)importeCero)));
            Assert.Equal("Campo importe debe ser mayor a 0", await Error(mediador.Send((object)importeConComa)));
            Assert.Equal("Campo codTransaccion debe ser menor o igual a 15", await Error(mediador.Send((object)codigoLargo)));
            Assert.Equal("Campo fechaVencimiento(Requerido) no ingresado", await Error(mediador.Send((object)sinVencimiento)));
            Assert.Equal("Usuario y/o Contraseña incorrectos", await Error(mediador.Send((object)otroUsuario)));
        }

        [Fact]
        public async Task AnularCobro_ValidaElPedido()
        {
            var mediador = programa.Mediador();
            var sinTipo = Anulacion("F-0001", "TX-2", "TX-1"); sinTipo.tipoTrx = null;
            // The 15-character limit also applies to the code of the transaction being voided.
            var anularLargo = Anulacion("F-0001", "TX-2", "1234567890123456");
            var claveErrada = Anulacion("F-0001", "TX-2", "TX-1"); claveErrada.password = "mala";

            Assert.Equal("Campo tipoTrx(Requerido) no ingresado", await Error(mediador.Send((object)sinTipo)));
            Assert.Equal("Campo codTransaccionAnular debe ser menor o igual a 15", await Error(mediador.Send((object)anularLargo)));
            Assert.Equal("Usuario y/o Contraseña incorrectos", await Error(mediador.Send((object)claveErrada)));
        }
    }
}
