/*
 * Data access for class scheduling: each method forwards its arguments to one stored procedure
 * through the shared Conexion and returns the mapped rows. Most reads use EjecutarSP with
 * positional values, and the two carga methods use EjecutarDAPPER. Writes use EjecutarCP with an
 * array of parameter names paired by position with the values, where a leading mode value picks
 * the operation. insertSalon returns cod_saltem, the same name the slot methods send as their
 * salon key.
 */
using System.Collections.Generic;
using System.Security;
using Datos;
using Aplicacion.General.Models;
using Aplicacion.GestionDocente.Models;

namespace Aplicacion.GestionDocente.Services
{
    /// <summary>
    /// En esta clase estan los metodos para la interaccion de la informacion del Area de <b>Horario</b>
    /// </summary>
    public class HorarioService
    {
        /// <summary>
        /// Propiedad que se obtiene la conexion a la base datos
        /// </summary>
        internal Conexion Con { get; set; 
        }

        /// <summary>
        /// Constructor para obtener la conexion 
        /// </summary>
        /// <param name="con">Propiedad que se vincula con la implementacion de la clase de conexion base</param>
        public HorarioService(Conexion con){
            this.Con = con;
        }


        /// <summary>
        /// Takes no arguments, and each Periodo row carries only the Resultado string that the
        /// procedure reports.
        /// </summary>
        public IEnumerable<Periodo> buscarPeriodoActivo()
        {
            return Con.EjecutarSP<Periodo>("Proyeccion.ConsultarPeriodoActivo");
        }

        /// <summary>
        /// Filters go positionally in this order, so swapping two string parameters here would
        /// silently swap the filters that are sent.
        /// </summary>
        public IEnumerable<CabeceraSalon> getSalones(string facultad, string carrera, string especialidad, string sede, string modalidad, string nivel, string anio, string periodo)
        {
            return Con.EjecutarSP<CabeceraSalon>("[Academico].[paLis_SalonesIntegralPeriodo]", facultad, carrera, especialidad, sede, modalidad, nivel, anio, periodo);
        }

        /// <summary>
        /// Maps the schedule of one salon, looked up by its integer code, into Horario rows.
        /// </summary>
        public IEnumerable<Horario> mostrarHorario(int codigo)
        {
            return Con.EjecutarSP<Horario>("Academico.paList_HorarioSalonIntegral", codigo);
        }

        /// <summary>
        /// Same lookup by salon code, but the rows map into HorarioAula, which also carries
        /// Car_Carrera and nivel.
        /// </summary>
        public IEnumerable<HorarioAula> getHorarioxAula(int codigo)
        {
            return Con.EjecutarSP<HorarioAula>("[Academico].[paList_HorarioxSalonIntegral]", codigo);
        }

        /// <summary>
        /// Teacher schedule keyed by the teacher code string, returned in the same HorarioAula
        /// shape as getHorarioxAula.
        /// </summary>
        public IEnumerable<HorarioAula> getHorarioxDocente(string codigo)
        {
            return Con.EjecutarSP<HorarioAula>("[Academico].[paList_HorarioxDocenteIntegral]", codigo);
        }

        public IEnumerable<HorarioAula> getHorarioxNivelPrograma(string nivel, string carrera, string sede)
        {
            return Con.EjecutarSP<HorarioAula>("[Academico].[paList_HorarioxNivePrograma]", nivel, carrera, sede);
        }

        /// <summary>
        /// Sends six filters in this order, and the rows map to ComboBoxAsignatura.
        /// </summary>
        public IEnumerable<ComboBoxAsignatura> listarAsignaturas(string carrera, string especialidad, string nivel, string plan, string modalidad, string sede)
        {
            return Con.EjecutarSP<ComboBoxAsignatura>("[Academico].[paCon_ListarCursosPorCicloIntegral]", carrera, especialidad, nivel, plan, modalidad, sede);
        }
        
        /// <summary>
        /// Sends no filters, and the rows map to generic ComboBox options.
        /// </summary>
        public IEnumerable<ComboBox> getSecciones()
        {
            return Con.EjecutarSP<ComboBox>("[Academico].[paCon_seccionesIntegral]");
        }

        public IEnumerable<ComboBox> getPlanes(string carrera, string especialidad)
        {
            return Con.EjecutarSP<ComboBox>("[Academico].[paCon_ListarPlanEstudiosPorCarreraIntegral]", carrera, especialidad);
        }

        public IEnumerable<ComboBox> getLocal(string sede, string facultad)
        {
            return Con.EjecutarSP<ComboBox>("General.paList_LocalesIntegral", sede, facultad);
        }

        /// <summary>
        /// Takes the same sede and facultad as getLocal, plus the chosen local.
        /// </summary>
        public IEnumerable<ComboBox> getAula(string sede, string facultad, string local)
        {
            return Con.EjecutarSP<ComboBox>("General.paList_AulaIntegral", sede, facultad, local);
        }

        /// <summary>
        /// The 17 names pair by position with the 17 values, starting with mode = INSERTAR. For
        /// example, Sec_saltem takes a.seccion, c_car_codigo takes a.programa and modulo takes the
        /// literal 1. A new field needs a name and a value added at the same position.
        /// </summary>
        public IEnumerable<ResponseHorario> insertSalon(RequestHorario a)
        {
            string[] modo = { "mode", "Sec_saltem", "c_fac_codigo", "c_car_codigo", "c_esp_codigo", "mac_id", "sed_id", "nivel", "local", "aula", "responsable", "modulo", "planEstudio", "ciclo", "aula_id", "periodo", "anio"};
            return Con.EjecutarCP<ResponseHorario>("[Academico].[CRU_SalonesTem_Integral]", modo, "INSERTAR", a.seccion, a.facultad, a.programa, a.especialidad, a.modalidad, a.sede, a.nivel, a.local, a.aula, a.responsable, "1", a.plan, "", a.aulaId, a.periodo,a.anio);
        }

        /// <summary>
        /// Returns the header of one salon by its code, in the same CabeceraSalon shape as
        /// getSalones.
        /// </summary>
        public IEnumerable<CabeceraSalon> getDatosSalon(int codigo)
        {
            return Con.EjecutarSP<CabeceraSalon>("General.paList_DatosSalonIntegral", codigo);
        }

        /// <summary>
        /// Projection counts for one subject. getProyeccionNivel below drops asiId and queries by
        /// level.
        /// </summary>
        public IEnumerable<Proyeccion> getProyeccion(string asiId, string sedId, string macId, string carId, string pesId, string nivel, string anio, string periodo)
        {
            return Con.EjecutarSP<Proyeccion>("General.paCon_ObtenerProyeccionIntegral", asiId, sedId, macId, carId, pesId, nivel, anio, periodo);
        }

        public IEnumerable<Proyeccion> getProyeccionNivel(string sedId, string macId, string carId, string pesId, string nivel, string anio, string periodo)
        {
            return Con.EjecutarSP<Proyeccion>("General.paCon_ObtenerProyeccionNivel", sedId, macId, carId, pesId, nivel, anio, periodo);
        }
        
        /// <summary>
        /// Pairs 16 names with 16 values. cursal is not sent here; only putAsignaturaHorario sends
        /// it, as cod_cursal.
        /// </summary>
        public IEnumerable<RequestAsignaturaHorario> insertarAsignaturaHorario(RequestAsignaturaHorario a)
        {
            string[] modo = { "mode", "cod_saltem", "cod_cur", "cant_matri", "hora_ini", "hora_fin", "cod_dia", "horas_acad", "color", "obs", "per_id", "modalidad", "user_reg", "modHoras", "auto", "visible"};
        return Con.EjecutarCP<RequestAsignaturaHorario>("[Academico].[CRU_Cursal_Integral]", modo, "INSERTAR", a.codSaltem, a.codAsignatura, a.capacidad, a.horaIni, a.horaFin, a.codDia, a.horasAcademicas, a.color, a.observacion, a.perId, a.modalidad, a.userReg, a.modHoras, a.auto, a.visible);
        }

        /// <summary>
        /// Uses EjecutarDAPPER rather than EjecutarSP and sends four filters in this order.
        /// </summary>
        public IEnumerable<CargaLectiva> MostrarCargaDapper(string sede, string modalidad, string facultad, string carrera)
        {
            return Con.EjecutarDAPPER<CargaLectiva>("[Academico].[GenerarCargaLecticaPrimigenia]", sede, modalidad, facultad, carrera);
        }

        /// <summary>
        /// Same mapping, but with a leading modo value, sent to the _opciones procedure.
        /// </summary>
        public IEnumerable<CargaLectiva> MostrarCargaDapperDetalle(string modo, string sede, string modalidad, string facultad, string carrera)
        {
            return Con.EjecutarDAPPER<CargaLectiva>("[Academico].[GenerarCargaLecticaPrimigenia_opciones]", modo, sede, modalidad, facultad, carrera);
        }
        
        /// <summary>
        /// Uses the same procedure as the slot insert and update, with mode ELIMINAR, and
        /// identifies the slot by both salon code and cod_cursal.
        /// </summary>
        public IEnumerable<dynamic> deleteHorario(int saltem, int codCursal)
        {
            string[] modo = { "mode", "cod_saltem", "cod_cursal" };
            return Con.EjecutarCP<dynamic>("[Academico].[CRU_Cursal_Integral]", modo, "ELIMINAR", saltem, codCursal);
        }

        /// <summary>
        /// Works like insertarAsignaturaHorario, but with mode ACTUALIZAR and cod_cursal second,
        /// taken from a.cursal. A default-constructed request therefore sends 0. The typed rows
        /// come back as IEnumerable&lt;dynamic&gt; through interface covariance.
        /// </summary>
        public IEnumerable<dynamic> putAsignaturaHorario(RequestAsignaturaHorario a)
        {
            string[] modo = { "mode", "cod_cursal", "cod_saltem", "cod_cur", "cant_matri", "hora_ini", "hora_fin", "cod_dia", "horas_acad", "color", "obs", "per_id", "modalidad", "user_reg", "modHoras", "auto", "visible" };
            return Con.EjecutarCP<RequestAsignaturaHorario>("[Academico].[CRU_Cursal_Integral]", modo, "ACTUALIZAR", a.cursal, a.codSaltem, a.codAsignatura, a.capacidad, a.horaIni, a.horaFin, a.codDia, a.horasAcademicas, a.color, a.observacion, a.perId, a.modalidad, a.userReg, a.modHoras, a.auto, a.visible);
        }

        /// <summary>
        /// Removes a salon through the same procedure as insertSalon, with mode ELIMINAR and only
        /// the salon code.
        /// </summary>
        public IEnumerable<dynamic> deleteSalon(int saltem)
        {
            string[] modo = { "mode", "cod_saltem" };
            return Con.EjecutarCP<dynamic>("[Academico].[CRU_SalonesTem_Integral]", modo, "ELIMINAR", saltem);
        }

        public IEnumerable<ProyeccionResponse> getProyeccionRes(string sede, string modalidad, string programa, string plan, string nivel, string anio, string periodo)
        {
            return Con.EjecutarSP<ProyeccionResponse>("general.listar_proyecionPeriodo", sede, modalidad, programa, plan, nivel, anio, periodo);
        }

        /// <summary>
        /// Here ciclo is the third value, coming before sede and modalidad.
        /// </summary>
        public IEnumerable<ElectivoResponse> getElectivos(string carrera, string especialidad, string ciclo, string sede, string modalidad, string plan)
        {
            return Con.EjecutarSP<ElectivoResponse>("[Academico].[paCon_ListarCursosPorCiclo_ElectivosIntegral]", carrera, especialidad, ciclo, sede, modalidad, plan );
        }
        
        public IEnumerable<ComboBox> getCiclosElectivos(string carrera, string especialidad, string plan)
        {
            return Con.EjecutarSP<ComboBox>("[Academico].[paCon_ListarCiclosAsigElectivosIntegral]", carrera, especialidad, plan);
        }

        /// <summary>
        /// Packs the whole request into one XML string, so a single procedure call receives every
        /// listed elective. Each value passes through SecurityElement.Escape, so a carrera of
        /// a&amp;b is written as a&amp;amp;b and cannot break the markup.
        /// </summary>
        public IEnumerable<dynamic> postElectivos(ElectivoRequest a) {
            string xmlAsignaturas = $"<Datos><General>" + 
                                        $"<carr>{SecurityElement.Escape(a.carrera)}</carr>" + 
                                        $"<esp>{SecurityElement.Escape(a.especialidad)}</esp>" + 
                                        $"<ciclo>{SecurityElement.Escape(a.ciclo)}</ciclo>" + 
                                        $"<sede>{SecurityElement.Escape(a.sede)}</sede>" + 
                                        $"<moda>{SecurityElement.Escape(a.modalidad)}</moda>" + 
                                        $"<planEst>{SecurityElement.Escape(a.planEst)}</planEst>" +
                                        $"<usu>{SecurityElement.Escape(a.usuario)}</usu>" + 
                                    $"</General>";
            // Adds one Asign element per code, in order. An empty array yields only the General
            // block, and a null array makes foreach throw NullReferenceException. For electivos
            // {A1, B2} the tail is
            // <Asign><codigo>A1</codigo></Asign><Asign><codigo>B2</codigo></Asign></Datos>.
            foreach (string asi in a.electivos)
            {
                xmlAsignaturas += "<Asign><codigo>"+SecurityElement.Escape(asi)+"</codigo></Asign>";
            }
            xmlAsignaturas += "</Datos>";
            return Con.EjecutarSP<dynamic>("[Academico].[paIns_ActivarElectivosIntegral]", xmlAsignaturas);
        }

        /// <summary>
        /// Sends seven filters in this order, and the rows map to the code, name and phone of each
        /// enrolled student.
        /// </summary>
        public IEnumerable<EstudianteMatriculados> ListaMatriculados(string carrera, string nivel, string seccion, string plan,string asignatura, string sede, string modalidad)
        {
            return Con.EjecutarSP<EstudianteMatriculados>("Academico.ListarEstudianteMatriculaxAsignatura", carrera, nivel, seccion, plan, asignatura, sede, modalidad);
        }
        
        public IEnumerable<Hatary> ListarAsistencia()
        {
            return Con.EjecutarSP<Hatary>("[Hatary].[pa_AsistenciaParticipante]");
        }
    }
}
