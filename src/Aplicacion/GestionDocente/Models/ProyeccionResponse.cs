/*
 * Row returned by HorarioService.getProyeccionRes, holding a study plan, a subject id and name, a
 * count and a level.
 */
namespace Aplicacion.GestionDocente.Models
{
    public class ProyeccionResponse
    {
        public string Plan { get; set; }
        public string AsiId { get; set; }
        public string Asignatura { get; set; }
        public int Cantidad { get; set; }
        public string nivel { get; set; }
    }

}
