using System;
using System.ComponentModel.DataAnnotations;

namespace FE.Schema.DE
{
    public abstract class DE
    {
        /// <summary>
        /// Id de operación
        /// </summary>
        public Guid OperationID { get; set; }
        /// <summary>
        /// CDC del documento
        /// </summary>
        public string CDC { get; set; }
        /// <summary>
        /// Codigo, not OperationID or CDC, is the key that identifies each stored document.
        /// </summary>
        [Key]
        public string Codigo { get; set; }
        public string XML_FIRMADO { get; set; }
        public DateTime FECGRA { get; set; }
    }
}
