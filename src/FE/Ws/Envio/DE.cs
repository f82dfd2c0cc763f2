/*
 * Sends electronic documents, cancellations and inutilizaciones to the API, and queries documents
 * and CDCs. Each call opens its own log entry under the given operation id and hands transport to
 * a new WebService with authentication on. The methods read the status alike: 200 yields the
 * deserialized body, 402 to 500 logs the error field of an ErrorMessage body, and any other code
 * logs the code with the raw text. The three send methods then throw, while the two query methods
 * return null instead.
 */
using FE.Schema;
using FE.Schema.DE;
using FE.Schema.DE.Cancelacion;
using FE.Schema.DE.ConsultaDE;
using FE.Schema.DE.EnvioDE;
using static FE.Schema.DE.Inutilizacion.Inutilizacion;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace FE.Ws.Envio
{
    public class DE
    {
        /// <summary>
        /// Posts the whole collection as one indented JSON array to the async URI of its first
        /// element, so every document goes to the endpoint of the first. An empty sequence makes
        /// First throw InvalidOperationException before anything is sent.
        /// </summary>
        public static async Task<List<DE_Response>> SendDTE(IEnumerable<IDocumentoElectronico> documentoElectronico, String OperationID)
        {
            String log_id = DEConfig.config.Log.CreateLog("Enviando documento Electronico", "Procesado de documento Electronico", OperationID);
            WebService webService = new WebService();
            var rs = await webService.Post(
                    url: documentoElectronico.First().GetAsyncURI(),
                    body: JsonConvert.SerializeObject(documentoElectronico, Formatting.Indented,
                    DEConfig.config.JsonSerializerSettings),
                    logID: log_id,
                    auth: true);
            // Logs the status line and headers, as HttpResponseMessage.ToString renders them,
            // before the status is examined.
            await DEConfig.config.Log.Register("Respuesta:\n" + rs.ToString(), log_id);
            if (rs.StatusCode == HttpStatusCode.OK)
            {
                // The body is read as a list, so a 200 answer must be a JSON array of DE_Response
                // entries.
                var response = JsonConvert.DeserializeObject<List<DE_Response>>(await rs.Content.ReadAsStringAsync());
                return response;
            }
            else if (((int)rs.StatusCode) <= 500 && ((int)rs.StatusCode) > 401)
            {
                // Reached for codes 402 through 500, for example 404 or 500; 400 and 401 fall to
                // the last branch.
                try
                {
                    // An empty body deserializes to null, so reading error throws and the catch
                    // logs the exception with the raw text instead.
                    await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + JsonConvert.DeserializeObject<ErrorMessage>(await rs.Content.ReadAsStringAsync()).error, log_id);
                }
                catch (Exception ex)
                {
                    await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + ex.ToString() + "\n" + await rs.Content.ReadAsStringAsync(), log_id);
                }

            }
            else
            {
                // Covers 1xx to 3xx codes other than 200, 400, 401 and anything above 500, for
                // example 503. A 401 here means WebService's single retry with a refreshed token
                // was refused too.
                await DEConfig.config.Log.Register("Error en la recepción, Código:" + (((int)rs.StatusCode)).ToString() + "\nMensaje:\n" + await rs.Content.ReadAsStringAsync(), log_id);

            }
            // Every non-200 path ends here after logging, so callers get an exception rather than
            // null and must look in the log entry for the detail.
            throw new Exception("No se ha recibido respuesta de la API o hubo un error en la peticion");
        }

        /// <summary>
        /// Follows the same flow as SendDTE for a list of cancellation requests, but the URL comes
        /// from DE_Request.Cabecera and the raw response is not logged before the status check.
        /// </summary>
        public static async Task<List<CancelacionResponse>> Cancelacion(List<CancelacionRequest> cdc, String OperationID)
        {
            String log_id = DEConfig.config.Log.CreateLog("Enviando documento Electronico", "Procesado de documento Electronico", OperationID);
            WebService webService = new WebService();
            var rs = await webService.Post(
                    url: DE_Request.Cabecera.GetCancelacionURI(),
                    body: JsonConvert.SerializeObject(cdc, Formatting.Indented,
                    DEConfig.config.JsonSerializerSettings),
                    logID: log_id,
                    auth: true);
            if (rs.StatusCode == HttpStatusCode.OK)
            {
                // A 200 answer must be a JSON array of CancelacionResponse.
                var response = JsonConvert.DeserializeObject<List<CancelacionResponse>>(await rs.Content.ReadAsStringAsync());
                return response;
            }
            else if (((int)rs.StatusCode) <= 500 && ((int)rs.StatusCode) > 401)
            {
                try
                {
                    await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + JsonConvert.DeserializeObject<ErrorMessage>(await rs.Content.ReadAsStringAsync()).error, log_id);
                }
                catch (Exception ex)
                {
                    await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + ex.ToString() + "\n" + await rs.Content.ReadAsStringAsync(), log_id);
                }
            }
            else
            {
                await DEConfig.config.Log.Register("Error en la recepción, Código:" + (((int)rs.StatusCode)).ToString() + "\nMensaje:\n" + await rs.Content.ReadAsStringAsync(), log_id);

            }
            throw new Exception("No se ha recibido respuesta de la API o hubo un error en la peticion");

        }

        /// <summary>
        /// Posts the inutilizacion requests to the URI given by DE_Request.Cabecera and returns the
        /// deserialized list; errors are handled exactly as in Cancelacion.
        /// </summary>
        public static async Task<List<InutilizacionResponse>> Inutilizacion(List<InutilizacionRequest> comprobantes, String OperationID)
        {
            String log_id = DEConfig.config.Log.CreateLog("Enviando documento Electronico", "Procesado de documento Electronico", OperationID);
            WebService webService = new WebService();
            var rs = await webService.Post(
                    url: DE_Request.Cabecera.GetInutilizacionURI(),
                    body: JsonConvert.SerializeObject(comprobantes, Formatting.Indented,
                    DEConfig.config.JsonSerializerSettings),
                    logID: log_id,
                    auth: true);
            if (rs.StatusCode == HttpStatusCode.OK)
            {
                var response = JsonConvert.DeserializeObject<List<InutilizacionResponse>>(await rs.Content.ReadAsStringAsync());
                return response;
            }
            else if (((int)rs.StatusCode) <= 500 && ((int)rs.StatusCode) > 401)
            {
                try
                {
                    await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + JsonConvert.DeserializeObject<ErrorMessage>(await rs.Content.ReadAsStringAsync()).error, log_id);
                }
                catch (Exception ex)
                {
                    await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + ex.ToString() + "\n" + await rs.Content.ReadAsStringAsync(), log_id);
                }
            }
            else
            {
                await DEConfig.config.Log.Register("Error en la recepción, Código:" + (((int)rs.StatusCode)).ToString() + "\nMensaje:\n" + await rs.Content.ReadAsStringAsync(), log_id);

            }
            throw new Exception("No se ha recibido respuesta de la API o hubo un error en la peticion");

        }

        /// <summary>
        /// Queries documents by comprobante number, timbrado and SET type code with an
        /// authenticated GET on the consulta URI of the given document, which here only supplies
        /// the URL.
        /// </summary>
        public static async Task<List<FE.Schema.DE.ConsultaDE.ConsultaDE_Response.DE>> ConsultarDTE(int codComprobanteSET, string numero, string timbrado, IDocumentoElectronico documentoElectronico, String OperationID)
        {
            string log_id = DEConfig.config.Log.CreateLog("Consultando documentos Electronico", "Consulta de comprobante", OperationID);
            WebService webService = new WebService();
            // These travel as query parameters, not headers; for example numero "15", timbrado
            // "123" and type 1 are appended as ?&comprobante=15&timbrado=123&tipoComprobante=1.
            var parametros = new List<WebService.Header>() {
                new WebService.Header("comprobante",numero),
                new WebService.Header("timbrado",timbrado),
                new WebService.Header("tipoComprobante",codComprobanteSET.ToString())
            };
            var rs = await webService.Get(
                    url: documentoElectronico.GetConsultaURI(),
                    logID: log_id,
                    queryParams: parametros.ToArray(),
                    auth: true);
            if (rs.StatusCode == HttpStatusCode.OK)
            {

                // The answer is read as an array of ConsultaDE_Response.DE, so a single object
                // would fail to deserialize.
                var response = JsonConvert.DeserializeObject<List<FE.Schema.DE.ConsultaDE.ConsultaDE_Response.DE>>(await rs.Content.ReadAsStringAsync());
                return response;
            }
            else if (((int)rs.StatusCode) <= 500 && ((int)rs.StatusCode) > 401)
            {
                try
                {
                    await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + JsonConvert.DeserializeObject<ErrorMessage>(await rs.Content.ReadAsStringAsync()).error, log_id);
                }
                catch (Exception ex)
                {
                    await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + ex.ToString() + "\n" + await rs.Content.ReadAsStringAsync(), log_id);
                }
            }
            else
            {
                await DEConfig.config.Log.Register("Error en la recepción, Código:" + (((int)rs.StatusCode)).ToString() + "\nMensaje:\n" + await rs.Content.ReadAsStringAsync(), log_id);

            }
            // Unlike the send methods, every failure ends in null, so callers must check the
            // result.
            return null;

        }

        /// <summary>
        /// Looks up a CDC by posting an empty JSON body with the CDC as the cdc query parameter.
        /// </summary>
        public static async Task<ConsultaCDC_Response> ConsultarCDC(string CDC, IDocumentoElectronico documentoElectronico, String OperationID)
        {
            string log_id = DEConfig.config.Log.CreateLog("Consultando CDC " + CDC, "Consulta de CDC", OperationID);
            WebService webService = new WebService();
            var parametros = new List<WebService.Header>() { new WebService.Header("cdc", CDC) };
            var rs = await webService.Post(
                    url: documentoElectronico.GetConsultaCdcURI(),
                    body: "",
                    logID: log_id,
                    auth: true,
                    queryParams: parametros.ToArray());
            // WebService returns null when sending fails or times out, so the status is read
            // through ?. and a missing response maps to code 0 below.
            if (rs?.StatusCode == HttpStatusCode.OK)
            {
                // The API answers with an array, which is wrapped into
                // ConsultaCDC_Response.Comprobantes.
                var value = JsonConvert.DeserializeObject<List<ConsultaCDC_Response.Comprobante>>(await rs.Content.ReadAsStringAsync());
                return new ConsultaCDC_Response()
                {
                    Comprobantes = value.ToArray()
                };
            }
            else if (((int?)rs?.StatusCode ?? 0) == 0)
            {
                // Only reached when WebService returned null, since no HTTP status is 0; the
                // exception itself was already logged by WebService under the same id.
                await DEConfig.config.Log.Register("Error en el envio a la API", log_id);

            }
            else if (((int)rs.StatusCode) <= 500 && ((int)rs.StatusCode) > 401)
            {
                try
                {
                    await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + JsonConvert.DeserializeObject<ErrorMessage>(await rs.Content.ReadAsStringAsync()).error, log_id);
                }
                catch (Exception ex)
                {
                    await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + ex.ToString() + "\n" + await rs.Content.ReadAsStringAsync(), log_id);
                }
            }
            else
            {
                await DEConfig.config.Log.Register("Error en la recepción, Código:" + (((int)rs.StatusCode)).ToString() + "\nMensaje:\n" + await rs.Content.ReadAsStringAsync(), log_id);
            }
            // Each failure, including no response at all, returns null.
            return null;

        }
        /// <summary>
        /// All members are static, so an instance holds no state.
        /// </summary>
        public DE()
        {
        }
    }
}
