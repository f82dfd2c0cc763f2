/*
 * Serves the general selection lists by running one stored procedure per list through
 * Conexion.EjecutarSP. That call passes the arguments by position, waits at most 30 seconds and
 * returns the rows already read into a list. Dapper fills ComboBox by column name, so each
 * procedure must return id and detalle columns.
 */
using System.Collections.Generic;
using Aplicacion.General.Models;
using Datos;

namespace Aplicacion.General.Services
{
    /// <summary>
    /// En esta clase estan las listas generales: aplicaciones, facultades, sedes, modalidades, carreras y especialidades
    /// </summary>
    public class GeneralService
    {
        internal Conexion Con { get; set; }

        public GeneralService(Conexion con)
        {
            this.Con = con;
        }

        /// <summary>
        /// With dynamic, each row keeps whatever columns the procedure returns.
        /// </summary>
        public IEnumerable<dynamic> getAplicacion(string docNumId)
        {
            return Con.EjecutarSP<dynamic>("[General].[paList_AplicacionesUsuario]", docNumId);
        }

        public IEnumerable<ComboBox> GetFacultad(string perid)
        {
            return Con.EjecutarSP<ComboBox>("[General].[paList_FacultadPersona]", perid);
        }

        public IEnumerable<ComboBox> GetSede(string perid)
        {
            return Con.EjecutarSP<ComboBox>("[General].[paList_SedePersona]", perid);
        }

        /// <summary>
        /// perid and sede go in that order, matching the procedure's first and second parameters.
        /// </summary>
        public IEnumerable<ComboBox> GetModalidad(string perid, string sede)
        {
            return Con.EjecutarSP<ComboBox>("[General].[paList_ModalidadPersona]", perid, sede);
        }

        public IEnumerable<ComboBox> GetCarrera(string facid)
        {
            return Con.EjecutarSP<ComboBox>("[General].[paList_CarreraFacultad]", facid);
        }

        public IEnumerable<ComboBox> getEspecialidad(string carrera)
        {
            return Con.EjecutarSP<ComboBox>("[General].[paList_EspecialidadCarrera]", carrera);
        }
    }
}
