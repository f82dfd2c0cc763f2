-- Reemplazo en PostgreSQL de las tablas y vistas de ValdeRelDBContext (inventario, sucursales, comprobantes y cobranza).
-- Los nombres van entre comillas: EF (Npgsql) los usa tal como estan en el modelo.
-- Las vistas V_* son tablas simples con datos de ejemplo (la fuente real de la vista no se conoce).
CREATE EXTENSION IF NOT EXISTS pgcrypto;

CREATE TABLE "USUARIO" ("CODUSUARIO" numeric PRIMARY KEY, "DESUSUARIO" text NOT NULL, "PASSUSUARIO" text NOT NULL, "PRONET" numeric NOT NULL DEFAULT 0);
CREATE TABLE "CONTROLADOR" ("CODCONTROLADOR" numeric PRIMARY KEY, "DESCONTROLADOR" text NOT NULL, "USUARIO" numeric REFERENCES "USUARIO");
CREATE TABLE "SUCURSAL" ("codsucursal" numeric PRIMARY KEY, "numsucursal" text NOT NULL, "dessucursal" text);
CREATE TABLE "TIPOCOMPROBANTE" (
    "codcomprobante" numeric PRIMARY KEY, "descomprobante" text, "compras" int NOT NULL DEFAULT 0, "ventas" int NOT NULL DEFAULT 0,
    "cobros" int NOT NULL DEFAULT 0, "pagos" int NOT NULL DEFAULT 0, "inventario" int NOT NULL DEFAULT 0, "conventas" int NOT NULL DEFAULT 0,
    "concompras" int NOT NULL DEFAULT 0, "ncredito" int NOT NULL DEFAULT 0, "ndebito" int NOT NULL DEFAULT 0
);
CREATE TABLE "DETPC" ("codempresa" numeric, "codsucursal" numeric, "codcomprobante" numeric, "ip" text, "ultimo" numeric NOT NULL DEFAULT 0,
    PRIMARY KEY ("codempresa", "codsucursal", "codcomprobante", "ip"));

-- Serial de los equipos, con la clave cifrada; LoginUsuario la lee con su consulta T-SQL, que corre sin cambios
-- gracias a dbo.fnLeeClave y a las funciones varbinary y convert de abajo
CREATE TABLE v_serial (numserial text, serial bytea, estado text);
CREATE FUNCTION varbinary(integer) RETURNS integer LANGUAGE sql AS 'SELECT $1';
CREATE FUNCTION convert(integer, bytea) RETURNS bytea LANGUAGE sql AS 'SELECT $2';
CREATE FUNCTION dbo.fnLeeClave(p_clave bytea) RETURNS text LANGUAGE sql AS $$ SELECT pgp_sym_decrypt(p_clave, 'ValdeRel') $$;

CREATE TABLE "V_LISTAINVENTARIOPORCONTROLADOR" ("NUMAPERTURA" text, "CODINVENTARIOAPERTURA" numeric, "CODUSUARIO" numeric, "CODPRODUCTO" numeric,
    "CODIGOBARRA" text, "DESPRODUCTO" text, "CANTIDAD" numeric);
CREATE TABLE "V_PRODUCTOSINVENTARIADOS" ("NUMAPERTURA" text, "CODINVENTARIO" numeric, "NUMINVENTARIO" text, "CODPRODUCTO" numeric, "DESPRODUCTO" text, "CANTIDAD" numeric);
CREATE TABLE "V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA" ("NUMAPERTURA" text, "CODPRODUCTO" numeric, "CODIGOBARRA" text, "DESPRODUCTO" text, "EXISTENCIA" numeric);
CREATE TABLE "V_LISTAINVENTARIO_APERTURA" ("NUMAPERTURA" text, "CODINVENTARIO" numeric, "NUMINVENTARIO" text, "CODUSUARIO" numeric, "CODPRODUCTO" numeric,
    "DESPRODUCTO" text, "CANTIDAD" numeric);
CREATE TABLE "V_CONSULTALISTAINVENTARIO" ("NUMAPERTURA" text, "CODINVENTARIOAPERTURA" numeric, "CODSUCURSAL" numeric, "DESSUCURSAL" text,
    "FECHAAPERTURA" timestamp, "ESTADO" text);
CREATE TABLE "V_PRODUCTO_INVENTARIO_APERTURA" ("numapertura" text, "codigobarra" text, "codproducto" numeric, "desproducto" text, "existencia" numeric);

-- Cobranza: clientes y sus cuotas; CABECERA cuenta las cuotas pendientes de cada cliente
CREATE TABLE "CLIENTE" ("nroDocumento" text PRIMARY KEY, "nombreApellido" text NOT NULL);
CREATE TABLE "DETALLE" ("nroDocumento" text REFERENCES "CLIENTE", "nroFactura" text, "moneda" text, "importe" numeric, "fcVto" timestamp);
CREATE VIEW "CABECERA" AS
    SELECT c."nroDocumento", c."nombreApellido", (SELECT count(*)::int FROM "DETALLE" d WHERE d."nroDocumento" = c."nroDocumento") AS "cantFilas",
           NULL::text AS "codRetorno", NULL::text AS "desRetorno"
    FROM "CLIENTE" c;
CREATE TABLE "TRANSACCIONBANCARD" ("ID" serial PRIMARY KEY, "descripcion" text, "DesRetorno" text, "FECGRA" timestamp NOT NULL DEFAULT now());

-- Datos de ejemplo: usuario 5 (controlador 3, clave inv123) y usuario 7 sin controlador (clave abc);
-- usuario 9 de cobranza (PRONET = 1, clave pronet)
INSERT INTO "USUARIO" VALUES (5, 'jgomez', 'inv123', 0), (7, 'lruiz', 'abc', 0), (9, 'pronet', 'pronet', 1);
INSERT INTO "CONTROLADOR" VALUES (3, 'Controlador Deposito Central  ', 5);
INSERT INTO v_serial VALUES ('0001   ', pgp_sym_encrypt('SER-001', 'ValdeRel'), 'A');
INSERT INTO "SUCURSAL" VALUES (1, '01', 'Casa Central'), (2, '02', 'Sucursal Norte');
INSERT INTO "TIPOCOMPROBANTE" ("codcomprobante", "descomprobante", "ventas", "cobros", "inventario", "conventas", "ncredito", "ndebito") VALUES
    (1, 'Factura contado', 1, 0, 0, 1, 0, 0), (2, 'Recibo', 0, 1, 0, 0, 0, 0), (3, 'Inventario', 0, 0, 1, 0, 0, 0),
    (4, 'Nota de credito', 0, 0, 0, 0, 1, 0), (5, 'Nota de debito', 0, 0, 0, 0, 0, 1);
INSERT INTO "DETPC" VALUES (1, 1, 3, '192.0.2.10', 120);
INSERT INTO "V_CONSULTALISTAINVENTARIO" VALUES ('AP-0001 ', 10, 1, 'Casa Central', '2026-11-30 08:00', 'ABIERTA');
INSERT INTO "V_LISTAINVENTARIOPORCONTROLADOR" VALUES
    ('AP-0001', 10, 5, 1001, '7790001000011', 'Arroz 1kg', 0), ('AP-0001', 10, 5, 1002, '7790001000028', 'Azucar 1kg', 0),
    ('AP-0001', 10, 7, 1003, '7790001000035', 'Yerba 500g', 0);
INSERT INTO "V_PRODUCTOSINVENTARIADOS" VALUES ('AP-0001', 50, '121', 1002, 'Azucar 1kg', 12);
INSERT INTO "V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA" VALUES
    ('AP-0001', 1001, '7790001000011', 'Arroz 1kg', 40), ('AP-0001', 1002, '7790001000028', 'Azucar 1kg', 15), ('AP-0001', 1003, '7790001000035', 'Yerba 500g', 22);
INSERT INTO "V_LISTAINVENTARIO_APERTURA" VALUES ('AP-0001', 50, '121', 5, 1002, 'Azucar 1kg', 12);
INSERT INTO "V_PRODUCTO_INVENTARIO_APERTURA" VALUES
    ('AP-0001', '7790001000011', 1001, 'Arroz 1kg', 40), ('AP-0001', '7790001000028', 1002, 'Azucar 1kg', 15), ('AP-0001', '7790001000035', 1003, 'Yerba 500g', 22);
INSERT INTO "CLIENTE" VALUES ('4567890', 'Carlos Benitez'), ('1234567', 'Rosa Acosta');
INSERT INTO "DETALLE"
SELECT '4567890', 'F-' || lpad(n::text, 4, '0'), 'PYG', 150000 + n, timestamp '2026-01-10' + (n || ' month')::interval FROM generate_series(1, 12) n;
INSERT INTO "DETALLE" VALUES ('4567890', 'F-0100', 'USD', 250.50, '2026-02-15');
