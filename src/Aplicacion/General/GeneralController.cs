/*
 * Serves the "General" HTTP endpoints: client error reports appended to daily log files, session
 * data read from the caller's JWT claims, login with token issuing, menu and catalog lookups, and
 * DNI/RUC lookups passed on to an external service set in configuration. Login and token
 * generation go through LoginService. Catalog and application lists go through GeneralService, and
 * menu rows are shaped by Utilitarios. All controller instances share one static lock, so writes
 * to the same log file happen one at a time. Every action needs an authenticated caller except
 * those marked AllowAnonymous, and the DNI/RUC routes check a header key of their own instead.
 */
using Datos;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Aplicacion.General.Models;
using Aplicacion.General.Services;
using System.Text.Json;
using Microsoft.Extensions.Configuration;

namespace Aplicacion.General
{
    /// <summary>
    /// The "[controller]" route token resolves to "General". Authorize at class level applies to
    /// every action unless the action carries AllowAnonymous. The "Aplicacion" CORS policy covers
    /// all actions.
    /// </summary>
    [ApiController]
    [Route("[controller]")]
    [EnableCors("Aplicacion")]
    [Authorize]
    public class GeneralController : ControllerBase
    {
        /// <summary>
        /// Both services are built in the constructor from the injected connection. ASP.NET Core
        /// creates a controller per request by default, so these instances live for one request.
        /// </summary>
        private readonly LoginService _loginService;
        private readonly GeneralService _generalService;
        private readonly Utilitarios _utilitarios = new Utilitarios();
        private readonly IConfiguration _configuracion;
        /// <summary>
        /// It is static because each request gets its own controller. An instance field would give
        /// every request a separate lock and would not serialize access to the shared daily file.
        /// </summary>
        private static readonly object _bloqueoAuditoria = new object();

        public GeneralController(Conexion con, IConfiguration conf)
        {
            _loginService = new LoginService(con, conf);
            _generalService = new GeneralService(con);
            _configuracion = conf;
        }

        /// <summary>
        /// Anonymous, so clients can report errors without a token. Each call appends one
        /// separator-led block to the file for the current day.
        /// </summary>
        [HttpPost("auditoria")]
        [AllowAnonymous]
        public async Task<IActionResult> auditoria([FromBody] Logs error)
        {
            try
            {

                // The file name takes day, month and year with no zero padding: day 5 of month 3
                // gives "5-3-<year>.txt". There is one file per calendar day on server local time.
                DateTime fecha = DateTime.Today;
                // The "h:mm:ss tt" format is 12-hour time with the AM/PM designator of the current
                // culture, for example 3:07:09 PM.
                string hora = DateTime.Now.ToString("h:mm:ss tt");
                var directorioActual = Directory.GetCurrentDirectory();
                // Path.Combine with one argument returns it unchanged. The trailing slash lets the
                // file name be appended straight after it on the next line.
                string filePath = Path.Combine(directorioActual + "/Logs/");
                string files = $"{filePath}{fecha.Day}-{fecha.Month}-{fecha.Year}.txt";
                // Does nothing if the folder already exists, so it is safe to call on every
                // request before the write.
                Directory.CreateDirectory(filePath);

                // The existence check and the write sit under the same lock. Two concurrent
                // requests therefore cannot both try to create the file or interleave their
                // blocks.
                lock (_bloqueoAuditoria)
                {
                    // A missing file is created and a present one is opened in append mode. Both
                    // branches write the same block.
                    if (!System.IO.File.Exists(files))
                    {
                        using StreamWriter sw = System.IO.File.CreateText(files);
                        // The using declaration disposes the writer at the end of this block,
                        // still inside the lock, so the text is flushed before another request can
                        // write.
                        sw.WriteLine($"****************************************************\nURI: {error.uri}\nERROR: {error.error}\nINFO: {error.errorInfo}\nDETALLE: {error.detalle}\nHORA: {hora}\n");
                    }
                    else
                    {
                        using StreamWriter sw = new StreamWriter(files, true);
                        sw.WriteLine($"****************************************************\nURI: {error.uri}\nERROR: {error.error}\nINFO: {error.errorInfo}\nDETALLE: {error.detalle}\nHORA: {hora}\n");

                    }
                }
                return Ok();
            }
            catch (Exception e)
            {
                // Any I/O or formatting failure is returned as 500 with the raw exception message.
                return StatusCode(500, e.Message);
            }
        }



        /// <summary>
        /// Needs authentication through the class attribute. If the connection has no remote
        /// address, the interpolation leaves the address part empty.
        /// </summary>
        [HttpGet]
        public IActionResult GetIpAddress()
        {
            var ipAddress = HttpContext.Connection.RemoteIpAddress;
            return Ok($"Tu dirección IP es: {ipAddress}");
        }


        [HttpGet("getUsuario")]
        public async Task<IActionResult> obtenerUsuario()
        {
            try
            {
                // The claims come from the token already validated by the authentication
                // middleware. The cast yields null when the identity is not a ClaimsIdentity.
                var identidad = HttpContext.User.Identity as ClaimsIdentity;
                if (identidad != null)
                {
                    var usuario = identidad.Claims;
                    // Each field is filled from the first claim of that type. A missing claim
                    // leaves the field null instead of failing.
                    return Ok(new DatosSesion()
                    {
                        docNumId = usuario.FirstOrDefault(x => x.Type == "docNumId")?.Value,
                        persNombre = usuario.FirstOrDefault(x => x.Type == "persNombre")?.Value,
                        persMaterno = usuario.FirstOrDefault(x => x.Type == "persMaterno")?.Value,
                        persPaterno = usuario.FirstOrDefault(x => x.Type == "persPaterno")?.Value,

                    });

                }
                else
                {
                    return StatusCode(401, "Token invalido");
                }

            }
            catch (Exception)
            {

                return StatusCode(500, new { statusCode = 500, mensaje = "Error del Servidor, intentelo mas tarde." });
            }
        }


        /// <summary>
        /// Any exception from _loginService.login or GenerarTokenJWT ends in the catch. Its message
        /// goes back as the mensaje field with status 500.
        /// </summary>
        [HttpPost("Login")]
        [AllowAnonymous]
        public async Task<IActionResult> Login([FromBody] LoginRequest sesion)
        {
            try
            {
                var usuario = _loginService.login(sesion);
                // The token is generated from the user object returned by login, so login must
                // succeed first.
                return Ok(new { statusCode = 200, usuario, permiso = _loginService.GenerarTokenJWT(usuario), mensaje = "Inicio de sesion satisfactorio" });
            }
            catch (Exception e)
            {

                return StatusCode(500, new { statusCode = 500, mensaje = e.Message });
            }
        }


        /// <summary>
        /// Returns 400 with only a status field and does not read the bound request body.
        /// </summary>
        [HttpPost("Login1")]
        [AllowAnonymous]
        public async Task<IActionResult> Login1([FromBody] LoginRequest sesion)
        {
            try
            {
                return StatusCode(400, new { statusCode = 400 });

            }
            catch (Exception e)
            {

                return StatusCode(500, new { statusCode = 500, mensaje = e.Message });
            }
        }


        /// <summary>
        /// The aplicacion value comes from the route and must parse as int, or routing or model
        /// binding rejects the request. With no ClaimsIdentity the empty list is returned with 200.
        /// </summary>
        [HttpGet("obtenerMenu/{aplicacion}")]
        public async Task<IActionResult> obtenerMenu(int aplicacion)
        {
            try
            {
                var listMenu = new List<Menu>();
                var identidad = HttpContext.User.Identity as ClaimsIdentity;
                if (identidad != null)
                {
                    var usuario = identidad.Claims;
                    // The caller is identified only by the docNumId claim. The literal "01" is
                    // passed through to GetMenu as given.
                    var menu = _loginService.GetMenu(
                        "01",
                        usuario.FirstOrDefault(x => x.Type == "docNumId")?.Value,
                        aplicacion
                    );
                    // The flat menu rows are materialized into a list and passed to generarMenu
                    // with 0 as its second argument. The shaped list it returns is the response.
                    listMenu = _utilitarios.generarMenu(menu.ToList(), 0);
                }
                return Ok(listMenu);
            }
            catch (Exception)
            {
                return StatusCode(500, "Error del Servidor, comuniquese con la oficina de informatica.");
            }
        }

        /// <summary>
        /// Applications are looked up by the docNumId claim. With no ClaimsIdentity the response is
        /// 200 with an empty body, not 401.
        /// </summary>
        [HttpGet("getAplicaciones")]
        public async Task<IActionResult> getAplicaciones()
        {
            try
            {
                var identidad = HttpContext.User.Identity as ClaimsIdentity;
                if (identidad != null)
                {
                    var usuario = identidad.Claims;
                    return Ok(_generalService.getAplicacion(usuario.FirstOrDefault(x => x.Type == "docNumId")?.Value));

                }
                else
                {
                    return Ok();
                }

            }
            catch (Exception)
            {
                return StatusCode(500, "Error del Servidor, comuniquese con la oficina de informatica.");
            }

        }


        /// <summary>
        /// Catalog endpoints share one response shape, { statusCode = 200, list }. On error they
        /// return a fixed message and drop the exception details.
        /// </summary>
        [HttpGet("getFacultad/{perid}")]
        public async Task<IActionResult> getFacultad(string perid)
        {
            try
            {
                var list = _generalService.GetFacultad(perid);
                return Ok(new
                {
                    statusCode = 200,
                    list
                });
                
            }
            catch (Exception)
            {

                return StatusCode(500, new
                {
                    statusCode = 500,
                    mensaje = "Sucedio algun error, intentelo mas tarde."
                });
            }
        }

        [HttpGet("getSede/{perid}")]
        public async Task<IActionResult> getSede(string perid)
        {
            try
            {
                var list = _generalService.GetSede(perid);
                return Ok(new
                {
                    statusCode = 200,
                    list
                });

            }
            catch (Exception)
            {

                return StatusCode(500, new
                {
                    statusCode = 500,
                    mensaje = "Sucedio algun error, intentelo mas tarde."
                });
            }
        }

        /// <summary>
        /// Both route segments are required and passed to GetModalidad in route order.
        /// </summary>
        [HttpGet("getModalidad/{perid}/{sede}")]
        public async Task<IActionResult> getModalidad(string perid, string sede)
        {
            try
            {
                var list = _generalService.GetModalidad(perid, sede);
                return Ok(new
                {
                    statusCode = 200,
                    list
                });

            }
            catch (Exception)
            {

                return StatusCode(500, new
                {
                    statusCode = 500,
                    mensaje = "Sucedio algun error, intentelo mas tarde."
                });
            }
        }

        [HttpGet("getCarrera/{facid}")]
        public async Task<IActionResult> getCarrera(string facid)
        {
            try
            {
                var list = _generalService.GetCarrera(facid);
                return Ok(new
                {
                    statusCode = 200,
                    list
                });

            }
            catch (Exception)
            {

                return StatusCode(500, new
                {
                    statusCode = 500,
                    mensaje = "Sucedio algun error, intentelo mas tarde."
                });
            }
        }

        /// <summary>
        /// Same wrapper shape as the other catalog lookups, keyed by the carrera route value.
        /// </summary>
        [HttpGet("getEspecialidad/{carrera}")]
        public async Task<IActionResult> getEspecialidad(string carrera)
        {
            try
            {
                var list = _generalService.getEspecialidad(carrera);
                return Ok(new
                {
                    statusCode = 200,
                    list
                });

            }
            catch (Exception)
            {

                return StatusCode(500, new
                {
                    statusCode = 500,
                    mensaje = "Sucedio algun error, intentelo mas tarde."
                });
            }
        }

        /// <summary>
        /// Anonymous with respect to JWT, but the "Key" request header must equal the
        /// ConsultaDniRucKey configuration value. A missing or different key is answered with
        /// status 500 and statusCode false, not 401.
        /// </summary>
        [HttpGet("dni/{dni}")]
        [AllowAnonymous]
        public async Task<IActionResult> getDniApi(string dni)
        {

            try
            {
                string key = "";
                // TryGetValue returns header values, and assigning them to a string joins multiple
                // values. A header sent twice therefore will not match a single configured key.
                if (Request.Headers.TryGetValue("Key", out var valorKey))
                {
                    key = valorKey;
                }
                else
                {
                    return StatusCode(500, new
                    {
                        statusCode = false,
                        data = new object(),
                        Mensaje = "No ingreso la Key"
                    });
                }
                if (key != _configuracion["ConsultaDniRucKey"])
                {
                    return StatusCode(500, new
                    {
                        statusCode = false,
                        data = new object(),
                        Mensaje = "Ingrese una key valida"
                    });
                }
                // A new HttpClient is created for each request and disposed when the using block
                // ends.
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization =
                  new AuthenticationHeaderValue("Bearer", "");
                    // The upstream URL is the ConsultaDniRuc base plus "dni/" plus the raw route
                    // value, so the configured base must end with a slash.
                    var response = await client
.GetAsync(_configuracion["ConsultaDniRuc"] + "dni/" + dni);
                    // A non-2xx upstream status throws here and reaches the catch below, which
                    // returns 500 with the exception message.
                    response.EnsureSuccessStatusCode();
                    string responseBody = await response
.Content.ReadAsStringAsync();
                    // Default System.Text.Json options match property names case-sensitively.
                    // Upstream field names must equal the Apiperu and DataApiDni member names
                    // exactly, or those members stay at their defaults.
                    var data = JsonSerializer
.Deserialize<Apiperu<DataApiDni>>(responseBody);
                    return Ok(data);
                }
            }
            catch (Exception e)
            {
                return StatusCode(500, new
                {
                    statusCode = false,
                    data = new object(),
                    Mensaje = e.Message
                });
            }
        }


        /// <summary>
        /// The same header-key check as the DNI route guards this one. The upstream call carries
        /// the ConsultaDniRucToken configuration value as a Bearer token.
        /// </summary>
        [HttpGet("ruc/{ruc}")]
        [AllowAnonymous]
        public async Task<IActionResult> getRucApi(string ruc)
        {
            try
            {
                string key = "";
                if (Request.Headers.TryGetValue("Key", out var valorKey))
                {
                    key = valorKey;
                }
                else
                {
                    return StatusCode(500, new
                    {
                        statusCode = false,
                        data = new object(),
                        Mensaje = "No ingreso la Key"
                    });
                }
                if (key != _configuracion["ConsultaDniRucKey"])
                {
                    return StatusCode(500, new
                    {
                        statusCode = false,
                        data = new object(),
                        Mensaje = "Ingrese una key valida"
                    });
                }
                Apiperu<DataApiRuc> var;
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization =
                  new AuthenticationHeaderValue("Bearer", _configuracion["ConsultaDniRucToken"]);
                    var response = await client
.GetAsync(_configuracion["ConsultaDniRuc"] + "ruc/" + ruc);
                    response.EnsureSuccessStatusCode();
                    string responseBody = await response.Content.ReadAsStringAsync();
                    // Deserializing to object yields a JsonElement for the root. This lets success
                    // be checked before committing to the typed model.
                    var dataObject = JsonSerializer.Deserialize<object>(responseBody);

                    string statusCode = "";

                    if (dataObject is JsonElement jsonElement)
                    {
                        if (jsonElement.TryGetProperty("success", out var statusCodeElement))
                        {
                            // JsonElement.ToString gives "True" for a JSON true literal. A string
                            // "true" or a number would not match the check below.
                            statusCode = statusCodeElement.ToString();
                        }
                    }
                    // The full typed model is built only when success is the boolean true.
                    // Otherwise the upstream payload is dropped and a fixed object with success
                    // false and null data is returned.
                    if (statusCode == "True")
                    {
                        var data = JsonSerializer
                      .Deserialize<Apiperu<DataApiRuc>>(responseBody);
                        var = data;
                    }
                    else
                    {

                        var = new Apiperu<DataApiRuc>
                        {
                            success = false,
                            data = null
                        };
                    }
                    
                }
                // Both outcomes go back with HTTP 200, so callers must read the success field to
                // tell them apart.
                return Ok(var);
            }
            catch (Exception e)
            {
                // Network, non-success status and JSON parsing errors all end here as 500 with the
                // exception message.
                return StatusCode(500, new
                {
                    statusCode = false,
                    data = new object(),
                    Mensaje = e.Message
                });
            }
        }

    }
}
