/*
 * Looks up a RUC through the API. The number is wrapped in a ConsultaRuc_Request and sent as the
 * JSON body of an authenticated GET to ConsultaRuc.GetURI. A 200 answer is read as a single
 * ConsultaRuc_Response object. Other codes are logged in the same three ways as the calls in DE
 * and then turned into an exception.
 */
using FE.Schema;
using static FE.Schema.ConsultaRuc;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Threading.Tasks;

namespace FE.Ws.Envio
{
    public class RUC
    {
        public static async Task<ConsultaRuc_Response> ConsultarRUC(string ruc)
        {
            // Passes an empty operation id, so this log entry is tied to no operation.
            string log_id = DEConfig.config.Log.CreateLog("Consultando RUC", "Consulta de RUC", "");
            WebService webService = new WebService();
            // GetConBody carries the number in a GET body rather than the query string, and unlike
            // Post it does not log that body.
            var rs = await webService.GetConBody(
                    body: JsonConvert.SerializeObject(new ConsultaRuc_Request() { numeroDocumento = ruc }, Formatting.Indented, DEConfig.config.JsonSerializerSettings),
                    url: ConsultaRuc.GetURI(),
                    logID: log_id,
                    auth: true);
            if (rs.StatusCode == HttpStatusCode.OK)
            {
                // A single object, not a list as in the DE calls.
                var response = JsonConvert.DeserializeObject<ConsultaRuc_Response>(await rs.Content.ReadAsStringAsync());
                return response;
            }
            else if (((int)rs.StatusCode) <= 500 && ((int)rs.StatusCode) > 401)
            {
                try
                {
                    // For codes 402 through 500; a body that is not an ErrorMessage drops to the
                    // catch, which logs the raw text.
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
            // Reached after every non-200 answer, so the caller never receives null here.
            throw new Exception("No se ha recibido respuesta de la API o hubo un error en la peticion");

        }
    }
}
