-- Reemplazo en PostgreSQL de los esquemas Academico, General (locales y aulas), Proyeccion, Hatary y dbo:
-- secciones (salones), horarios, docentes, electivos, matriculas, proyecciones y asistencia.
CREATE SCHEMA academico;
CREATE SCHEMA proyeccion;
CREATE SCHEMA hatary;
CREATE SCHEMA dbo;

CREATE TABLE academico.periodo (anio text, periodo text, activo boolean NOT NULL DEFAULT false, PRIMARY KEY (anio, periodo));
CREATE TABLE academico.plan_estudio (pes_id text PRIMARY KEY, car_id text REFERENCES general.carrera, esp_id text REFERENCES general.especialidad, nombre text NOT NULL);
CREATE TABLE academico.asignatura (
    asi_id text PRIMARY KEY, pes_id text NOT NULL REFERENCES academico.plan_estudio, nivel text NOT NULL,
    nombre text NOT NULL, horas int NOT NULL DEFAULT 0, electivo boolean NOT NULL DEFAULT false
);
CREATE TABLE academico.seccion (sec_id text PRIMARY KEY, nombre text NOT NULL);
CREATE TABLE general.local (loc_id text PRIMARY KEY, sed_id text REFERENCES general.sede, fac_id text REFERENCES general.facultad, nombre text NOT NULL);
CREATE TABLE general.aula (
    aula_id int PRIMARY KEY, loc_id text NOT NULL REFERENCES general.local, nombre text NOT NULL,
    pabellon text, aforo int NOT NULL DEFAULT 0, especial boolean NOT NULL DEFAULT false
);
CREATE TABLE academico.docente (
    per_id text PRIMARY KEY REFERENCES general.persona, correo text, genero text, celular text, direccion text,
    tiempo text, cargo text, responsable text
);
-- seccion programada de un periodo (salon temporal)
CREATE TABLE academico.salon_tem (
    cod_saltem serial PRIMARY KEY, sec_saltem text REFERENCES academico.seccion, fac_id text, car_id text, esp_id text,
    mac_id text, sed_id text, nivel text, local text, aula text, responsable text, modulo text, pes_id text, ciclo text,
    aula_id int REFERENCES general.aula, periodo text, anio text
);
-- asignatura programada en una seccion (curso del salon)
CREATE TABLE academico.cursal (
    cod_cursal serial PRIMARY KEY, cod_saltem int NOT NULL REFERENCES academico.salon_tem ON DELETE CASCADE,
    cod_cur text NOT NULL REFERENCES academico.asignatura, cant_matri int, hora_ini text, hora_fin text, cod_dia int,
    horas_acad int, color text, obs text, per_id text, modalidad text, user_reg text, modhoras text, auto int, visible int
);
CREATE TABLE academico.electivo_activo (
    car_id text, esp_id text, ciclo text, sed_id text, mac_id text, pes_id text, asi_id text REFERENCES academico.asignatura, usuario text,
    PRIMARY KEY (car_id, esp_id, ciclo, sed_id, mac_id, pes_id, asi_id)
);
CREATE TABLE academico.estudiante (per_id text PRIMARY KEY REFERENCES general.persona, celular text);
CREATE TABLE academico.matricula (
    per_id text REFERENCES academico.estudiante, car_id text, nivel text, sec_id text, pes_id text, asi_id text, sed_id text, mac_id text,
    PRIMARY KEY (per_id, asi_id, pes_id)
);
CREATE TABLE proyeccion.proyeccion (
    asi_id text, sed_id text, mac_id text, car_id text, pes_id text, nivel text, anio text, periodo text, cantidad int NOT NULL,
    PRIMARY KEY (asi_id, sed_id, mac_id, car_id, pes_id, anio, periodo)
);
CREATE TABLE hatary.asistencia (
    asi_id serial PRIMARY KEY, pers_dni text REFERENCES general.persona, fecha date NOT NULL, asistencia text, aporte text,
    asi_observacion text, fe_registro timestamp NOT NULL DEFAULT now(), fe_modificacion timestamp
);

CREATE VIEW academico.v_salon AS
SELECT s.cod_saltem AS codigo, s.sec_saltem AS seccion, s.fac_id AS facid, f.nombre AS facultad, s.car_id AS carid, c.nombre AS carrera,
       s.esp_id AS espid, e.nombre AS especialidad, s.sed_id AS sedid, se.nombre AS sede, s.mac_id AS macid, m.nombre AS modalidad,
       s.nivel, s.local, s.aula, a.pabellon, s.pes_id AS planestudio, sc.nombre AS descseccion, s.aula_id AS aulaid, a.aforo, a.especial,
       s.anio, s.periodo
FROM academico.salon_tem s
LEFT JOIN general.facultad f ON f.fac_id = s.fac_id LEFT JOIN general.carrera c ON c.car_id = s.car_id
LEFT JOIN general.especialidad e ON e.esp_id = s.esp_id LEFT JOIN general.sede se ON se.sed_id = s.sed_id
LEFT JOIN general.modalidad m ON m.mac_id = s.mac_id LEFT JOIN general.aula a ON a.aula_id = s.aula_id
LEFT JOIN academico.seccion sc ON sc.sec_id = s.sec_saltem;

CREATE VIEW academico.v_horario AS
SELECT cu.cod_cur AS asignaturaid, cu.cod_cursal AS codcursal, cu.hora_ini, cu.hora_fin, cu.cod_dia AS dia, asg.nombre AS asignatura,
       s.aula, s.sec_saltem AS seccion, cu.obs AS observacion, cu.per_id AS perid, cu.cant_matri AS capacidad, ocu.ocupado,
       trim(p.persnombre || ' ' || p.perspaterno || ' ' || p.persmaterno) AS docente, cu.color, cu.modhoras AS modhora, cu.modalidad,
       (cu.cant_matri - ocu.ocupado)::text AS disponible, cu.visible, c.nombre AS car_carrera, s.nivel,
       s.cod_saltem, s.aula_id, s.car_id, s.sed_id
FROM academico.cursal cu
JOIN academico.salon_tem s ON s.cod_saltem = cu.cod_saltem
JOIN academico.asignatura asg ON asg.asi_id = cu.cod_cur
LEFT JOIN general.persona p ON p.docnumid = cu.per_id
LEFT JOIN general.carrera c ON c.car_id = s.car_id
CROSS JOIN LATERAL (SELECT count(*)::int AS ocupado FROM academico.matricula mt
                    WHERE mt.asi_id = cu.cod_cur AND mt.sec_id = s.sec_saltem AND mt.car_id = s.car_id AND mt.sed_id = s.sed_id) ocu;

CREATE FUNCTION proyeccion.ConsultarPeriodoActivo() RETURNS TABLE (Resultado text) LANGUAGE sql AS $$
    SELECT anio || '-' || periodo FROM academico.periodo WHERE activo
$$;

CREATE FUNCTION academico.paLis_SalonesIntegralPeriodo(p_facultad text, p_carrera text, p_especialidad text, p_sede text, p_modalidad text, p_nivel text, p_anio text, p_periodo text)
RETURNS SETOF academico.v_salon LANGUAGE sql AS $$
    SELECT * FROM academico.v_salon v
    WHERE v.facid = p_facultad AND v.carid = p_carrera AND v.espid = p_especialidad AND v.sedid = p_sede AND v.macid = p_modalidad
      AND v.nivel = p_nivel AND v.anio = p_anio AND v.periodo = p_periodo ORDER BY v.seccion
$$;

CREATE FUNCTION general.paList_DatosSalonIntegral(p_codigo int) RETURNS SETOF academico.v_salon LANGUAGE sql AS $$
    SELECT * FROM academico.v_salon v WHERE v.codigo = p_codigo
$$;

CREATE FUNCTION academico.paList_HorarioSalonIntegral(p_codigo int) RETURNS SETOF academico.v_horario LANGUAGE sql AS $$
    SELECT * FROM academico.v_horario h WHERE h.cod_saltem = p_codigo ORDER BY h.dia, h.hora_ini
$$;

CREATE FUNCTION academico.paList_HorarioxSalonIntegral(p_aula int) RETURNS SETOF academico.v_horario LANGUAGE sql AS $$
    SELECT * FROM academico.v_horario h WHERE h.aula_id = p_aula ORDER BY h.dia, h.hora_ini
$$;

CREATE FUNCTION academico.paList_HorarioxDocenteIntegral(p_docente text) RETURNS SETOF academico.v_horario LANGUAGE sql AS $$
    SELECT * FROM academico.v_horario h WHERE h.perid = p_docente ORDER BY h.dia, h.hora_ini
$$;

CREATE FUNCTION academico.paList_HorarioxNivePrograma(p_nivel text, p_carrera text, p_sede text) RETURNS SETOF academico.v_horario LANGUAGE sql AS $$
    SELECT * FROM academico.v_horario h WHERE h.nivel = p_nivel AND h.car_id = p_carrera AND h.sed_id = p_sede ORDER BY h.seccion, h.dia, h.hora_ini
$$;

CREATE FUNCTION academico.paCon_ListarCursosPorCicloIntegral(p_carrera text, p_especialidad text, p_nivel text, p_plan text, p_modalidad text, p_sede text)
RETURNS TABLE (id text, detalle text, horas int) LANGUAGE sql AS $$
    SELECT a.asi_id, a.nombre, a.horas FROM academico.asignatura a JOIN academico.plan_estudio pe ON pe.pes_id = a.pes_id
    WHERE pe.car_id = p_carrera AND pe.esp_id = p_especialidad AND a.nivel = p_nivel AND a.pes_id = p_plan
      AND (NOT a.electivo OR EXISTS (SELECT 1 FROM academico.electivo_activo ea WHERE ea.asi_id = a.asi_id AND ea.pes_id = p_plan
                                     AND ea.sed_id = p_sede AND ea.mac_id = p_modalidad))
    ORDER BY a.asi_id
$$;

CREATE FUNCTION academico.paCon_seccionesIntegral() RETURNS TABLE (id text, detalle text) LANGUAGE sql AS $$
    SELECT s.sec_id, s.nombre FROM academico.seccion s ORDER BY 1
$$;

CREATE FUNCTION academico.paCon_ListarPlanEstudiosPorCarreraIntegral(p_carrera text, p_especialidad text) RETURNS TABLE (id text, detalle text) LANGUAGE sql AS $$
    SELECT pe.pes_id, pe.nombre FROM academico.plan_estudio pe WHERE pe.car_id = p_carrera AND pe.esp_id = p_especialidad ORDER BY 1
$$;

CREATE FUNCTION general.paList_LocalesIntegral(p_sede text, p_facultad text) RETURNS TABLE (id text, detalle text) LANGUAGE sql AS $$
    SELECT l.loc_id, l.nombre FROM general.local l WHERE l.sed_id = p_sede AND l.fac_id = p_facultad ORDER BY 1
$$;

CREATE FUNCTION general.paList_AulaIntegral(p_sede text, p_facultad text, p_local text) RETURNS TABLE (id text, detalle text) LANGUAGE sql AS $$
    SELECT a.aula_id::text, a.nombre FROM general.aula a JOIN general.local l ON l.loc_id = a.loc_id
    WHERE l.sed_id = p_sede AND l.fac_id = p_facultad AND a.loc_id = p_local ORDER BY a.aula_id
$$;

CREATE FUNCTION academico.CRU_SalonesTem_Integral(
    mode text, Sec_saltem text DEFAULT NULL, c_fac_codigo text DEFAULT NULL, c_car_codigo text DEFAULT NULL, c_esp_codigo text DEFAULT NULL,
    mac_id text DEFAULT NULL, sed_id text DEFAULT NULL, nivel text DEFAULT NULL, local text DEFAULT NULL, aula text DEFAULT NULL,
    responsable text DEFAULT NULL, modulo text DEFAULT NULL, planEstudio text DEFAULT NULL, ciclo text DEFAULT NULL, aula_id int DEFAULT NULL,
    periodo text DEFAULT NULL, anio text DEFAULT NULL, cod_saltem int DEFAULT NULL)
RETURNS TABLE (cod_saltem int) LANGUAGE sql AS $$
    WITH nuevo AS (
        INSERT INTO academico.salon_tem (sec_saltem, fac_id, car_id, esp_id, mac_id, sed_id, nivel, local, aula, responsable, modulo, pes_id, ciclo, aula_id, periodo, anio)
        SELECT $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17 WHERE upper($1) = 'INSERTAR' RETURNING cod_saltem),
    borrado AS (DELETE FROM academico.salon_tem s WHERE upper($1) = 'ELIMINAR' AND s.cod_saltem = $18 RETURNING s.cod_saltem)
    SELECT cod_saltem FROM nuevo UNION ALL SELECT cod_saltem FROM borrado
$$;

CREATE FUNCTION academico.CRU_Cursal_Integral(
    mode text, cod_cursal int DEFAULT NULL, cod_saltem int DEFAULT NULL, cod_cur text DEFAULT NULL, cant_matri int DEFAULT NULL,
    hora_ini text DEFAULT NULL, hora_fin text DEFAULT NULL, cod_dia int DEFAULT NULL, horas_acad int DEFAULT NULL, color text DEFAULT NULL,
    obs text DEFAULT NULL, per_id text DEFAULT NULL, modalidad text DEFAULT NULL, user_reg text DEFAULT NULL, modHoras text DEFAULT NULL,
    auto int DEFAULT NULL, visible int DEFAULT NULL)
RETURNS TABLE (cursal int, codSaltem int, codAsignatura text, capacidad int, horaIni text, horaFin text, codDia int, horasAcademicas int,
               color text, observacion text, perId text, modalidad text, userReg text, modHoras text, auto int, visible int)
LANGUAGE sql AS $$
    WITH nuevo AS (
        INSERT INTO academico.cursal (cod_saltem, cod_cur, cant_matri, hora_ini, hora_fin, cod_dia, horas_acad, color, obs, per_id, modalidad, user_reg, modhoras, auto, visible)
        SELECT $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17 WHERE upper($1) = 'INSERTAR' RETURNING *),
    cambiado AS (
        UPDATE academico.cursal c SET cod_cur = $4, cant_matri = $5, hora_ini = $6, hora_fin = $7, cod_dia = $8, horas_acad = $9, color = $10,
               obs = $11, per_id = $12, modalidad = $13, user_reg = $14, modhoras = $15, auto = $16, visible = $17
        WHERE upper($1) = 'ACTUALIZAR' AND c.cod_cursal = $2 AND c.cod_saltem = $3 RETURNING c.*),
    borrado AS (DELETE FROM academico.cursal c WHERE upper($1) = 'ELIMINAR' AND c.cod_cursal = $2 AND c.cod_saltem = $3 RETURNING c.*)
    SELECT r.cod_cursal, r.cod_saltem, r.cod_cur, r.cant_matri, r.hora_ini, r.hora_fin, r.cod_dia, r.horas_acad, r.color, r.obs,
           r.per_id, r.modalidad, r.user_reg, r.modhoras, r.auto, r.visible
    FROM (SELECT * FROM nuevo UNION ALL SELECT * FROM cambiado) r
$$;

CREATE FUNCTION academico.GenerarCargaLecticaPrimigenia(p_sede text, p_modalidad text, p_facultad text, p_carrera text)
RETURNS TABLE (sede text, modalidad text, facultad text, carrera text, nivel text, seccion text, asignatura text, docente text, horas int) LANGUAGE sql AS $$
    SELECT v.sede, v.modalidad, v.facultad, v.carrera, v.nivel, v.seccion, h.asignatura, h.docente, cu.horas_acad
    FROM academico.v_horario h JOIN academico.v_salon v ON v.codigo = h.cod_saltem JOIN academico.cursal cu ON cu.cod_cursal = h.codcursal
    WHERE v.sedid = p_sede AND v.macid = p_modalidad AND v.facid = p_facultad AND v.carid = p_carrera
    ORDER BY v.nivel, v.seccion, h.asignatura
$$;

-- modo 'DOCENTE': horas totales de cada docente; otro modo: el detalle por asignatura programada
CREATE FUNCTION academico.GenerarCargaLecticaPrimigenia_opciones(p_modo text, p_sede text, p_modalidad text, p_facultad text, p_carrera text)
RETURNS TABLE (sede text, modalidad text, facultad text, carrera text, nivel text, seccion text, asignatura text, docente text, horas int) LANGUAGE sql AS $$
    SELECT c.sede, c.modalidad, c.facultad, c.carrera, NULL, NULL, NULL, c.docente, sum(c.horas)::int
    FROM academico.GenerarCargaLecticaPrimigenia(p_sede, p_modalidad, p_facultad, p_carrera) c
    WHERE upper(p_modo) = 'DOCENTE' GROUP BY c.sede, c.modalidad, c.facultad, c.carrera, c.docente
    UNION ALL
    SELECT * FROM academico.GenerarCargaLecticaPrimigenia(p_sede, p_modalidad, p_facultad, p_carrera) WHERE upper(p_modo) <> 'DOCENTE'
$$;

CREATE FUNCTION general.paCon_ObtenerProyeccionNivel(p_sede text, p_modalidad text, p_carrera text, p_plan text, p_nivel text, p_anio text, p_periodo text, p_asignatura text DEFAULT NULL)
RETURNS TABLE (Cantidad int, Registrados int, Sobrante int) LANGUAGE sql AS $$
    WITH py AS (SELECT coalesce(sum(cantidad), 0)::int AS cantidad FROM proyeccion.proyeccion p
                WHERE p.sed_id = p_sede AND p.mac_id = p_modalidad AND p.car_id = p_carrera AND p.pes_id = p_plan AND p.nivel = p_nivel
                  AND p.anio = p_anio AND p.periodo = p_periodo AND (p_asignatura IS NULL OR p.asi_id = p_asignatura)),
         rg AS (SELECT coalesce(sum(cu.cant_matri), 0)::int AS registrados FROM academico.cursal cu JOIN academico.salon_tem s ON s.cod_saltem = cu.cod_saltem
                WHERE s.sed_id = p_sede AND s.mac_id = p_modalidad AND s.car_id = p_carrera AND s.pes_id = p_plan AND s.nivel = p_nivel
                  AND s.anio = p_anio AND s.periodo = p_periodo AND (p_asignatura IS NULL OR cu.cod_cur = p_asignatura))
    SELECT py.cantidad, rg.registrados, py.cantidad - rg.registrados FROM py, rg
$$;

CREATE FUNCTION general.paCon_ObtenerProyeccionIntegral(p_asignatura text, p_sede text, p_modalidad text, p_carrera text, p_plan text, p_nivel text, p_anio text, p_periodo text)
RETURNS TABLE (Cantidad int, Registrados int, Sobrante int) LANGUAGE sql AS $$
    SELECT * FROM general.paCon_ObtenerProyeccionNivel(p_sede, p_modalidad, p_carrera, p_plan, p_nivel, p_anio, p_periodo, p_asignatura)
$$;

CREATE FUNCTION general.listar_proyecionPeriodo(p_sede text, p_modalidad text, p_programa text, p_plan text, p_nivel text, p_anio text, p_periodo text)
RETURNS TABLE (Plan text, AsiId text, Asignatura text, Cantidad int, nivel text) LANGUAGE sql AS $$
    SELECT p.pes_id, p.asi_id, a.nombre, p.cantidad, p.nivel FROM proyeccion.proyeccion p JOIN academico.asignatura a ON a.asi_id = p.asi_id
    WHERE p.sed_id = p_sede AND p.mac_id = p_modalidad AND p.car_id = p_programa AND p.pes_id = p_plan AND p.nivel = p_nivel
      AND p.anio = p_anio AND p.periodo = p_periodo ORDER BY p.asi_id
$$;

CREATE FUNCTION academico.paCon_ListarCursosPorCiclo_ElectivosIntegral(p_carrera text, p_especialidad text, p_ciclo text, p_sede text, p_modalidad text, p_plan text)
RETURNS TABLE (id text, detalle text, seleccionado text) LANGUAGE sql AS $$
    SELECT a.asi_id, a.nombre,
           CASE WHEN EXISTS (SELECT 1 FROM academico.electivo_activo ea WHERE ea.asi_id = a.asi_id AND ea.car_id = p_carrera AND ea.esp_id = p_especialidad
                             AND ea.ciclo = p_ciclo AND ea.sed_id = p_sede AND ea.mac_id = p_modalidad AND ea.pes_id = p_plan) THEN '1' ELSE '0' END
    FROM academico.asignatura a JOIN academico.plan_estudio pe ON pe.pes_id = a.pes_id
    WHERE a.electivo AND pe.car_id = p_carrera AND pe.esp_id = p_especialidad AND a.nivel = p_ciclo AND a.pes_id = p_plan ORDER BY a.asi_id
$$;

CREATE FUNCTION academico.paCon_ListarCiclosAsigElectivosIntegral(p_carrera text, p_especialidad text, p_plan text) RETURNS TABLE (id text, detalle text) LANGUAGE sql AS $$
    SELECT DISTINCT a.nivel, 'Ciclo ' || a.nivel FROM academico.asignatura a JOIN academico.plan_estudio pe ON pe.pes_id = a.pes_id
    WHERE a.electivo AND pe.car_id = p_carrera AND pe.esp_id = p_especialidad AND a.pes_id = p_plan ORDER BY 1
$$;

-- Activa los electivos del ciclo: reemplaza la seleccion anterior por las asignaturas del XML
CREATE FUNCTION academico.paIns_ActivarElectivosIntegral(p_xml text) RETURNS TABLE (activados int) LANGUAGE plpgsql AS $$
DECLARE
    d xml := p_xml::xml;
    g text[] := ARRAY(SELECT (xpath('/Datos/General/' || campo || '/text()', d))[1]::text
                      FROM unnest(ARRAY['carr', 'esp', 'ciclo', 'sede', 'moda', 'planEst', 'usu']) WITH ORDINALITY AS t(campo, n) ORDER BY n);
BEGIN
    DELETE FROM academico.electivo_activo ea
    WHERE ea.car_id = g[1] AND ea.esp_id = g[2] AND ea.ciclo = g[3] AND ea.sed_id = g[4] AND ea.mac_id = g[5] AND ea.pes_id = g[6];
    INSERT INTO academico.electivo_activo (car_id, esp_id, ciclo, sed_id, mac_id, pes_id, asi_id, usuario)
    SELECT DISTINCT g[1], g[2], g[3], g[4], g[5], g[6], x::text, g[7] FROM unnest(xpath('/Datos/Asign/codigo/text()', d)) AS x;
    RETURN QUERY SELECT count(*)::int FROM academico.electivo_activo ea
                 WHERE ea.car_id = g[1] AND ea.esp_id = g[2] AND ea.ciclo = g[3] AND ea.sed_id = g[4] AND ea.mac_id = g[5] AND ea.pes_id = g[6];
END $$;

CREATE FUNCTION academico.ListarEstudianteMatriculaxAsignatura(p_carrera text, p_nivel text, p_seccion text, p_plan text, p_asignatura text, p_sede text, p_modalidad text)
RETURNS TABLE (Codigo text, Nombre text, Celular text) LANGUAGE sql AS $$
    SELECT m.per_id, p.perspaterno || ' ' || p.persmaterno || ', ' || p.persnombre, e.celular
    FROM academico.matricula m JOIN academico.estudiante e ON e.per_id = m.per_id JOIN general.persona p ON p.docnumid = m.per_id
    WHERE m.car_id = p_carrera AND m.nivel = p_nivel AND m.sec_id = p_seccion AND m.pes_id = p_plan AND m.asi_id = p_asignatura
      AND m.sed_id = p_sede AND m.mac_id = p_modalidad ORDER BY 2
$$;

-- @Opcion 'L': lista la asistencia de los participantes
CREATE FUNCTION hatary.pa_AsistenciaParticipante(Opcion text DEFAULT 'L')
RETURNS TABLE ("Asi_Id" int, "Pers_Dni" text, "Pers_Nombre" text, "Fecha" date, "Asistencia" text, "Aporte" text, "Asi_Observacion" text,
               "Fe_Registro" timestamp, "Fe_Modificacion" timestamp) LANGUAGE sql AS $$
    SELECT a.asi_id, a.pers_dni, trim(p.persnombre || ' ' || p.perspaterno || ' ' || p.persmaterno), a.fecha, a.asistencia, a.aporte,
           a.asi_observacion, a.fe_registro, a.fe_modificacion
    FROM hatary.asistencia a JOIN general.persona p ON p.docnumid = a.pers_dni
    WHERE upper(Opcion) = 'L' ORDER BY a.fecha, a.asi_id
$$;

-- docentes a cargo del responsable indicado
CREATE FUNCTION academico.ListarDocenteHorarioIntegral(p_responsable text) RETURNS TABLE (PerId text, Nombre text) LANGUAGE sql AS $$
    SELECT d.per_id, p.perspaterno || ' ' || p.persmaterno || ', ' || p.persnombre
    FROM academico.docente d JOIN general.persona p ON p.docnumid = d.per_id WHERE d.responsable = p_responsable ORDER BY 2
$$;

CREATE FUNCTION dbo.pa_consultarExistenciaDocenteIntegral(p_dni text) RETURNS TABLE (existe int) LANGUAGE sql AS $$
    SELECT count(*)::int FROM academico.docente d WHERE d.per_id = p_dni
$$;

CREATE FUNCTION dbo.pa_RegistrarDocenteIntegral(p_dni text, p_nombres text, p_paterno text, p_materno text, p_correo text, p_genero text,
    p_celular text, p_direccion text, p_tiempo text, p_cargo text, p_responsable text)
RETURNS TABLE (per_id text) LANGUAGE sql AS $$
    INSERT INTO general.persona (docnumid, persnombre, perspaterno, persmaterno) VALUES (p_dni, p_nombres, p_paterno, p_materno)
    ON CONFLICT (docnumid) DO UPDATE SET persnombre = EXCLUDED.persnombre, perspaterno = EXCLUDED.perspaterno, persmaterno = EXCLUDED.persmaterno;
    INSERT INTO academico.docente VALUES (p_dni, p_correo, p_genero, p_celular, p_direccion, p_tiempo, p_cargo, p_responsable)
    ON CONFLICT (per_id) DO UPDATE SET correo = EXCLUDED.correo, genero = EXCLUDED.genero, celular = EXCLUDED.celular, direccion = EXCLUDED.direccion,
        tiempo = EXCLUDED.tiempo, cargo = EXCLUDED.cargo, responsable = EXCLUDED.responsable
    RETURNING per_id;
$$;

-- Datos de ejemplo
INSERT INTO academico.periodo VALUES ('2025', '2', false), ('2026', '1', true);
INSERT INTO academico.plan_estudio VALUES ('PLAN2020', 'CAR01', 'ESP01', 'Plan 2020');
INSERT INTO academico.asignatura VALUES
    ('ASI01', 'PLAN2020', '1', 'Programacion I', 4, false), ('ASI02', 'PLAN2020', '1', 'Matematica Basica', 4, false),
    ('ASI03', 'PLAN2020', '3', 'Base de Datos', 4, false),
    ('ELE01', 'PLAN2020', '5', 'Inteligencia Artificial', 3, true), ('ELE02', 'PLAN2020', '5', 'Computacion en la Nube', 3, true);
INSERT INTO academico.seccion VALUES ('A', 'Seccion A'), ('B', 'Seccion B');
INSERT INTO general.local VALUES ('LOC01', 'SED01', 'FAC01', 'Campus Central');
INSERT INTO general.aula VALUES (101, 'LOC01', 'Aula 101', 'A', 40, false), (102, 'LOC01', 'Laboratorio 102', 'B', 25, true);
INSERT INTO academico.docente VALUES ('87654321', 'mquispe@calrevel.example', 'F', '999111222', 'Av. Central 123', 'TC', 'Docente', '12345678');
INSERT INTO academico.salon_tem (sec_saltem, fac_id, car_id, esp_id, mac_id, sed_id, nivel, local, aula, responsable, modulo, pes_id, ciclo, aula_id, periodo, anio)
VALUES ('A', 'FAC01', 'CAR01', 'ESP01', 'MOD01', 'SED01', '1', 'LOC01', 'Aula 101', '12345678', '1', 'PLAN2020', '', 101, '1', '2026');
INSERT INTO academico.cursal (cod_saltem, cod_cur, cant_matri, hora_ini, hora_fin, cod_dia, horas_acad, color, obs, per_id, modalidad, user_reg, modhoras, auto, visible)
VALUES (1, 'ASI01', 40, '08:00', '10:00', 1, 2, '#FF0000', 'Teoria', '87654321', 'MOD01', '12345678', 'T', 0, 1);
INSERT INTO general.persona VALUES ('11111111', 'Luis', 'Torres', 'Diaz'), ('22222222', 'Ana', 'Flores', 'Vega');
INSERT INTO academico.estudiante VALUES ('11111111', '987654321'), ('22222222', '912345678');
INSERT INTO academico.matricula VALUES
    ('11111111', 'CAR01', '1', 'A', 'PLAN2020', 'ASI01', 'SED01', 'MOD01'), ('22222222', 'CAR01', '1', 'A', 'PLAN2020', 'ASI01', 'SED01', 'MOD01');
INSERT INTO proyeccion.proyeccion VALUES
    ('ASI01', 'SED01', 'MOD01', 'CAR01', 'PLAN2020', '1', '2026', '1', 60), ('ASI02', 'SED01', 'MOD01', 'CAR01', 'PLAN2020', '1', '2026', '1', 45);
INSERT INTO hatary.asistencia (pers_dni, fecha, asistencia, aporte, asi_observacion, fe_registro) VALUES
    ('11111111', '2026-03-02', 'P', '10', null, '2026-03-02 09:00'), ('22222222', '2026-03-02', 'F', '0', 'Sin justificar', '2026-03-02 09:00');
