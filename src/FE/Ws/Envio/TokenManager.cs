/*
 * Keeps one bearer token per instance for all authenticated WebService calls. The first
 * authenticated request triggers a login with the stored user and password, and later requests
 * reuse the cached token. WebService calls RefreshToken after a 401 to force a new login. Login
 * failures surface as exceptions naming the user.
 */
using FE.Schema;
using FE.Schema.User;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace FE.Ws.Envio
{
    public class TokenManager
    {
        /// <summary>
        /// Null until the first successful login unless supplied by the three-argument constructor;
        /// replaced wholesale on every login.
        /// </summary>
        private Token Token = null;
        private string user;
        private string password;
        public TokenManager(string user, string password)
        {
            this.user = user;
            this.password = password;
        }
        /// <summary>
        /// Seeds a token obtained earlier so the first request skips the login call; if that token
        /// is refused, the first 401 triggers RefreshToken.
        /// </summary>
        public TokenManager(string user, string password, Token token)
        {


            Token = token;
            this.user = user;
            this.password = password;
        }

        /// <summary>
        /// Logs in only when no token is cached, then sets the Bearer header on the given request
        /// and returns that same request.
        /// </summary>
        public async Task<HttpRequestMessage> AuthenticateRequest(HttpRequestMessage request)
        {
            if (Token == null)
            {

                Token = await LoginAsync();
                if (Token == null)
                {
                    throw new Exception("No se ha podido iniciar sesión con el usuario " + user);
                }
            }
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token.accessToken);
            return request;
        }
        public async Task<HttpRequestMessage> RefreshToken(HttpRequestMessage request)
        {
            // Logs in again unconditionally; if that fails Token becomes null, so the next
            // AuthenticateRequest retries the login.
            Token = await LoginAsync();
            if (Token == null)
            {
                throw new Exception("No se ha podido iniciar sesión con el usuario " + user);
            }
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token.accessToken);
            return request;
        }

        private async Task<Token> LoginAsync()
        {
            var log_id = DEConfig.config.Log.CreateLog("Iniciando sesion con usuario " + user, "Login", "");
            WebService webService = new WebService();
            var login_request = new Login();
            login_request.username = user;
            login_request.password = password;
            // Sent without auth, so this call never re-enters the token manager; WebService masks
            // the body in its log because the path is the login URI.
            var rs = await webService.Post(login_request.GetLoginURI(), JsonConvert.SerializeObject(login_request,Formatting.Indented,DEConfig.config.JsonSerializerSettings), logID: log_id);

            if (rs?.StatusCode == HttpStatusCode.OK)
            {
                var response = JsonConvert.DeserializeObject<Token>(await rs.Content.ReadAsStringAsync());
                return response;
            }
            else if (((int?)rs?.StatusCode ?? 0) == 0)
            {
                await DEConfig.config.Log.Register("Error en el envio a la API", log_id);

            }
            else
            {
                // Any other non-200 status lands here; ?.error keeps a null deserialization from
                // throwing, and the message is then logged empty.
                await DEConfig.config.Log.Register("Error en la recepción\nMensaje:\n" + JsonConvert.DeserializeObject<ErrorMessage>(await rs.Content.ReadAsStringAsync())?.error, log_id);

            }
            return null;

        }

    }
}
