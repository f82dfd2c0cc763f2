-- Reemplazo en PostgreSQL del esquema General (SQL Server en produccion): usuarios, menu y listas generales.
CREATE SCHEMA general;

CREATE TABLE general.persona (
    docnumid    text PRIMARY KEY,
    persnombre  text NOT NULL,
    perspaterno text NOT NULL,
    persmaterno text NOT NULL
);
CREATE TABLE general.usuario (
    docnumid text PRIMARY KEY REFERENCES general.persona,
    clave    text NOT NULL,      -- md5 de la contrasena
    activo   boolean NOT NULL DEFAULT true
);
CREATE TABLE general.aplicacion (id int PRIMARY KEY, nombre text NOT NULL, ruta text);
CREATE TABLE general.usuario_aplicacion (
    docnumid   text REFERENCES general.usuario,
    aplicacion int REFERENCES general.aplicacion,
    PRIMARY KEY (docnumid, aplicacion)
);
CREATE TABLE general.menu (
    id int PRIMARY KEY, aplicacion int NOT NULL REFERENCES general.aplicacion,
    padre int NOT NULL DEFAULT 0, nombre text NOT NULL, ruta text, icono text, orden int NOT NULL DEFAULT 0
);
CREATE TABLE general.facultad (fac_id text PRIMARY KEY, nombre text NOT NULL);
CREATE TABLE general.sede (sed_id text PRIMARY KEY, nombre text NOT NULL);
CREATE TABLE general.modalidad (mac_id text PRIMARY KEY, nombre text NOT NULL);
CREATE TABLE general.carrera (car_id text PRIMARY KEY, fac_id text NOT NULL REFERENCES general.facultad, nombre text NOT NULL);
CREATE TABLE general.especialidad (esp_id text PRIMARY KEY, car_id text NOT NULL REFERENCES general.carrera, nombre text NOT NULL);
-- facultad, sede y modalidad en las que trabaja cada persona
CREATE TABLE general.persona_acceso (
    docnumid text REFERENCES general.persona,
    fac_id text REFERENCES general.facultad,
    sed_id text REFERENCES general.sede,
    mac_id text REFERENCES general.modalidad,
    PRIMARY KEY (docnumid, fac_id, sed_id, mac_id)
);

CREATE FUNCTION general.paCon_LoginUsuario(p_usuario text, p_clave text)
RETURNS TABLE (docNumId text, persNombre text, persPaterno text, persMaterno text) LANGUAGE sql AS $$
    SELECT p.docnumid, p.persnombre, p.perspaterno, p.persmaterno
    FROM general.usuario u JOIN general.persona p ON p.docnumid = u.docnumid
    WHERE u.docnumid = p_usuario AND u.clave = md5(p_clave) AND u.activo
$$;

CREATE FUNCTION general.paList_MenuUsuario(p_sistema text, p_docnumid text, p_aplicacion int)
RETURNS TABLE (id int, padre int, nombre text, ruta text, icono text, orden int) LANGUAGE sql AS $$
    SELECT m.id, m.padre, m.nombre, m.ruta, m.icono, m.orden
    FROM general.menu m JOIN general.usuario_aplicacion ua ON ua.aplicacion = m.aplicacion
    WHERE ua.docnumid = p_docnumid AND m.aplicacion = p_aplicacion
$$;

CREATE FUNCTION general.paList_AplicacionesUsuario(p_docnumid text)
RETURNS TABLE (id int, nombre text, ruta text) LANGUAGE sql AS $$
    SELECT a.id, a.nombre, a.ruta
    FROM general.aplicacion a JOIN general.usuario_aplicacion ua ON ua.aplicacion = a.id
    WHERE ua.docnumid = p_docnumid ORDER BY a.id
$$;

CREATE FUNCTION general.paList_FacultadPersona(p_perid text)
RETURNS TABLE (id text, detalle text) LANGUAGE sql AS $$
    SELECT DISTINCT f.fac_id, f.nombre FROM general.persona_acceso pa JOIN general.facultad f USING (fac_id)
    WHERE pa.docnumid = p_perid ORDER BY 1
$$;

CREATE FUNCTION general.paList_SedePersona(p_perid text)
RETURNS TABLE (id text, detalle text) LANGUAGE sql AS $$
    SELECT DISTINCT s.sed_id, s.nombre FROM general.persona_acceso pa JOIN general.sede s USING (sed_id)
    WHERE pa.docnumid = p_perid ORDER BY 1
$$;

CREATE FUNCTION general.paList_ModalidadPersona(p_perid text, p_sede text)
RETURNS TABLE (id text, detalle text) LANGUAGE sql AS $$
    SELECT DISTINCT m.mac_id, m.nombre FROM general.persona_acceso pa JOIN general.modalidad m USING (mac_id)
    WHERE pa.docnumid = p_perid AND pa.sed_id = p_sede ORDER BY 1
$$;

CREATE FUNCTION general.paList_CarreraFacultad(p_facid text)
RETURNS TABLE (id text, detalle text) LANGUAGE sql AS $$
    SELECT c.car_id, c.nombre FROM general.carrera c WHERE c.fac_id = p_facid ORDER BY 1
$$;

CREATE FUNCTION general.paList_EspecialidadCarrera(p_carrera text)
RETURNS TABLE (id text, detalle text) LANGUAGE sql AS $$
    SELECT e.esp_id, e.nombre FROM general.especialidad e WHERE e.car_id = p_carrera ORDER BY 1
$$;

-- Datos de ejemplo (contrasena del usuario 12345678: clave123)
INSERT INTO general.persona VALUES ('12345678', 'Juan', 'Perez', 'Lopez'), ('87654321', 'Maria', 'Quispe', 'Rojas');
INSERT INTO general.usuario VALUES ('12345678', md5('clave123'), true);
INSERT INTO general.aplicacion VALUES (1, 'Gestion Docente', '/docente'), (2, 'Grados', '/grados');
INSERT INTO general.usuario_aplicacion VALUES ('12345678', 1);
INSERT INTO general.menu VALUES
    (1, 1, 0, 'Horarios', '/horarios', 'calendar', 1),
    (2, 1, 1, 'Por seccion', '/horarios/seccion', null, 1),
    (3, 1, 1, 'Por aula', '/horarios/aula', null, 2),
    (4, 1, 0, 'Docentes', '/docentes', 'person', 2),
    (5, 2, 0, 'Diplomas', '/diplomas', 'school', 1);
INSERT INTO general.facultad VALUES ('FAC01', 'Ingenieria'), ('FAC02', 'Ciencias');
INSERT INTO general.sede VALUES ('SED01', 'Lima'), ('SED02', 'Arequipa');
INSERT INTO general.modalidad VALUES ('MOD01', 'Presencial'), ('MOD02', 'Virtual');
INSERT INTO general.carrera VALUES ('CAR01', 'FAC01', 'Ingenieria de Sistemas'), ('CAR02', 'FAC01', 'Ingenieria Civil'), ('CAR03', 'FAC02', 'Matematica');
INSERT INTO general.especialidad VALUES ('ESP01', 'CAR01', 'Software'), ('ESP02', 'CAR01', 'Redes');
INSERT INTO general.persona_acceso VALUES
    ('12345678', 'FAC01', 'SED01', 'MOD01'), ('12345678', 'FAC01', 'SED01', 'MOD02'), ('12345678', 'FAC02', 'SED02', 'MOD01');
