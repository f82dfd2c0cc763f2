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
            int Transacciones() => programa.Services.CreateScope().ServiceProvider.GetRequiredService<ValdeRelDBContext>().TransaccionBancard.Count();
            int antes = Transacciones();

            var conDeudas = await mediador.Send(Consulta("4567890"));
            Assert.Equal(("000", "Aprobado", "Carlos Benitez"), (conDeudas.codRetorno, conDeudas.desRetorno, conDeudas.nombreApellido));
            Assert.Equal(10, conDeudas.cantFilas);
            Assert.All(conDeudas.Detalle, d => Assert.Equal("PYG", d.moneda));
            Assert.Equal(conDeudas.Detalle.OrderBy(d => d.fcVto).Select(d => d.nroFactura), conDeudas.Detalle.Select(d => d.nroFactura));
            Assert.Equal("F-0001", conDeudas.Detalle[0].nroFactura);

            var sinDeudas = await mediador.Send(Consulta("1234567"));
            Assert.Equal(("001", "No hay ninguna deuda"), (sinDeudas.codRetorno, sinDeudas.desRetorno));
            var noExiste = await mediador.Send(Consulta("999"));
            Assert.Equal(("002", "Cliente no existe", 0), (noExiste.codRetorno, noExiste.desRetorno, noExiste.Detalle.Count));
            Assert.Equal(antes + 3, Transacciones());

            Assert.Equal("Usuario y/o Contraseña incorrectos", await Error(mediador.Send((object)Consulta("4567890", "mala"))));
        }

        [Fact]
        public async Task CobroFacturas_ValidaElPedidoYLlegaAlProcedimiento()
        {
            var mediador = programa.Mediador();
            CobroFacturas.EjecutaSP Cobro() => new CobroFacturas.EjecutaSP
            {
                usuario = "pronet", password = "pronet", nroFactura = "F-0001", importe = "15000100", moneda = "PYG",
                medioPago = "EF", codTransaccion = "TX-1", fechaVencimiento = "2026-02-10"
            };
            var sinFactura = Cobro(); sinFactura.nroFactura = null;
            var importeCero = Cobro(); importeCero.importe = "0";
            var codigoLargo = Cobro(); codigoLargo.codTransaccion = "1234567890123456";
            var sinVencimiento = Cobro(); sinVencimiento.fechaVencimiento = null;
            var otroUsuario = Cobro(); otroUsuario.usuario = "jgomez"; otroUsuario.password = "inv123";

            Assert.Equal("Campo nroFactura(Requerido) no ingresado", await Error(mediador.Send((object)sinFactura)));
            Assert.Equal("Campo importe debe ser mayor a 0", await Error(mediador.Send((object)importeCero)));
            Assert.Equal("Campo codTransaccion debe ser menor o igual a 15", await Error(mediador.Send((object)codigoLargo)));
            Assert.Equal("Campo fechaVencimiento(Requerido) no ingresado", await Error(mediador.Send((object)sinVencimiento)));
            Assert.Equal("Usuario y/o Contraseña incorrectos", await Error(mediador.Send((object)otroUsuario)));

            // "Exec SP_INSERTAR_COBRANZA_PRONET" es T-SQL: solo corre en SQL Server; aqui la base responde que no lo entiende
            var enBase = await Assert.ThrowsAsync<Npgsql.PostgresException>(() => mediador.Send(Cobro()));
            Assert.Equal("syntax error at or near \"Exec\"", enBase.MessageText);
        }

        [Fact]
        public async Task AnularCobro_ValidaElPedidoYLlegaAlProcedimiento()
        {
            var mediador = programa.Mediador();
            AnularCobro.EjecutaSP2 Anulacion() => new AnularCobro.EjecutaSP2
            {
                usuario = "pronet", password = "pronet", tipoTrx = "3", nroFactura = "F-0001", codTransaccion = "TX-2", codTransaccionAnular = "TX-1"
            };
            var sinTipo = Anulacion(); sinTipo.tipoTrx = null;
            var anularLargo = Anulacion(); anularLargo.codTransaccionAnular = "1234567890123456";
            var claveErrada = Anulacion(); claveErrada.password = "mala";

            Assert.Equal("Campo tipoTrx(Requerido) no ingresado", await Error(mediador.Send((object)sinTipo)));
            Assert.Equal("Campo codTransaccionAnular debe ser menor o igual a 15", await Error(mediador.Send((object)anularLargo)));
            Assert.Equal("Usuario y/o Contraseña incorrectos", await Error(mediador.Send((object)claveErrada)));

            var enBase = await Assert.ThrowsAsync<Npgsql.PostgresException>(() => mediador.Send(Anulacion()));
            Assert.Equal("syntax error at or near \"Exec\"", enBase.MessageText);
        }
    }
}
