/*
 * Header of a document request: identifying data, receiver, sale terms, tax and discount totals,
 * export and address fields, plus collections of detail, payment, installment and
 * associated-document rows and one remission block. ID_DE is the key for the mapped table but is
 * left out of the JSON. The collection properties get no columns yet are still serialized. The
 * Get...URI methods return fixed relative paths, one per service operation.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FE.Schema.DE.EnvioDE
{
    public partial class DE_Request
    {        
        public class Cabecera : IDocumentoElectronico
        {
            /// <summary>
            /// Each row type has its own ID_DE key as well; SetDE copies this value into CODIGO of
            /// pending and history records.
            /// </summary>
            [Key]
            [JsonIgnore]
            public string ID_DE { get; set; }
            public string GetAsyncURI() => "/comprobantes/uploadasync";
            /// <summary>
            /// The cancel and inutilizar paths are static, so they can be read without a header
            /// instance; the other paths need one.
            /// </summary>
            public static string GetCancelacionURI() => "/comprobantes/cancelar";
            public static string GetInutilizacionURI() => "/comprobantes/inutilizar";
            public string GetConsultaCdcURI() => "/comprobantes/consultacdc";
            public string GetConsultaURI() => "/comprobantes/consultacomprobantetimbrado";
            public string GetSyncURI() => "/comprobantes/uploadsync";
            /// <summary>
            /// Only detalle is initialized, to an empty list, so it enumerates as empty; pagos,
            /// detalleCuotas, documentos and datosRemision stay null until set.
            /// </summary>
            public Cabecera()
            {
                detalle = new List<Detalle>();
            }
            public string enviar { get; set; }
            /// <summary>
            /// Nullable; SetDE maps null to a null CODCOMPROBANTESET and otherwise widens the value
            /// to decimal.
            /// </summary>
            public int? tipoDocElectronico { get; set; }
            /// <summary>
            /// Copied by SetDE into TIMBRADO.
            /// </summary>
            public string timbrado { get; set; }
            public string fechaIniTimb { get; set; }
            /// <summary>
            /// SetCDC matches responses to stored records through this number, so a record gets its
            /// CDC only when the service returns the same numeroComprobante.
            /// </summary>
            public string numeroComprobante { get; set; }
            /// <summary>
            /// Dates such as fechaHora, fechaIniTimb and vencimiento are kept as strings and passed
            /// through without parsing or format checks in this class.
            /// </summary>
            public string fechaHora { get; set; }
            public int? tipoTransaccion { get; set; }
            public string moneda { get; set; }
            public decimal? tipoCambio { get; set; }
            public int? tipoReceptor { get; set; }
            public int? tipoContribuyenteReceptor { get; set; }
            public string rucReceptor { get; set; }
            public int? iNatVen { get; set; }
            public string nombreRazonSocial { get; set; }
            public string correoElectronico { get; set; }
            public string telefono { get; set; }
            public string direccion { get; set; }
            public int? condicionVenta { get; set; }
            public decimal? entregaInicial { get; set; }
            public string cuotas { get; set; }
            public string plazos { get; set; }
            public decimal? dSubExo { get; set; }
            public decimal? dSub5 { get; set; }
            public decimal? dSub10 { get; set; }
            public decimal? dTotOpe { get; set; }
            public decimal? gravada10 { get; set; }
            public decimal? iva10 { get; set; }
            public decimal? gravada5 { get; set; }
            public decimal? iva5 { get; set; }
            public decimal? exento { get; set; }
            /// <summary>
            /// dPorcDescTotal and totalRedondeo are int? while the other amounts are decimal?, so
            /// they hold whole numbers only.
            /// </summary>
            public int? dPorcDescTotal { get; set; }
            public decimal? dTotDescGlotem { get; set; }
            public decimal? totalDescuento { get; set; }
            public int? totalRedondeo { get; set; }
            public decimal? total { get; set; }
            public int? motivoEmision { get; set; }
            public int? tipoImpuestoAfectado { get; set; } 
            public int? tipoOperacion { get; set; }
            public string infoInteresEmisor { get; set; }
            public string infoInteresFiscal { get; set; }
            public string condicionNegociacion { get; set; }
            public string paisDestino { get; set; }
            public string empresaFletera { get; set; }
            public string agenteTransporte { get; set; }
            public string instruccionesPago { get; set; }
            public string numerosConocimientoEmbarque { get; set; }
            public string numerosManifiestoCarga { get; set; }
            public string numeroDescripcionCantidad { get; set; }
            public string informacionAdicionalExportacion { get; set; }
            public int? codigoDepartamentoReceptor { get; set; }
            public string departamentoReceptor { get; set; }
            public int? codigoDistritoRecptor { get; set; }
            public string distrito { get; set; }
            public int? codigoCiudadReceptor { get; set; }
            public string descripcionCiudadReceptor { get; set; }
            public string celularReceptor { get; set; }
            public string codigoCliente { get; set; }
            public string codigoPais { get; set; }
            public string numeroCasaReceptor { get; set; }
            public string nombreFantasiaReceptor { get; set; }
            public int? tipoAnticipo { get; set; }
            public int? tipoDocumentoReceptor { get; set; }
            public decimal? totalAnticipoItems { get; set; }
            public decimal? totalAnticipoGlobal { get; set; }
            public decimal? totalAnticipo { get; set; }
            public string dModCont { get; set; }
            public string dEntCont { get; set; }
            public string dAnoCont { get; set; }
            public string dSecCont { get; set; }
            public string dFeCodCont { get; set; }
            public string vencimiento { get; set; }

            /// <summary>
            /// NotMapped gives these properties no columns in the table mapping; lacking
            /// JsonIgnore, they are still serialized with the header.
            /// </summary>
            [NotMapped]
            public IEnumerable<Detalle> detalle { get; set; }            
            [NotMapped]
            public IEnumerable<DetallePago> pagos { get; set; }
            [NotMapped]
            public IEnumerable<DetalleCuotas> detalleCuotas { get; set; }
            [NotMapped]
            public DatosRemisionElectronica datosRemision { get; set; }
            [NotMapped]
            public IEnumerable<DocumentoAsociado> documentos { get; set; }
        }
    }
}
