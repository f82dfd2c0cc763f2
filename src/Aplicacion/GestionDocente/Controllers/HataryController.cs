/*
 * Serves one authorized endpoint that returns the attendance list from a HataryService built on
 * the injected connection.
 */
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

    public class HataryController : Controller
    {
        private readonly HataryService _hataryService;

        public HataryController(Conexion con)
        {
            _hataryService = new HataryService(con);
        }

        [HttpGet("listarAsistencia")]

        public async Task<IActionResult> ListarAsistencia()
        {
            try
            {
                var AsistenciaCompleta = _hataryService.ListarAsistencia(); 
                // The list is returned bare, without the status envelope DocenteController uses; a
                // failure yields a 500 plain string with the exception message appended.
                return Ok(AsistenciaCompleta);
            }
            catch (Exception ex)
            {
                return StatusCode(500, "Error del servidor: " + ex.Message);
            }
        }

    }
}
