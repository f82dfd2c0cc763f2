/*
 * One installment row: number, currency, amount and due date as a string, with an ID_DE key that
 * is mapped but left out of JSON.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace FE.Schema.DE.EnvioDE
{
    public partial class DE_Request
    {
        public class DetalleCuotas
        {
            //Campo consignado a la factura
            [Key]
            [JsonIgnore]
            public string ID_DE { get; set; }
            public int? cuota { get; set; }
            public string monedaCuota { get; set; }
            public decimal? montoCuota { get; set; }
            public string fechaVencimiento { get; set; }
        }
    }
}
