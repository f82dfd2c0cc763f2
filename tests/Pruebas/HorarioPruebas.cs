/*
 * Exercises the Horario, Hatary and Docente endpoints with a token client against the data the web
 * fixture provides. Read routes are checked by searching their raw JSON text. The write tests
 * chain their calls: a section is created, a course is scheduled in it, moved and removed,
 * elective choices are replaced, and a teacher is registered and then looked up.
 */
using System.Net.Http.Json;
using Xunit;
using static Pruebas.ProgramaWeb;

namespace Pruebas
{
    [Collection("web")]
    public class HorarioPruebas
    {
        private readonly HttpClient cliente;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own token client from
        /// the shared fixture.
        /// </summary>
        public HorarioPruebas(ProgramaWeb programa) => cliente = programa.ClienteConToken();

        /// <summary>
        /// Each row pairs a route with a fragment of its serialized JSON. The match is on raw text,
        /// so property names, their order, their casing and values such as null must stay exactly
        /// as written.
        /// </summary>
        [Theory]
        [InlineData("Horario/getSalones/FAC01/CAR01/ESP01/SED01/MOD01/1/2026/1", "\"descSeccion\":\"Seccion A\"")]
        [InlineData("Horario/getHorarioxSeccion/1", "\"ocupado\":2,\"docente\":\"Maria Quispe Rojas\"")]
        [InlineData("Horario/getHorarioxAula/101", "\"car_Carrera\":\"Ingenieria de Sistemas\"")]
        [InlineData("Horario/getHorarioxDocente/87654321", "\"asignatura\":\"Programacion I\"")]
        [InlineData("Horario/getHorarioProgramaNivel/1/CAR01/SED01", "\"hora_ini\":\"08:00\"")]
        [InlineData("Horario/getAsignatura/CAR01/ESP01/1/PLAN2020/MOD01/SED01", "{\"id\":\"ASI02\",\"detalle\":\"Matematica Basica\",\"horas\":4}")]
        [InlineData("Horario/getSecciones", "{\"id\":\"B\",\"detalle\":\"Seccion B\"}")]
        [InlineData("Horario/getPlanes/CAR01/ESP01", "{\"id\":\"PLAN2020\",\"detalle\":\"Plan 2020\"}")]
        [InlineData("Horario/getLocal/SED01/FAC01", "{\"id\":\"LOC01\",\"detalle\":\"Campus Central\"}")]
        [InlineData("Horario/getAula/SED01/FAC01/LOC01", "{\"id\":\"102\",\"detalle\":\"Laboratorio 102\"}")]
        [InlineData("Horario/getDatosSalon/1", "\"aulaId\":101,\"aforo\":40")]
        [InlineData("Horario/getProyeccion/ASI01/SED01/MOD01/CAR01/PLAN2020/1/2026/1", "[{\"cantidad\":60,\"registrados\":40,\"sobrante\":20}]")]
        [InlineData("Horario/getProyeccionNivel/SED01/MOD01/CAR01/PLAN2020/1/2026/1", "[{\"cantidad\":105,\"registrados\":40,\"sobrante\":65}]")]
        [InlineData("Horario/getProyeccionRes/SED01/MOD01/CAR01/PLAN2020/1/2026/1", "\"asiId\":\"ASI02\",\"asignatura\":\"Matematica Basica\",\"cantidad\":45")]
        [InlineData("Horario/getCiclosElectivos/CAR01/ESP01/PLAN2020", "[{\"id\":\"5\",\"detalle\":\"Ciclo 5\"}]")]
        [InlineData("Horario/listarMatriculados/CAR01/1/A/PLAN2020/ASI01/SED01/MOD01", "{\"codigo\":\"11111111\",\"nombre\":\"Torres Diaz, Luis\",\"celular\":\"987654321\"}")]
        [InlineData("Horario/buscarPeriodoActivo", "[{\"resultado\":\"2026-1\"}]")]
        [InlineData("Horario/CargaLectiva/SED01/MOD01/FAC01/CAR01", "\"seccion\":\"A\",\"asignatura\":\"Programacion I\",\"docente\":\"Maria Quispe Rojas\",\"horas\":2")]
        [InlineData("Horario/CargaLectivaDetalle/DOCENTE/SED01/MOD01/FAC01/CAR01", "\"asignatura\":null,\"docente\":\"Maria Quispe Rojas\",\"horas\":2")]
        [InlineData("Horario/listarAsistencia", "\"pers_Nombre\":\"Ana Flores Vega\"")]
        [InlineData("Hatary/listarAsistencia", "\"Pers_Dni\":\"11111111\",\"Pers_Nombre\":\"Luis Torres Diaz\"")]
        public async Task Consultas_DevuelvenLasFilasDeLaBase(string ruta, string esperado)
        {
            // In the projection rows, "sobrante" is "cantidad" minus "registrados": 60 - 40 = 20
            // for one subject and 105 - 40 = 65 for the whole level. The Hatary row expects
            // PascalCase names such as "Pers_Dni", unlike the camelCase names of the Horario
            // routes.
            var respuesta = await cliente.GetAsync("/" + ruta);
            Assert.Contains(esperado, await respuesta.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task Seccion_SeCreaSeProgramaSeCambiaYSeElimina()
        {
            var salon = Json(await cliente.PostAsJsonAsync("/Horario/postHorario", new
            {
                facultad = "FAC01", sede = "SED01", modalidad = "MOD01", programa = "CAR01", nivel = "3", local = "LOC01", aula = "Laboratorio 102",
                responsable = "12345678", plan = "PLAN2020", seccion = "B", especialidad = "ESP01", aulaId = 102, periodo = "1", anio = "2026"
            }));
            // The new section's key is read from "cod_saltem" in the first row of "result" and
            // reused in every later route.
            int codigo = salon.GetProperty("result")[0].GetProperty("cod_saltem").GetInt32();
            Assert.Contains("\"seccion\":\"B\"", await cliente.GetStringAsync($"/Horario/getDatosSalon/{codigo}"));

            var curso = new { cursal = 0, codSaltem = codigo, codAsignatura = "ASI03", capacidad = 25, horaIni = "10:00", horaFin = "12:00", codDia = 2,
                horasAcademicas = 2, color = "#00FF00", observacion = "Lab", perId = "87654321", modalidad = "MOD01", userReg = "12345678", modHoras = "P", auto = 0, visible = 1 };
            // postAsignaturaHorario answers an array whose first element carries the new "cursal"
            // key that the update and the delete need.
            int cursal = Json(await cliente.PostAsJsonAsync("/Horario/postAsignaturaHorario", curso))[0].GetProperty("cursal").GetInt32();
            // The with expression copies the anonymous course and changes only cursal, horaIni and
            // codDia. The PUT therefore sends the same data with the new key, start time and day,
            // which the schedule then shows as "hora_ini" and "dia".
            await cliente.PutAsJsonAsync("/Horario/putAsignaturaHorario", curso with { cursal = cursal, horaIni = "14:00", codDia = 4 });
            var horario = Json(await cliente.GetAsync($"/Horario/getHorarioxSeccion/{codigo}"))[0];
            Assert.Equal("14:00", horario.GetProperty("hora_ini").GetString());
            Assert.Equal(4, horario.GetProperty("dia").GetInt32());

            await cliente.DeleteAsync($"/Horario/deleteHorario/{codigo}/{cursal}");
            // The course is deleted before the section itself, and each deletion is confirmed by
            // an empty array.
            Assert.Equal("[]", await cliente.GetStringAsync($"/Horario/getHorarioxSeccion/{codigo}"));
            await cliente.DeleteAsync($"/Horario/deleteSeccion/{codigo}");
            Assert.Equal("[]", await cliente.GetStringAsync($"/Horario/getDatosSalon/{codigo}"));
        }

        [Fact]
        public async Task Electivos_LosGuardadosQuedanSeleccionados()
        {
            // Seleccion joins each elective as id=seleccionado, where seleccionado is read as the
            // string "0" or "1".
            string Seleccion() => string.Join(",", Json(cliente.GetAsync("/Horario/getElectivos/CAR01/ESP01/5/SED01/MOD01/PLAN2020").Result)
                .GetProperty("result").EnumerateArray().Select(e => e.GetProperty("id").GetString() + "=" + e.GetProperty("seleccionado").GetString()));
            object Pedido(params string[] electivos) => new { carrera = "CAR01", ciclo = "5", electivos, especialidad = "ESP01", sede = "SED01", modalidad = "MOD01", planEst = "PLAN2020", usuario = "12345678" };

            await cliente.PostAsJsonAsync("/Horario/postElectivos", Pedido("ELE02"));
            Assert.Equal("ELE01=0,ELE02=1", Seleccion());
            // Posting an empty list clears ELE02 as well, so each post replaces the saved
            // selection instead of adding to it.
            await cliente.PostAsJsonAsync("/Horario/postElectivos", Pedido());
            Assert.Equal("ELE01=0,ELE02=0", Seleccion());
        }

        [Fact]
        public async Task Docente_SeRegistraYApareceEnLaListaDelResponsable()
        {
            // Random.Next excludes its upper bound, so the DNI is an eight-digit number from
            // 40000000 to 49999998, a new one on most runs.
            string dni = Random.Shared.Next(40000000, 49999999).ToString();
            var registro = await cliente.PostAsJsonAsync("/Docente/postDocente", new
            {
                dni, nombres = "Pedro", paterno = "Ramos", materno = "Soto", correo = "p@calrevel.example", genero = "M",
                celular = "955000111", direccion = "Calle 1", tiempo = "TP", cargo = "Docente", responsable = "12345678"
            });
            Assert.Equal("Docente se registro con exito", Json(registro).GetProperty("message").GetString());
            // The responsible person's list shows the teacher under "perId" with the name written
            // as "paterno materno, nombres".
            Assert.Contains($"{{\"perId\":\"{dni}\",\"nombre\":\"Ramos Soto, Pedro\"}}", await cliente.GetStringAsync("/Docente/getDocente/12345678"));
            // verificarExistencia reports status 200 in its body for the DNI just registered.
            Assert.Equal(200, Json(await cliente.GetAsync($"/Docente/verificarExistencia/{dni}")).GetProperty("status").GetInt32());
        }
    }
}
