/*
 * One payment row in Cabecera.pagos: payment type, amount, currency and exchange rate, card
 * fields, and cheque number and bank, all optional.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace FE.Schema.DE.EnvioDE
{
    public partial class DE_Request
    {
        /// <summary>
        /// ID_DE is the mapped key, but JsonIgnore keeps it out of the serialized row.
        /// </summary>
        public class DetallePago
        {
            //Campo consignado a la factura
            [Key]
            [JsonIgnore]
            public string ID_DE { get; set; }
            public int? tipoPago { get; set; }
            public decimal? monto { get; set; }
            public string monedaCobro { get; set; }
            /// <summary>
            /// tipoCambioCobro is decimal?, so a fractional rate is kept exactly.
            /// </summary>
            public decimal? tipoCambioCobro { get; set; }
            public int? denominacionTarjeta { get; set; }
            public string procesadora { get; set; }
            public string codigoAutorizacion { get; set; }
            public string titular { get; set; }
            public int? nroTarjeta { get; set; }
            public int? iForProPa { get; set; }
            public string nroCheque { get; set; }
            public string bancoEmisor { get; set; }

        }
    }
}
