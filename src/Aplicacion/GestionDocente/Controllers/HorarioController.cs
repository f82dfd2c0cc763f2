/*
 * Exposes the schedule-related HTTP API: each action takes its values from the route or the
 * request body and passes them straight to one HorarioService method, then wraps what that method
 * returns in an HTTP response. The service is built in the constructor from the injected Conexion,
 * and every action shares that one instance. Responses come in two shapes: some actions wrap the
 * result as { code = 200, result }, while others return the service value as it is. Every action
 * catches any exception and answers 500. The error body is either a fixed Spanish message, the
 * exception message, or the message joined with its stack trace.
 */
using Aplicacion.GestionDocente.Models;
using Aplicacion.GestionDocente.Services;
using Datos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Aplicacion.GestionDocente.Controllers
{
    /// <summary>
    /// The GroupName places these endpoints in the "v2" API explorer group, and the route prefix is
    /// the controller name, so paths start with /Horario/. Because of [ApiController], a value that
    /// fails binding gets an automatic 400 before any action runs, and complex parameters are read
    /// from the JSON body. [Authorize] on the class means every action needs an authenticated
    /// caller.
    /// </summary>
    [ApiExplorerSettings(GroupName = "v2")]
    [ApiController]
    [Route("[controller]")]
    [EnableCors("Aplicacion")]
    [Authorize]
    public class HorarioController : ControllerBase
    {
        /// <summary>
        /// The controller is created per request, so this field holds one service per request,
        /// built over that request's Conexion.
        /// </summary>
        private readonly HorarioService _horarioService;
        public HorarioController(Conexion con)
        {
            // The service is constructed here instead of being injected, so only Conexion needs to
            // be registered with the container.
            _horarioService = new HorarioService(con);
        }

        /// <summary>
        /// All eight segments are required strings and are passed unchanged and in the same order.
        /// A missing segment does not match this route at all.
        /// </summary>
        [HttpGet("getSalones/{facultad}/{carrera}/{especialidad}/{sede}/{modalidad}/{nivel}/{anio}/{periodo}")]
        public async Task<IActionResult> getSalones(string facultad, string carrera, string especialidad, string sede, string modalidad, string nivel, string anio, string periodo)
        {
            try
            {
                // The service call is synchronous, and this action awaits nothing, so it runs to
                // completion on the request thread.
                var res = _horarioService.getSalones(facultad, carrera, especialidad, sede, modalidad, nivel, anio, periodo);
                return Ok(new { code = 200, result = res });
            }
            catch (Exception)
            {
                // The exception is discarded. The client sees only the fixed message, with no
                // detail about the cause.
                return StatusCode(500, new { code = 500,  message = "no se pudo encontrar la data" });
            }
        }

        /// <summary>
        /// The action is named cargarHorario but is reached as getHorarioxSeccion. A non-numeric
        /// codigo fails int binding and gets the automatic 400.
        /// </summary>
        [HttpGet("getHorarioxSeccion/{codigo}")]
        public async Task<IActionResult> cargarHorario(int codigo)
        {
            try
            {
                // Unlike getSalones, the service result is serialized as is, with no code/result
                // envelope.
                return Ok(_horarioService.mostrarHorario(codigo));

            }
            catch (Exception ex)
            {
                // The 500 body here is a plain string, not an object: the exception message
                // followed directly by its stack trace.
                return StatusCode(500, (ex.Message + ex.StackTrace) );
            }
        }
        
        [HttpGet("getHorarioxAula/{aula}")]
        public async Task<IActionResult> getHorarioxAula(int aula)
        {
            try
            {
                // The aula segment must parse as an int. The result is returned unwrapped.
                return Ok(_horarioService.getHorarioxAula(aula));
            }
            catch (Exception ex)
            {
                return StatusCode(500, (ex.Message + ex.StackTrace));
            }
        }

        [HttpGet("getHorarioxDocente/{codigo}")]
        public async Task<IActionResult> getHorarioxDocente(string codigo)
        {
            try
            {
                 // This action uses the same { code, result } envelope as getSalones, with codigo
                 // kept as a string.
                 var response = new { code = 200, result= _horarioService.getHorarioxDocente(codigo) };
                return Ok(response);
            }
            catch (Exception ex)
            {
                return StatusCode(500, (ex.Message + ex.StackTrace));
            }
        }

        [HttpGet("getHorarioProgramaNivel/{nivel}/{carrera}/{sede}")]
        public async Task<IActionResult> getHorarioProgramaNivel(string nivel, string carrera, string sede)
        {
            try
            {
                // The route name says ProgramaNivel, but the service method is
                // getHorarioxNivelPrograma. The arguments still go in route order: nivel, carrera,
                // sede.
                var response = new { code = 200, result = _horarioService.getHorarioxNivelPrograma(nivel, carrera, sede) };
                return Ok(response);
            }
            catch (Exception ex)
            {
                return StatusCode(500, (ex.Message + ex.StackTrace));
            }
        }

        [HttpGet("getAsignatura/{carrera}/{especialidad}/{nivel}/{plan}/{modalidad}/{sede}")]
        public async Task<IActionResult> getAsignatura(string carrera, string especialidad, string nivel, string plan, string modalidad, string sede)
        {
            try
            {
                // The six route values feed listarAsignaturas in the same order they appear in the
                // path.
                var res = _horarioService.listarAsignaturas(carrera, especialidad, nivel, plan, modalidad, sede);
                return Ok(res);
            }
            catch (Exception ex)
            {
                return StatusCode(500, (ex.Message + ex.StackTrace));
            }
        }
        [HttpGet("getSecciones")]
        public async Task<IActionResult> getSecciones()
        {
            try
            {
                // This action takes no parameters, so the service decides on its own which
                // sections to return.
                var res = _horarioService.getSecciones();
                return Ok(res);
            }
            catch (Exception)
            {
                return StatusCode(500, new { code = 500, message = "No se pudo obtener los resultados, intentelo mas tarde. "});
            }
        }
        [HttpGet("getPlanes/{carrera}/{especialidad}")]
        public async Task<IActionResult> getPlanes(string carrera, string especialidad)
        {
            try
            {
                // The plans are filtered only by carrera and especialidad.
                var res = _horarioService.getPlanes(carrera, especialidad);
                return Ok(res);
            }
            catch (Exception)
            {
                return StatusCode(500, new { code = 500, message = "No se pudo obtener los resultados, intentelo mas tarde. "});
            }
        }
        [HttpGet("getLocal/{sede}/{facultad}")]
        public async Task<IActionResult> getLocal(string sede, string facultad)
        {
            try
            {
                // The locales are looked up by sede and facultad.
                return Ok(_horarioService.getLocal(sede, facultad));
            }
            catch (Exception)
            {
                return StatusCode(500, new { code = 500, message = "No se pudo obtener los resultados, intentelo mas tarde. "});
            }

        }
        [HttpGet("getAula/{sede}/{facultad}/{local}")]
        public async Task<IActionResult> getAula(string sede, string facultad, string local)
        {
            try
            {
                // This takes the same sede and facultad as getLocal, plus a local value, to narrow
                // the list of aulas.
                return Ok(_horarioService.getAula(sede, facultad, local));
            }
            catch (Exception)
            {
                return StatusCode(500, new { code = 500, message = "No se pudo obtener los resultados, intentelo mas tarde. "});
            }
        }
        /// <summary>
        /// RequestHorario is bound from the JSON body, and the service call happens inside
        /// insertSalon.
        /// </summary>
        [HttpPost("postHorario")]
        public async Task<IActionResult> postHorario(RequestHorario request)
        {
            try
            {
                var response = _horarioService.insertSalon(request);
                // If insertSalon returns an empty sequence of a class type, FirstOrDefault yields
                // null and reading cod_saltem throws. The catch then turns that case into a 500
                // even though the service call itself succeeded.
                var codigoSe = response.FirstOrDefault().cod_saltem;
                return Ok(new { code = 200, result = response });
            }
            catch (Exception ex)
            {
                // Unlike the GET lookups above, this appends ex.Message to the fixed text, so the
                // client sees the cause.
                return StatusCode(500, new { code = 500, message = "No se pudo obtener los resultados, intentelo mas tarde. " + ex.Message });
            }
        }
        [HttpGet("getDatosSalon/{codigo}")]
        public async Task<IActionResult> getDatosSalon(int codigo)
        {
            try
            {
                // codigo must bind as an int. The salon data is returned without an envelope.
                return Ok(_horarioService.getDatosSalon(codigo));
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { code = 500, message = "No se pudo obtener los resultados, intentelo mas tarde. " + ex.Message });
            }
        }

        [HttpGet("getProyeccion/{asiId}/{sedId}/{macId}/{carId}/{pesId}/{nivel}/{anio}/{periodo}")]
        public async Task<IActionResult> getProyeccion(string asiId, string sedId, string macId, string carId, string pesId, string nivel, string anio,string periodo)
        {
            try
            {
                // The eight route values are passed in path order: asignatura, sede, modalidad,
                // carrera, plan, nivel, year, period.
                return Ok(_horarioService.getProyeccion(asiId, sedId, macId, carId, pesId, nivel, anio, periodo));
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { code = 500, message = "No se pudo obtener los resultados, intentelo mas tarde. " + ex.Message  });
            }
        }

        [HttpGet("getProyeccionNivel/{sedId}/{macId}/{carId}/{pesId}/{nivel}/{anio}/{periodo}")]
        public async Task<IActionResult> getProyeccionNivel(string sedId, string macId, string carId, string pesId, string nivel, string anio, string periodo)
        {
            try
            {
                // This is the same filter set as getProyeccion without asiId, so it covers a whole
                // level instead of one subject.
                return Ok(_horarioService.getProyeccionNivel(sedId, macId, carId, pesId, nivel, anio, periodo));
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { code = 500, message = "No se pudo obtener los resultados, intentelo mas tarde. " + ex.Message });
            }
        }

        /// <summary>
        /// This action uses the same RequestAsignaturaHorario body type as putAsignaturaHorario.
        /// The service result is returned directly.
        /// </summary>
        [HttpPost("postAsignaturaHorario")]
        public async Task<IActionResult> insertAsignaturaHorario(RequestAsignaturaHorario request)
        {
            try
            {
                var res = _horarioService.insertarAsignaturaHorario(request);
                return Ok(res);
            }
            catch (Exception ex)
            {
                // The error body carries only the exception message inside the { code, message }
                // object.
                return StatusCode(500, new { code = 500, message = ex.Message });
            }
        }
        [HttpGet("CargaLectiva/{sede}/{modalidad}/{facultad}/{carrera}")]
        public async Task<IActionResult> cargaLectivaDapper(string sede, string modalidad, string facultad, string carrera)
        {
            try
            {
                // On failure, the 500 body is the bare message string, not an object.
                return Ok(_horarioService.MostrarCargaDapper(sede,modalidad,facultad,carrera));
            }
            catch (Exception ex)
            {
                return StatusCode(500, (ex.Message));
            }
        }

        [HttpGet("CargaLectivaDetalle/{modo}/{sede}/{modalidad}/{facultad}/{carrera}")]

        public async Task<IActionResult> cargaLectivaDapperDetalle(string modo,string sede, string modalidad, string facultad, string carrera)
        {
            try
            {
                // modo comes first in the path and is passed first to MostrarCargaDapperDetalle,
                // followed by the same four filters as CargaLectiva.
                return Ok(_horarioService.MostrarCargaDapperDetalle(modo,sede,modalidad, facultad, carrera));
            }
            catch (Exception ex)
            {
                return StatusCode(500, (ex.Message));
            }
        }

        /// <summary>
        /// Both segments must be ints. saltem is the same value returned as cod_saltem by
        /// postHorario.
        /// </summary>
        [HttpDelete("deleteHorario/{saltem}/{codCursal}")]
        public async Task<IActionResult> deleteHorario(int saltem, int codCursal)
        {
            try
            {
                _horarioService.deleteHorario(saltem, codCursal);
                // The success message is sent whenever deleteHorario returns without throwing.
                // Nothing here checks how many rows were removed.
                return Ok(new {code = 200, message = "Asignatura eliminada correctamente" });

            }
            catch (Exception ex)
            {
                return StatusCode(500, new { code = 500, message = ex.Message });
            }
        }
        [HttpPut("putAsignaturaHorario")]
        public async Task<IActionResult> putAsignaturaHorario(RequestAsignaturaHorario request)
        {
            try
            {
                // The update reuses the insert request shape. Success is reported as soon as the
                // call returns without throwing.
                _horarioService.putAsignaturaHorario(request);
                return Ok(new { code = 200, message = "Se actualizo correctamente la asignatura." });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { code = 500, message = ex.Message });
            }
        }

        [HttpDelete("deleteSeccion/{saltem}")]
        public async Task<IActionResult> deleteSeccion(int saltem)
        {
            try
            {
                // Only saltem is needed to delete the whole salon, whereas deleteHorario also
                // needs codCursal to remove one subject.
                _horarioService.deleteSalon(saltem);
                return Ok(new { code = 200, message = "Se elimino correctamente el salon." });

            }
            catch (Exception ex)
            {
                return StatusCode(500, new { code = 500, message = ex.Message });
            }
        }


        [HttpGet("getProyeccionRes/{sede}/{modalidad}/{programa}/{plan}/{nivel}/{anio}/{periodo}")]
        public async Task<IActionResult> getProyeccionRes(string sede, string modalidad, string programa, string plan, string nivel,string anio, string periodo)
        {
            try
            {
                // This uses the { code, result } envelope. Its parameters are named by program and
                // plan, where getProyeccionNivel uses IDs.
                var res = _horarioService.getProyeccionRes(sede, modalidad, programa, plan, nivel, anio,periodo);
                return Ok(new { code = 200, result = res });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { code = 500, message = ex.Message });
            }
        }

        [HttpGet("getElectivos/{carrera}/{especialidad}/{ciclo}/{sede}/{modalidad}/{plan}")]
        public async Task<IActionResult> getElectivos(string carrera, string especialidad, string ciclo, string sede, string modalidad, string plan)
        {
            try
            {
                // ciclo sits between especialidad and sede, both in the path and in the service
                // call.
                var res = _horarioService.getElectivos(carrera, especialidad,ciclo,sede,modalidad,plan);
                return Ok(new { code = 200, result = res });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { code = 500, message = ex.Message });
            }
        }
        [HttpGet("getCiclosElectivos/{carrera}/{especialidad}/{plan}")]
        public async Task<IActionResult> getCiclosElectivos(string carrera, string especialidad, string plan)
        {
            try
            {
                // The cycles are filtered by carrera, especialidad and plan.
                var res = _horarioService.getCiclosElectivos(carrera, especialidad, plan);
                return Ok(new { code = 200, result = res });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { code = 500, message = ex.Message });
            }
        }

        [HttpPost("postElectivos")]
        public async Task<IActionResult> postElectivos(ElectivoRequest request)
        {
            try
            {
                // The service's response is not sent back. On success, the client always receives
                // the fixed confirmation message.
                var response = _horarioService.postElectivos(request);
                return Ok(new { code = 200, message = "Electivos guardados con exito"});
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { code = 500, message = ex.Message });
            }
        }
        [HttpGet("listarMatriculados/{carrera}/{nivel}/{seccion}/{plan}/{asignatura}/{sede}/{modalidad}")]
        public async Task<IActionResult> ListaMatriculados(string carrera, string nivel, string seccion, string plan, string asignatura, string sede, string modalidad)
        {
            
            try
            {
                // The seven route values go to ListaMatriculados in path order, wrapped in the {
                // code, result } envelope.
                return Ok(new { code = 200, result = _horarioService.ListaMatriculados(carrera,nivel,seccion,plan,asignatura,sede,modalidad) });
                
            }
            catch (Exception ex)
            {

                return StatusCode(500, new { code = 500, message = ex.Message });
            }
        }
        [HttpGet("buscarPeriodoActivo")]
        public async Task<IActionResult> buscarPeriodoActivo()
        {
            try
            {
                // This takes no input, so the active period is determined entirely by the service.
                return Ok(new { code = 200, result = _horarioService.buscarPeriodoActivo() });

            }
            catch (Exception ex)
            {

                return StatusCode(500, new { code = 500, message = ex.Message });
            }
        }

        [HttpGet("listarAsistencia")]
        public async Task<IActionResult> ListarAsistencia()
        {
            try
            {
                // The attendance list is returned without an envelope. Errors come back as a plain
                // string prefixed with "Error del servidor: ".
                return Ok(_horarioService.ListarAsistencia());
            }
            catch (Exception ex)
            {
                return StatusCode(500, "Error del servidor: " + ex.Message);
            }
        }
        
    }
}
