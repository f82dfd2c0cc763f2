/*
 * Describes the RUC lookup. GetURI gives the path that is appended to the base URL, the request
 * carries the number as text, and the response holds the fields read back from the API's JSON
 * answer.
 */
using System;

namespace FE.Schema
{
    public class ConsultaRuc
    {
        public ConsultaRuc()
        {
        }

        public static string GetURI()
        {
            return "/comprobantes/consultaruc";
        }
        public class ConsultaRuc_Request
        {
            public String numeroDocumento { get; set; }
        }
        public class ConsultaRuc_Response
        {
            public string codigoRespuesta { get; set; }
            public string respuesta { get; set; }
            /// <summary>
            /// Nullable, so a missing or null number in the answer stays null instead of becoming
            /// 0.
            /// </summary>
            public long? numeroDocumento { get; set; }
            public string razonSocial { get; set; }
            public string facturadorElectronico { get; set; }
            public string codigoEstado { get; set; }
            public string estado { get; set; }
        }
    }
}
