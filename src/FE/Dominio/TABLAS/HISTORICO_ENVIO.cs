/*
 * History record of a document, keyed by an integer ID, so OperationID is an ordinary column here.
 * SetDE fills the identifying fields from a request header and returns the same instance. SetCDC
 * then copies both the control code and the result description from the first response whose
 * number matches.
 */
using FE.Schema.DE.EnvioDE;
using FE.Ws;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace FE.Dominio.TABLAS
{
    public class HISTORICO_ENVIO
    {
        [Key]
        public int ID { get; set; }
        public Guid OperationID { get; set; }
        public string CDC { get; set; }
        public string CODIGO { get; set; }
        public string? NUMERO { get; set; }
        public string? SERIE { get; set; }
        public string? TIMBRADO { get; set; }
        public decimal? CODCOMPROBANTESET { get; set; }
        public string? DESCRIPCION_RESULTADO { get; set; }
        public string? ESTADO { get; set; }
        public DateTime? FECGRA { get; set; }

        public HISTORICO_ENVIO SetDE(DE_Request.Cabecera request)
        {
            CODIGO = request.ID_DE;
            // Null document type stays null; otherwise it is widened to decimal, e.g. 1 to 1m.
            CODCOMPROBANTESET = request.tipoDocElectronico != null ? (decimal)request.tipoDocElectronico : null;
            NUMERO = request.numeroComprobante;
            // SERIE always starts as an empty string here.
            SERIE = "";
            TIMBRADO = request.timbrado;
            FECGRA = DateTime.Now;
            return this;
        }

        public static List<HISTORICO_ENVIO> SetCDC(List<DE_Response>? de, List<HISTORICO_ENVIO> historico)
        {
            try
            {
                // A null response list returns the records unchanged.
                if (de != null)
                {
                    // With responses numbered 001 and 002 and records numbered 002 and 003, only
                    // record 002 gets a CDC and DESCRIPCION_RESULTADO; record 003 is left
                    // untouched.
                    historico.ForEach(d =>
                    {
                        var doc = de.Where(de => de.numeroComprobante.Equals(d.NUMERO))
                                    .Select(de => new { codigoControl = de.codigoControl, descripcionResultado = de.descripcionResultado })
                                    .FirstOrDefault();
                        if (doc != null)
                        {
                            d.CDC = doc.codigoControl;
                            d.DESCRIPCION_RESULTADO = doc.descripcionResultado;
                        }
                    });
                }

            }
            catch (Exception e)
            {
                // Errors are logged under the first record's OperationID, or an empty ID if there
                // is none, and the possibly half-updated list is still returned.
                var test = historico.FirstOrDefault();
                string ID = test != null ? test.OperationID.ToString() : "";
                var res = DEConfig.config.Log.CreateLog("Error en guardado de historico\n" + e.ToString(), "Guardado de Historico", ID);
            }
            return historico;
        }
    }
}
