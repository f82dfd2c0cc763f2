/*
 * Per-document result of a send: number, control code, state, result code, description, lot number
 * and QR; SetCDC matches on numeroComprobante.
 */
namespace FE.Schema.DE.EnvioDE
{
    public class DE_Response
    {
        public string? numeroComprobante { get; set; }
        public string? codigoControl { get; set; }
        public string? estado { get; set; }
        /// <summary>
        /// estadoResultado is a non-nullable short, so it reads 0 when the value is absent.
        /// </summary>
        public short estadoResultado { get; set; }
        public string? descripcionResultado { get; set; }
        public string? numeroLote { get; set; }
        public string? QR { get; set; }
    }
}
