/*
 * Checks how SetCDC on HISTORICO_ENVIO and DE_PENDIENTE_RESPUESTA copies fields from a list of
 * DE_Response into records built with SetDE. Each record is matched to a response by
 * numeroComprobante, and a record with no matching response keeps its null fields.
 */
using FE.Dominio.TABLAS;
using FE.Schema.DE.EnvioDE;
using Xunit;

namespace Pruebas
{
    public class DocumentoElectronicoPruebas
    {
        /// <summary>
        /// The responses are listed in reverse order of their numbers, so matching by position
        /// instead of by numeroComprobante would copy the wrong CDC.
        /// </summary>
        private static List<DE_Response> Respuestas() => new List<DE_Response>
        {
            new DE_Response { numeroComprobante = "001-001-0000002", codigoControl = "CDC-2", descripcionResultado = "Aprobado 2" },
            new DE_Response { numeroComprobante = "001-001-0000001", codigoControl = "CDC-1", descripcionResultado = "Aprobado 1" },
        };

        [Fact]
        public void HistoricoEnvio_SetCDC_CopiaCdcYResultadoPorNumero()
        {
            var historico = new List<HISTORICO_ENVIO>
            {
                new HISTORICO_ENVIO().SetDE(new DE_Request.Cabecera { ID_DE = "A", numeroComprobante = "001-001-0000001", tipoDocElectronico = 6, timbrado = "123" }),
                new HISTORICO_ENVIO().SetDE(new DE_Request.Cabecera { ID_DE = "B", numeroComprobante = "001-001-0000009" }),
            };

            HISTORICO_ENVIO.SetCDC(Respuestas(), historico);

            Assert.Equal("CDC-1", historico[0].CDC);
            Assert.Equal("Aprobado 1", historico[0].DESCRIPCION_RESULTADO);
            // CODCOMPROBANTESET does not come from the response: it is taken from the
            // tipoDocElectronico given to SetDE, so 6 reads back as 6m.
            Assert.Equal(6m, historico[0].CODCOMPROBANTESET);
            Assert.Null(historico[1].CDC);
            Assert.Null(historico[1].DESCRIPCION_RESULTADO);
        }

        [Fact]
        public void PendienteRespuesta_SetCDC_CopiaSoloElCdcPorNumero()
        {
            var pendientes = new List<DE_PENDIENTE_RESPUESTA>
            {
                new DE_PENDIENTE_RESPUESTA().SetDE(new DE_Request.Cabecera { ID_DE = "B", numeroComprobante = "001-001-0000002" }),
                new DE_PENDIENTE_RESPUESTA().SetDE(new DE_Request.Cabecera { ID_DE = "C", numeroComprobante = "001-001-0000003" }),
            };

            DE_PENDIENTE_RESPUESTA.SetCDC(Respuestas(), pendientes);
            // A null response list must neither throw nor clear the CDC that the previous call
            // copied.
            DE_PENDIENTE_RESPUESTA.SetCDC(null, pendientes);

            Assert.Equal("CDC-2", pendientes[0].CDC);
            Assert.Null(pendientes[1].CDC);
        }
    }
}
