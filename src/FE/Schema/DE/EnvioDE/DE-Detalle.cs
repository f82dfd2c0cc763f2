/*
 * One line item of a document request, carried in Cabecera.detalle. It holds quantity, unit,
 * description, unit price, item amount, discounts, a tax split into gravado10, iva10, gravado5,
 * iva5 and exento, the line total, anticipo fields and many further optional d- and i-prefixed
 * fields, all passed through as supplied.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace FE.Schema.DE.EnvioDE
{
    public partial class DE_Request
    {        
        /// <summary>
        /// ID_DE is the mapped key but is omitted from JSON, so the row is sent without it.
        /// </summary>
        public class Detalle { 
            //Campo consignado a la factura
            [Key]
            [JsonIgnore]
            public string ID_DE { get; set; }
            
            public string codigo { get; set; }
            /// <summary>
            /// cantidad and the amounts are decimal?, while unidadMedida, iAfecIVA and tasaImpuesto
            /// are int?; null values stay null.
            /// </summary>
            public decimal? cantidad { get; set; }
            public int? unidadMedida { get; set; }
            public string descripcion { get; set; }
            public string dInfItem { get; set; }
            public decimal? precioUnitario { get; set; }
            public decimal? importeItems { get; set; }
            public decimal? porcentajeDescuento { get; set; }
            public decimal? importeDescItems { get; set; }
            public decimal? totalDescuentoItems { get; set; }
            public decimal? dDescGloItem { get; set; }
            public int? iAfecIVA { get; set; }
            public int? tasaImpuesto { get; set; }
            /// <summary>
            /// These amounts are independent properties; nothing here derives one from another, so
            /// total is whatever the caller set.
            /// </summary>
            public decimal? gravado10 { get; set; }
            public decimal? iva10 { get; set; }
            public decimal? gravado5 { get; set; }
            public decimal? iva5 { get; set; }
            public decimal? exento { get; set; }
            public decimal? total { get; set; }
            /// <summary>
            /// cdcAnticipo is a string and the anticipo totals are decimal?, matching the header's
            /// totalAnticipoItems and totalAnticipoGlobal names.
            /// </summary>
            public string cdcAnticipo { get; set; }
            public decimal? totalAnticipoItems { get; set; }
            public decimal? totalAnticipoGlobal { get; set; }
            public int? iTipOpVN { get; set; }
            public string dChasis { get; set; }
            public string dColor { get; set; }
            public int? dPotencia { get; set; }
            public int? dCapMot { get; set; }
            public decimal? dPNet { get; set; }
            public decimal? dPBruto { get; set; }
            public int? iTipCom { get; set; }
            public string dDesTipCom { get; set; }
            public string dNroMotor { get; set; }
            public decimal? dCapTracc { get; set; }
            public int? dAnoFab { get; set; }
            public string cTipoVeh { get; set; }
            public int? dCapac { get; set; }
            public int? dCilin { get; set; }
            public string dDncpG { get; set; }
            public string dDncpE { get; set; }
            public string dNumLote { get; set; }
            public string dVencMerc { get; set; }
            public string dNSerie { get; set; }
            public string dNumPedi { get; set; }
            public string dNumSegui { get; set; }
            public string dNomPro { get; set; }
            public string dNumReg { get; set; }
            public string dNumRegEntCom { get; set; }
        }
    }
}
