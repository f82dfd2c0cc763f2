/*
 * Record for one event on a document, keyed by an integer ID, with an optional operation Guid,
 * event code, CDC, document type code, result description, state, write time, number and timbrado.
 */
using FE.Schema.DE.EnvioDE;
using System;
using System.ComponentModel.DataAnnotations;

namespace FE.Dominio.TABLAS
{
    public class EventosDE
    {
        [Key]
        public int ID { get; set; }
        public Guid? OperationID { get; set; }
        public decimal? CODEVENTO { get; set; }
        public string CDC { get; set; }
        public decimal? CODCOMPROBANTESET { get; set; }
        public string? DESCRIPCION_RESULTADO { get; set; }
        public string? ESTADO { get; set; }
        public DateTime? FECGRA { get; set; }
        public string NUMERO { get; set; }
        public string TIMBRADO { get; set; }

    }
}
