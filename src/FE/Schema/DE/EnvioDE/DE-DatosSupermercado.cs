/*
 * Cashier name, cash, change and donation amounts and a donation description; unlike the other
 * parts it has no ID_DE key and no JSON attributes.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FE.Schema.DE.EnvioDE
{
    public partial class DE_Request
    {        
        //si es proveedor de supermercado
        public class DatosSupermercado {
            
            public string NombreCajero { get; set; }
            public decimal? ImporteEfectivo { get; set; }
            public decimal? ImporteVuelto { get; set; }
            public decimal? ImporteDonacion { get; set; }
            public string DescripcionDonacion { get; set; }
        }
    }
}
