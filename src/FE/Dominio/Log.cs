/*
 * Describes one log entry: a Guid key, an operation name, a related operation ID, two timestamps
 * and a free-text data payload.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FE.Dominio
{
    public class Log
    {
        [Key]
        public Guid ID { get; set; }
        public string? Operation { get; set; }
        public string? RelatedOperationID { get; set; }
        public DateTime Fecgra { get; set; }
        public DateTime FechaCreacion { get; set; }
        public string? Data { get; set; }
    }
}
