/*
 * Data holder for one attendance row, filled by HorarioService.ListarAsistencia: participant,
 * date, attendance and contribution values, an observation, and registration and modification
 * timestamps.
 */
using System;

namespace Aplicacion.GestionDocente.Models 
{
    public class Hatary{
        public int Asi_Id { get; set; }
        public string Pers_Dni { get; set; }
        public string Pers_Nombre { get; set; }
        public DateTime Fecha { get; set; }
        public string Asistencia { get; set; }
        public string Aporte { get; set; } 
        public string Asi_Observacion { get; set; }
        public DateTime Fe_Registro { get; set; }
        public DateTime Fe_Modificacion { get; set; }


    }
}
