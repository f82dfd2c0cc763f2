/*
 * Holds the request and response shapes for inutilizacion calls. DE.Inutilizacion serializes a
 * list of InutilizacionRequest as JSON, leaving out null properties. It reads the API's answer
 * back as a list of InutilizacionResponse. Property names are used as written when serializing, so
 * renaming one changes the JSON key sent.
 */
namespace FE.Schema.DE.Inutilizacion
{
    public class Inutilizacion
    {
        public Inutilizacion()
        {

        }
        /// <summary>
        /// All three values are strings, so any numeric formatting of timbrado or comprobante
        /// numbers is left to the caller.
        /// </summary>
        public class InutilizacionRequest
        {
            /// <summary>
            /// Timbrado
            /// </summary>
            public string timbrado { get; set; }
            /// <summary>
            /// Tipo de documento electronico
            /// </summary>
            public string tipoDocElectronico { get; set; }
            /// <summary>
            /// Número de comprobante
            /// </summary>
            public string numeroComprobante { get; set; }
        }
        public class InutilizacionResponse
        {
           
            public string numeroComprobante { get; set; }
            public string codigoControl { get; set; }
            public string numeroTimbrado { get; set; }
            public string estado { get; set; }
            public string estadoResultado { get; set; }
            public string descripcionResultado { get; set; }
            public string numeroLote { get; set; }
            public string respuestaProcesoLote { get; set; }
            public string tipoComprobante { get; set; }
            public string xmlContent { get; set; }
            public string numeroRuc { get; set; }
            public string sendPost { get; set; }
            public string fecha { get; set; }
            public string pdfBase64 { get; set; }
            /// <summary>
            /// Nullable, so an answer without an amount deserializes to null rather than zero.
            /// </summary>
            public decimal? montoTotal { get; set; }
            public string qr { get; set; }

        }
    }
}
