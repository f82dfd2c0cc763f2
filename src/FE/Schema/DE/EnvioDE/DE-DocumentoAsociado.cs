/*
 * Row in Cabecera.documentos pointing to another document through comprobanteAsociado, cdc,
 * timbrado, number and date, plus tipoConstancia, dNumCons and dNumControl. Its ID_DE key is
 * mapped but omitted from JSON.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FE.Schema.DE.EnvioDE
{
    public partial class DE_Request
    {
        public class DocumentoAsociado
        {
            //Campo consignado a la factura
            [Key]
            [JsonIgnore]
            public string ID_DE { get; set; }
            public int? comprobanteAsociado { get; set; }
            /// <summary>
            /// cdc is a plain string; nothing here checks its length or format.
            /// </summary>
            public string cdc { get; set; }
            public string timbrado { get; set; }
            public string numeroComprobante { get; set; }
            public string fechaDocumento { get; set; }
            public int? tipoConstancia { get; set; }
            public string dNumCons { get; set; }
            public string dNumControl { get; set; }
        }
    }
}
