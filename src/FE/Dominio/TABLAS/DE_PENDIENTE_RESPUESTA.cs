/*
 * Record keyed by an operation Guid that stores a document's code, number, series, timbrado, type
 * code and write time, plus the CDC once it is known. SetDE fills it from a request header and
 * returns the same instance so calls can be chained. SetCDC runs afterwards with the response list
 * and copies control codes onto the matching records.
 */
using FE.Schema.DE.EnvioDE;
using FE.Ws;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace FE.Dominio.TABLAS
{
    public class DE_PENDIENTE_RESPUESTA
    {
        [Key]
        public Guid OperationID { get; set; }
        public string CDC { get; set; }
        public string? CODIGO { get; set; }
        public string? NUMERO { get; set; }
        public string? SERIE { get; set; }
        public string? TIMBRADO { get; set; }
        public decimal? CODCOMPROBANTESET { get; set; }
        public DateTime? FECGRA { get; set; }

        public DE_PENDIENTE_RESPUESTA SetDE(DE_Request.Cabecera request) { 
            CODIGO = request.ID_DE;
            // A null document type stays null; otherwise the int is widened to decimal, so 1
            // becomes 1m.
            CODCOMPROBANTESET = request.tipoDocElectronico != null ? (decimal)request.tipoDocElectronico : null;
            NUMERO = request.numeroComprobante;
            // SERIE is set to an empty string whatever the request holds.
            SERIE = "";
            TIMBRADO = request.timbrado;
            FECGRA = DateTime.Now;
            return this;
        }

        public static List<DE_PENDIENTE_RESPUESTA> SetCDC(List<DE_Response>? de, List<DE_PENDIENTE_RESPUESTA> pendientes) 
        {
            try
            {
                if (de != null)
                {
                    // Each record takes the codigoControl of the first response whose
                    // numeroComprobante equals its NUMERO; records with no match keep their
                    // current CDC.
                    pendientes.ForEach(d =>
                    {
                        var doc = de.Where(de => de.numeroComprobante.Equals(d.NUMERO))
                                    .Select(de => new { codigoControl = de.codigoControl, descripcionResultado = de.descripcionResultado })
                                    .FirstOrDefault();
                        if (doc != null) d.CDC = doc.codigoControl;
                    });
                }
            
            }
            catch(Exception e) {
                // Any exception is logged against the first record's OperationID, or an empty ID
                // when the list is empty, and the list is returned as far as it had been updated.
                var test = pendientes.FirstOrDefault();
                string ID = test != null ? test.OperationID.ToString() : "";
                var res = DEConfig.config.Log.CreateLog("Error en guardado de pendientes\n" + e.ToString(), "Guardado de Pendientes", ID);
            }
            return pendientes;
        }
    }
}
