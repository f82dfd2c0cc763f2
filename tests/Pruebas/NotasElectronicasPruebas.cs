/*
 * Exercises the debit-note and remission-note handlers through the mediator of the running web
 * program and checks what they leave in the database: history rows, pending-response rows and the
 * signed XML of each note. A mediator and a context are taken from fresh scopes for each step, so
 * reads hit the database rather than entities tracked by an earlier context. One more test builds
 * the context's model directly, with the static name limits shrunk, to check how long table and
 * column names are shortened.
 */
using Aplicacion.DE;
using Aplicacion.ManejadorError;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Persistencia;
using Xunit;

namespace Pruebas
{
    /// <summary>
    /// Tests in the "web" collection share one ProgramaWeb fixture and xUnit runs them one after
    /// another, which lets a test change shared static state as long as it restores it.
    /// </summary>
    [Collection("web")]
    public class NotasElectronicasPruebas
    {
        private readonly ProgramaWeb programa;
        public NotasElectronicasPruebas(ProgramaWeb programa) => this.programa = programa;

        /// <summary>
        /// Each call opens a new scope, so every query gets a new context that has tracked nothing
        /// yet.
        /// </summary>
        private ElrivoContext Contexto() => programa.Services.CreateScope().ServiceProvider.GetRequiredService<ElrivoContext>();

        [Fact]
        public async Task NotasDeDebito_SeEnvianYLaConsultaGuardaEstadoYXml()
        {
            var enviadas = await programa.Mediador().Send(new NotaDebito.SendNotaDebito { codigoNotaDebito = new List<string> { "ND-0001", "ND-0002" } });
            // The numbers are sorted before comparing, so the test does not depend on the order of
            // the returned list.
            Assert.Equal(new[] { "001-001-0000201", "001-001-0000202" }, enviadas.Select(r => r.numeroComprobante).OrderBy(n => n));
            string cdc = enviadas.Single(r => r.numeroComprobante == "001-001-0000201").codigoControl;
            // A control code of 44 characters is expected; the same code is used below to find the
            // matching pending and history rows.
            Assert.Equal(44, cdc.Length);
            Assert.True(await Contexto().HISTORICO_ENVIO.AnyAsync(h => h.CODIGO == "ND-0002" && h.CDC.StartsWith("06")));
            Assert.True(await Contexto().DE_PENDIENTE_RESPUESTA.AnyAsync(p => p.CODIGO == "ND-0001" && p.CDC == cdc));

            var consulta = await programa.Mediador().Send(new NotaDebito.ConsultarNotaDebito { codigoNotaDebito = "ND-0001" });
            Assert.Equal("Aprobado", consulta.DE_List.Single().estado);
            var contexto = Contexto();
            var historico = await contexto.HISTORICO_ENVIO.Where(h => h.CDC == cdc).ToListAsync();
            // The query call adds a history row for the same control code, with state and result
            // description both set to "Aprobado".
            Assert.Contains(historico, h => h.ESTADO == "Aprobado" && h.DESCRIPCION_RESULTADO == "Aprobado");
            var xml = (await contexto.NOTADEBITODE.SingleAsync(n => n.Codigo == "ND-0001")).XML_FIRMADO;
            Assert.Contains("<descripcion>Gastos administrativos</descripcion>", xml);
            // The signed XML carries a numeroComprobante other than the one returned for the note
            // itself.
            Assert.Contains("<numeroComprobante>001-001-0000150</numeroComprobante>", xml);
            // The debit note's XML is stored only in NOTADEBITODE; no remission row is written
            // under its code.
            Assert.False(await contexto.RemisionDE.AnyAsync(r => r.Codigo == "ND-0001"));
        }

        [Fact]
        public async Task NotasDeRemision_SeEnvianConSuTrasladoYLaConsultaGuardaElXml()
        {
            var enviadas = await programa.Mediador().Send(new NotaRemision.SendNotaRemision { codigoNotaRemision = new List<string> { "NR-0001", "NR-0002" } });
            Assert.All(enviadas, r => Assert.Equal("Aprobado", r.estado));
            // Only the two remission notes sent here start with "NR-", so exactly two pending rows
            // are expected.
            Assert.Equal(2, await Contexto().DE_PENDIENTE_RESPUESTA.CountAsync(p => p.CODIGO.StartsWith("NR-") && p.CDC.Length == 44));

            var consulta = await programa.Mediador().Send(new NotaRemision.ConsultarNotaRemision { codigoNotaRemision = "NR-0002" });
            Assert.Equal("001-002-0000302", consulta.DE_List.Single().numeroComprobante);
            var xml = (await Contexto().RemisionDE.SingleAsync(n => n.Codigo == "NR-0002")).XML_FIRMADO;
            // The remission block and the driver element must both appear in the stored signed
            // XML.
            Assert.Contains("<datosRemision><iMotEmiNR>1</iMotEmiNR>", xml);
            Assert.Contains("<dNomChof>Pedro Rojas</dNomChof>", xml);
        }

        [Fact]
        public async Task SinCodigoOConCodigoDesconocido_ElMensajeDelManejador()
        {
            var mediador = programa.Mediador();
            // A send request with no codes is rejected before any lookup, with the handler's
            // message in Errores.
            var sinCodigo = await Assert.ThrowsAsync<ManejadorExcepcion>(() => mediador.Send(new NotaDebito.SendNotaDebito()));
            Assert.Equal("Debe de ingresar el codigo de NotaDebito", sinCodigo.Errores);
            var desconocido = await Assert.ThrowsAsync<ManejadorExcepcion>(() => mediador.Send(new NotaRemision.ConsultarNotaRemision { codigoNotaRemision = "NR-9999" }));
            Assert.Equal("No se han podido encontrar los datos de la NotaRemision.", desconocido.Errores);
        }

        /// <summary>
        /// El modelo tal como lo arma OnModelCreating, sin validarlo (nombres acortados pueden coincidir entre vistas)
        /// </summary>
        private class ContextoSinValidar() : ElrivoContext(new DbContextOptionsBuilder<ElrivoContext>().UseNpgsql("Host=localhost").Options)
        {
            /// <summary>
            /// The convention set comes from the Npgsql provider and OnModelCreating runs on it,
            /// but the model is returned without being finalized, so validation never runs and
            /// tables whose shortened names collide are still accepted.
            /// </summary>
            public IMutableModel Modelo()
            {
                // A plain DbContext is built only to resolve the provider's convention-set
                // builder; no query is run through it.
                var convenciones = new DbContext(new DbContextOptionsBuilder().UseNpgsql("Host=localhost").Options).GetService<IConventionSetBuilder>();
                var constructor = new ModelBuilder(convenciones.CreateConventionSet());
                OnModelCreating(constructor);
                return constructor.Model;
            }
        }

        [Fact]
        public void NombresMasLargosQueElMaximo_SeAcortanSinRepetirse()
        {
            // Both limits are static fields shared by every context, so the old values are kept
            // and restored in finally.
            var (entidad, propiedad) = (ElrivoContext.MAX_ENTITY_LENGTH, ElrivoContext.MAX_PROPERTY_LENGTH);
            (ElrivoContext.MAX_ENTITY_LENGTH, ElrivoContext.MAX_PROPERTY_LENGTH) = (14, 2);
            try
            {
                var modelo = new ContextoSinValidar().Modelo();
                // HISTORICO_ENVIO has 15 characters; with a limit of 14 the last one is cut off,
                // giving HISTORICO_ENVI.
                Assert.Equal("HISTORICO_ENVI", modelo.FindEntityType(typeof(FE.Dominio.TABLAS.HISTORICO_ENVIO)).GetTableName());
                Assert.All(modelo.GetEntityTypes(), e =>
                {
                    var columnas = e.GetProperties().Select(p => p.GetColumnName()).ToList();
                    // The failure message names both the entity and the column that went over two
                    // characters.
                    Assert.All(columnas, c => Assert.True(c.Length <= 2, e.Name + "." + c));
                    // Shortened column names must stay unique within each entity, even with only
                    // two characters to work with.
                    Assert.Equal(columnas.Count, columnas.Distinct().Count());
                });
            }
            finally
            {
                (ElrivoContext.MAX_ENTITY_LENGTH, ElrivoContext.MAX_PROPERTY_LENGTH) = (entidad, propiedad);
            }
        }
    }
}
