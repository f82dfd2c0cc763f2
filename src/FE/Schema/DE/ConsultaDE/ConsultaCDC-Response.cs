/*
 * Query result holding an array of Comprobante entries, each with number, control code, timbrado,
 * state, result, lot data, type, XML content, RUC, send flag, date, PDF in base64, total and QR.
 */
namespace FE.Schema.DE.ConsultaDE
{
    public class ConsultaCDC_Response
    {
        public class Comprobante
        {
            public string numeroComprobante { get; set; }
            public string codigoControl { get; set; }
            public string numeroTimbrado { get; set; }
            public string estado { get; set; }
            /// <summary>
            /// Unlike DE_Response, where it is a short, estadoResultado is a string here like every
            /// other field, so numbers and dates arrive as text and are not parsed.
            /// </summary>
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
            public string montoTotal { get; set; }
            public string qr { get; set; }
        }
        public Comprobante[] Comprobantes { get; set; }
    }
}
