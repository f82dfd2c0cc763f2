/*
 * Builds and sends HTTP requests to DEConfig.config.BASE_URL plus a relative path, over one
 * HttpClient shared by every instance. It can add headers, query parameters, a JSON body, a
 * cancellation timeout and a bearer token from the configured TokenManager. Post, GetConBody and
 * Get follow the same steps: compose the URI, attach headers, authenticate, then send. With auth
 * on, a 401 makes them copy the request, refresh the token and send once more. Exceptions raised
 * while sending, timeouts included, are logged and reported as a null response, which callers must
 * handle.
 */
using FE.Schema.User;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace FE.Ws.Envio
{
    public class WebService
    {
        /// <summary>
        /// Static, so all instances and calls reuse one client and its connections; each request
        /// carries its own headers instead of changing the client's defaults.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient();
        public WebService()
        {
            // Each method reads the base URL, logger and token manager from DEConfig.config, so
            // construction fails early when it is unset.
            if (DEConfig.config == null)
            {
                throw new Exception("No se ha cargado la configuración");
            }
            // ServicePointManager.SecurityProtocol is a process-wide setting, reapplied on every
            // construction.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }
        /// <summary>
        /// A name and value pair used both for request headers and for query parameters.
        /// </summary>
        public class Header
        {
            public string HeaderName { get; set; }
            public string HeaderValue { get; set; }
            public Header(string _headerName, string _headerValue)
            {
                HeaderName = _headerName;
                HeaderValue = _headerValue;
            }
        }
        public async Task<HttpResponseMessage> Post(string url, string body, string logID, Header[] headers = null, Int64 timeout = 0, bool auth = false, Header[] queryParams = null)
        {
            string uri = DEConfig.config.BASE_URL + url;
            if (queryParams != null)
            {
                // Each parameter is appended as &name=value after the question mark, values as
                // given; a=1 and b=2 give url?&a=1&b=2.
                uri += "?";
                foreach (var param in queryParams)
                {
                    uri = uri + "&" + param.HeaderName + "=" + param.HeaderValue;
                }
            }
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, uri);
            request.Headers.Add("Connection", "keep-alive");
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.Headers.Add(header.HeaderName, header.HeaderValue);
                }
            }

            // The body is always sent as UTF-8 application/json, even when it is empty.
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            if (auth)
            {
                // Authentication runs outside the try, so a failed first login throws to the
                // caller instead of yielding null.
                request=await DEConfig.config.TokenManager.AuthenticateRequest(request);
            }
            // Credentials stay out of the log by comparing the path with the login URI; every
            // other body is logged in full before sending.
            string bodyLog = url == new Login().GetLoginURI() ? "(credenciales omitidas)" : body;
            await DEConfig.config.Log.Register(bodyLog, logID);
            try
            {
                // A timeout of 0 or less leaves this source uncancelled, so only the HttpClient's
                // own timeout applies; 30000 cancels after 30 seconds, and the cancellation
                // exception is caught below.
                using var limite = new CancellationTokenSource();
                if (timeout > 0)
                {
                    limite.CancelAfter(TimeSpan.FromMilliseconds(timeout));
                }
                HttpResponseMessage response = await _client.SendAsync(request, limite.Token);
                // Only one retry is made: the second response is returned whatever its status.
                if (response.StatusCode == HttpStatusCode.Unauthorized && auth)
                {
                    request = CopiarRequest(request);
                    // RefreshToken already sets the new header on the copy; AuthenticateRequest
                    // then reuses the cached token and sets it again.
                    await DEConfig.config.TokenManager.RefreshToken(request);
                    request = await DEConfig.config.TokenManager.AuthenticateRequest(request);
                    // The same cancellation token is reused, so one timeout covers both attempts
                    // together.
                    response = await _client.SendAsync(request, limite.Token);
                }
                return response;
            }
            catch (Exception ex)
            {
                // Logs the exception and the masked or full body at Error level; a login failure
                // during the refresh also ends here as null.
                await DEConfig.config.Log.Register("Atencion(_post):\n" + ex.ToString() + "\nSent JSON\n" + bodyLog, logID, FE.Logger.Logging.LogLevel.Error);
                return null;
            }
        }

        /// <summary>
        /// Works like Post but sends a GET that carries a JSON body, which is not logged; on
        /// failure the composed URI is logged instead.
        /// </summary>
        public async Task<HttpResponseMessage> GetConBody(string body, string url, string logID, Header[] headers = null, Header[] queryParams = null, Int64 timeout = 0, bool auth = false)
        {
            string uri = DEConfig.config.BASE_URL + url;
            if (queryParams != null)
            {
                uri += "?";

                foreach (var param in queryParams)
                {
                    uri = uri + "&" + param.HeaderName + "=" + param.HeaderValue;
                }
            }
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            request.Headers.Add("Connection", "keep-alive");

            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.Headers.Add(header.HeaderName, header.HeaderValue);
                }
            }
            if (auth)
            {
                // As in Post, a failed first login throws from here rather than returning null.
                request = await DEConfig.config.TokenManager.AuthenticateRequest(request);
            }
            try
            {
                using var limite = new CancellationTokenSource();
                if (timeout > 0)
                {
                    limite.CancelAfter(TimeSpan.FromMilliseconds(timeout));
                }
                HttpResponseMessage response = await _client.SendAsync(request, limite.Token);
                if (response.StatusCode == HttpStatusCode.Unauthorized && auth)
                {
                    request = CopiarRequest(request);
                    await DEConfig.config.TokenManager.RefreshToken(request);
                    request = await DEConfig.config.TokenManager.AuthenticateRequest(request);
                    response = await _client.SendAsync(request, limite.Token);
                }
                return response;
            }
            catch (Exception ex)
            {
                await DEConfig.config.Log.Register("Atencion(GET):\n" + ex.ToString() + "\nSent uri\n" + uri, logID, FE.Logger.Logging.LogLevel.Error);
                return null;
            }
        }

        /// <summary>
        /// A GET without a body whose parameters travel only in queryParams; the retry and failure
        /// handling match GetConBody.
        /// </summary>
        public async Task<HttpResponseMessage> Get(string url, string logID, Header[] headers = null, Header[] queryParams = null, Int64 timeout = 0, bool auth = false)
        {
            string uri = DEConfig.config.BASE_URL + url;
            if (queryParams != null)
            {
                uri += "?";

                foreach (var param in queryParams)
                {
                    uri = uri + "&" + param.HeaderName + "=" + param.HeaderValue;
                }
            }
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
            request.Headers.Add("Connection", "keep-alive");

            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.Headers.Add(header.HeaderName, header.HeaderValue);
                }
            }
            if (auth)
            {
                request = await DEConfig.config.TokenManager.AuthenticateRequest(request);
            }
            try
            {
                using var limite = new CancellationTokenSource();
                if (timeout > 0)
                {
                    limite.CancelAfter(TimeSpan.FromMilliseconds(timeout));
                }
                HttpResponseMessage response = await _client.SendAsync(request, limite.Token);
                if (response.StatusCode == HttpStatusCode.Unauthorized && auth)
                {
                    request = CopiarRequest(request);
                    await DEConfig.config.TokenManager.RefreshToken(request);
                    request = await DEConfig.config.TokenManager.AuthenticateRequest(request);
                    response = await _client.SendAsync(request, limite.Token);
                }
                return response;
            }
            catch (Exception ex)
            {
                await DEConfig.config.Log.Register("Atencion(GET):\n" + ex.ToString() + "\nSent uri\n" + uri, logID, FE.Logger.Logging.LogLevel.Error);
                return null;
            }
        }

        /// <summary>
        /// Un mensaje ya enviado no se puede reenviar: la copia lleva el mismo método, dirección, cabeceras y contenido
        /// </summary>
        private static HttpRequestMessage CopiarRequest(HttpRequestMessage request)
        {
            // The content object is assigned, not copied, so the copy sends the same body
            // instance.
            var copia = new HttpRequestMessage(request.Method, request.RequestUri) { Content = request.Content };
            foreach (var header in request.Headers)
            {
                // TryAddWithoutValidation keeps the headers exactly as they are, including the old
                // Authorization header, which the refresh then overwrites.
                copia.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return copia;
        }
    }
}
