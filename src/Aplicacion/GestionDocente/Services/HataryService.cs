/*
 * Offers the same teacher lookup, existence check and registration as DocenteService, over the
 * same procedures. It adds an attendance listing from the Hatary schema that returns untyped rows.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Aplicacion.GestionDocente.Models;
using Datos;

namespace Aplicacion.GestionDocente.Services
{
    public class HataryService
    {
        internal Conexion Con { get; set; }

        public HataryService(Conexion con){
            this.Con = con;
        }

        /// <summary>
        /// Same procedure and mapping as DocenteService.getDocente.
        /// </summary>
        public IEnumerable<Docente> getDocente(string perId)
        {
            return Con.EjecutarSP<Docente>("[Academico].[ListarDocenteHorarioIntegral]", perId);
        }
       
        
        public IEnumerable<dynamic> ListarAsistencia()
        {
            // Sends @Opcion as a named SqlParameter. HorarioService.ListarAsistencia calls the
            // same procedure with no parameters and maps the rows to Hatary instead.
            SqlParameter[] laSqlParameters = {
                new SqlParameter("@Opcion", "L"),
            };
            return Con.EjecutarSP<dynamic>("[Hatary].[pa_AsistenciaParticipante]", laSqlParameters);


        }

        public IEnumerable<dynamic> verificarExistenciaDocente(string perId)
        {
            return Con.EjecutarSP<dynamic>("[dbo].[pa_consultarExistenciaDocenteIntegral]", perId);
        }

        public IEnumerable<dynamic> postDocente(RequestDocente a)
        {
            return Con.EjecutarSP<dynamic>("[dbo].[pa_RegistrarDocenteIntegral]", a.dni, a.nombres, a.paterno, a.materno, a.correo, a.genero, a.celular, a.direccion, a.tiempo, a.cargo, a.responsable);
        }
    }
}
