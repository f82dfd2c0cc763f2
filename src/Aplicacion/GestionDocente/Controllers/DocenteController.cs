/*
 * Exposes teacher lookup, existence check and registration as authorized HTTP endpoints that
 * forward to a DocenteService built from the injected connection. Each action calls the service
 * synchronously, wraps success in an object carrying a status field of 200, and turns any
 * exception into a 500 object.
 */
using Aplicacion.GestionDocente.Models;
using Aplicacion.GestionDocente.Services;
using Datos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;

namespace Aplicacion.GestionDocente.Controllers
{
    [ApiExplorerSettings(GroupName = "v2")]
    [ApiController]
    [Route("[controller]")]
    [EnableCors("Aplicacion")]
    [Authorize]
    public class DocenteController : ControllerBase
    {
        private readonly DocenteService _docenteService;
        public DocenteController(Datos.Conexion con)
        {
            // The service is built here rather than injected, so it works on whatever Conexion
            // instance the container supplies to this controller.
            _docenteService = new DocenteService(con);
        }

        [HttpGet("getDocente/{perId}")]
        public async Task<IActionResult> getDocente(string perId)
        {
            try
            {
                var response = _docenteService.getDocente(perId);
                return Ok(new
                {
                    status = 200,
                    result = response
                });
            }
            catch (Exception ex)
            {
                // The exception detail is replaced by a fixed message here, unlike the other two
                // actions, which send ex.Message back to the caller.
                return StatusCode(500, new
                {
                    status = 500,
                    message = "No se pudo obtener el resultado, intentelo mas tarde"
                });
            }
        }

        [HttpGet("verificarExistencia/{dni}")]
        public async Task<IActionResult> verificarExistenciaDocente(string dni)
        {
            try
            {
                var response = _docenteService.verificarExistenciaDocente(dni);
                // The service result is not inspected; the client gets 200 whenever the call
                // returns without throwing, and 500 with the exception text otherwise.
                return Ok(new
                {
                    status = 200
                });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new
                {
                    status = 500,
                    message = ex.Message
                });
            }
        }

        [HttpPost("postDocente")]
        public async Task<IActionResult> postDocente(RequestDocente requestDocente)
        {
            try
            {
                var response = _docenteService.postDocente(requestDocente);
                // The success reply carries only a confirmation message, not the value the service
                // returned.
                return Ok(new
                {
                    status = 200,
                    message = "Docente se registro con exito"
                });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new
                {
                    status = 500,
                    message = ex.Message
                });
            }
        }
    }


}
