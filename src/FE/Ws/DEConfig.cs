/*
 * Holds the base URL, logger, JSON settings and token manager that every web-service call reads
 * through the static config field. That field must be assigned before any WebService is
 * constructed.
 */
using FE.Logger;
using FE.Ws.Envio;
using Newtonsoft.Json;
using System;

namespace FE.Ws
{
    public class DEConfig 
    {
        internal JsonSerializerSettings JsonSerializerSettings { get; set; }
        public DEConfig(String baseUrl, ILog logging, TokenManager tokenManager)
        {
            this.BASE_URL = baseUrl;
            Log = logging;
            this.TokenManager = tokenManager;
            // Null properties are left out of every request body serialized with these settings.
            JsonSerializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
        }

        public String BASE_URL { get; set; }


        public ILog Log { get; set; }
        public TokenManager TokenManager { get; set; }
        public static DEConfig config;

    }
}
