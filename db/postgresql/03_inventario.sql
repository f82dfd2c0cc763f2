-- Reemplazo en PostgreSQL de las tablas y vistas de ValdeRelDBContext (inventario, sucursales, comprobantes y cobranza).
-- Los nombres van entre comillas: EF (Npgsql) los usa tal como estan en el modelo.
-- Las vistas V_* son tablas simples con datos de ejemplo (la fuente real de la vista no se conoce), salvo
-- V_PRODUCTOSINVENTARIADOS y V_LISTAINVENTARIO_APERTURA: vistas sobre las tablas de inventario que escribe ZendaTra.Inventario.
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
CREATE TABLE "V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA" ("NUMAPERTURA" text, "CODPRODUCTO" numeric, "CODIGOBARRA" text, "DESPRODUCTO" text, "EXISTENCIA" numeric);

-- Tablas de ZendaTra.Inventario (sus consultas no usan comillas: nombres en minusculas) y las funciones de T-SQL que usa
CREATE FUNCTION isnull(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql AS 'SELECT coalesce($1, $2)';
CREATE FUNCTION getdate() RETURNS timestamp LANGUAGE sql AS 'SELECT localtimestamp';
CREATE TABLE aperturacierreinventariocab (codinventarioapertura numeric PRIMARY KEY, numapertura text NOT NULL, codsucursal numeric);
CREATE TABLE productos (codproducto numeric PRIMARY KEY, desproducto text, codmoneda numeric, costopp numeric, ultimocosto numeric);
CREATE TABLE inventario (codinventario numeric PRIMARY KEY, codmoneda numeric, codusuario numeric, codempresa numeric, codsucursal numeric,
    codcomprobante numeric, numinventario text, fechainventario date, tipoinventario int, estado int, cotizacion1 numeric, cotizacion2 numeric,
    fecgra timestamp, codinventarioapertura numeric REFERENCES aperturacierreinventariocab);
CREATE TABLE inventariodetalle (lineanumero int, codproducto numeric REFERENCES productos, codinventario numeric REFERENCES inventario,
    cantidad numeric(18, 2), costopp numeric, fecgra timestamp, costoultimo numeric, PRIMARY KEY (codinventario, lineanumero));
CREATE TABLE configuracion (codempresa numeric PRIMARY KEY, moneda1 numeric, moneda2 numeric);
CREATE TABLE moneda (codmoneda numeric PRIMARY KEY, desmoneda text, nummoneda text, simbolo text);
CREATE TABLE cotizacion (codempresa numeric, codmoneda numeric, fechamovimiento date, factorventa numeric, factorcobro numeric);
CREATE VIEW "V_LISTAINVENTARIO_APERTURA" AS
    SELECT a.numapertura AS "NUMAPERTURA", i.codinventario AS "CODINVENTARIO", i.numinventario AS "NUMINVENTARIO", i.codusuario AS "CODUSUARIO",
           d.codproducto AS "CODPRODUCTO", p.desproducto AS "DESPRODUCTO", d.cantidad AS "CANTIDAD"
    FROM inventario i JOIN aperturacierreinventariocab a USING (codinventarioapertura) JOIN inventariodetalle d USING (codinventario)
    JOIN productos p USING (codproducto);
CREATE VIEW "V_PRODUCTOSINVENTARIADOS" AS
    SELECT "NUMAPERTURA", "CODINVENTARIO", "NUMINVENTARIO", "CODPRODUCTO", "DESPRODUCTO", "CANTIDAD" FROM "V_LISTAINVENTARIO_APERTURA";
CREATE TABLE "V_CONSULTALISTAINVENTARIO" ("NUMAPERTURA" text, "CODINVENTARIOAPERTURA" numeric, "CODSUCURSAL" numeric, "DESSUCURSAL" text,
    "FECHAAPERTURA" timestamp, "ESTADO" text);
CREATE TABLE "V_PRODUCTO_INVENTARIO_APERTURA" ("numapertura" text, "codigobarra" text, "codproducto" numeric, "desproducto" text, "existencia" numeric);

-- Cobranza: clientes, sus cuotas y los cobros; DETALLE son las cuotas sin cobro vigente y CABECERA las cuenta por cliente
CREATE TABLE "CLIENTE" ("nroDocumento" text PRIMARY KEY, "nombreApellido" text NOT NULL);
CREATE TABLE "CUOTA" ("nroDocumento" text REFERENCES "CLIENTE", "nroFactura" text, "moneda" text, "importe" numeric, "fcVto" timestamp,
    PRIMARY KEY ("nroFactura", "fcVto"));
CREATE TABLE "COBRO" ("ID" serial PRIMARY KEY, "nroFactura" text, "fcVto" timestamp, "codUsuario" numeric, "importe" numeric, "moneda" text,
    "medioPago" text, "codTransaccion" text, "FECGRA" timestamp NOT NULL DEFAULT now(), "codTransaccionAnulacion" text);
CREATE VIEW "DETALLE" AS
    SELECT c.* FROM "CUOTA" c WHERE NOT EXISTS (SELECT 1 FROM "COBRO" p
        WHERE p."nroFactura" = c."nroFactura" AND p."fcVto" = c."fcVto" AND p."codTransaccionAnulacion" IS NULL);
CREATE VIEW "CABECERA" AS
    SELECT c."nroDocumento", c."nombreApellido", (SELECT count(*)::int FROM "DETALLE" d WHERE d."nroDocumento" = c."nroDocumento") AS "cantFilas",
           NULL::text AS "codRetorno", NULL::text AS "desRetorno"
    FROM "CLIENTE" c;
CREATE TABLE "TRANSACCIONBANCARD" ("ID" serial PRIMARY KEY, "descripcion" text, "DesRetorno" text, "FECGRA" timestamp NOT NULL DEFAULT now());

-- Cobro de una cuota pendiente (por factura y vencimiento) y su anulacion; responden como ConsultaCabecera: "000" aprobado, otro codigo si no
CREATE FUNCTION SP_INSERTAR_COBRANZA_PRONET(p_nroFactura text, p_codUsuario numeric, p_importe text, p_moneda text, p_medioPago text,
    p_fechaVencimiento text, p_codTransaccion text)
RETURNS TABLE ("codServicio" text, "tipoTrx" text, "codRetorno" text, "desRetorno" text) LANGUAGE plpgsql AS $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM "CUOTA" WHERE "nroFactura" = p_nroFactura AND "fcVto"::date = p_fechaVencimiento::date) THEN
        RETURN QUERY SELECT NULL::text, NULL::text, '002'::text, 'Cuota no existe'::text;
        RETURN;
    END IF;
    INSERT INTO "COBRO" ("nroFactura", "fcVto", "codUsuario", "importe", "moneda", "medioPago", "codTransaccion")
    SELECT d."nroFactura", d."fcVto", p_codUsuario, p_importe::numeric, p_moneda, p_medioPago, p_codTransaccion
    FROM "DETALLE" d WHERE d."nroFactura" = p_nroFactura AND d."fcVto"::date = p_fechaVencimiento::date;
    IF FOUND THEN
        RETURN QUERY SELECT NULL::text, NULL::text, '000'::text, 'Aprobado'::text;
    ELSE
        RETURN QUERY SELECT NULL::text, NULL::text, '001'::text, 'Cuota ya cobrada'::text;
    END IF;
END $$;

CREATE FUNCTION SP_ANULAR_COBRANZA_PRONET(p_nroFactura text, p_codUsuario numeric, p_codTransaccion text, p_codTransaccionAnular text, p_tipoTrx text)
RETURNS TABLE ("codServicio" text, "tipoTrx" text, "codRetorno" text, "desRetorno" text) LANGUAGE plpgsql AS $$
BEGIN
    UPDATE "COBRO" SET "codTransaccionAnulacion" = p_codTransaccion
    WHERE "nroFactura" = p_nroFactura AND "codTransaccion" = p_codTransaccionAnular AND "codTransaccionAnulacion" IS NULL;
    IF FOUND THEN
        RETURN QUERY SELECT NULL::text, p_tipoTrx, '000'::text, 'Aprobado'::text;
    ELSE
        RETURN QUERY SELECT NULL::text, p_tipoTrx, '002'::text, 'Transaccion no existe'::text;
    END IF;
END $$;

-- Datos de ejemplo: usuario 5 (controlador 3, clave inv123) y usuario 7 sin controlador (clave abc);
-- usuario 9 de cobranza (PRONET = 1, clave pronet)
INSERT INTO "USUARIO" VALUES (5, 'jgomez', 'inv123', 0), (7, 'lruiz', 'abc', 0), (9, 'pronet', 'pronet', 1);
INSERT INTO "CONTROLADOR" VALUES (3, 'Controlador Deposito Central  ', 5);
INSERT INTO v_serial VALUES ('0001   ', pgp_sym_encrypt('SER-001', 'ValdeRel'), 'A');
INSERT INTO "SUCURSAL" VALUES (1, '01', 'Casa Central'), (2, '02', 'Sucursal Norte');
INSERT INTO "TIPOCOMPROBANTE" ("codcomprobante", "descomprobante", "ventas", "cobros", "inventario", "conventas", "ncredito", "ndebito") VALUES
    (1, 'Factura contado', 1, 0, 0, 1, 0, 0), (2, 'Recibo', 0, 1, 0, 0, 0, 0), (3, 'Inventario', 0, 0, 1, 0, 0, 0),
    (4, 'Nota de credito', 0, 0, 0, 0, 1, 0), (5, 'Nota de debito', 0, 0, 0, 0, 0, 1);
INSERT INTO "DETPC" VALUES (1, 1, 3, '192.0.2.10', 120), (1, 1, 3, '192.0.2.20', 200), (1, 1, 1, '192.0.2.10', 3000);
INSERT INTO "V_CONSULTALISTAINVENTARIO" VALUES ('AP-0001 ', 10, 1, 'Casa Central', '2026-11-30 08:00', 'ABIERTA');
INSERT INTO "V_LISTAINVENTARIOPORCONTROLADOR" VALUES
    ('AP-0001', 10, 5, 1001, '7790001000011', 'Arroz 1kg', 0), ('AP-0001', 10, 5, 1002, '7790001000028', 'Azucar 1kg', 0),
    ('AP-0001', 10, 7, 1003, '7790001000035', 'Yerba 500g', 0);
INSERT INTO "V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA" VALUES
    ('AP-0001', 1001, '7790001000011', 'Arroz 1kg', 40), ('AP-0001', 1002, '7790001000028', 'Azucar 1kg', 15), ('AP-0001', 1003, '7790001000035', 'Yerba 500g', 22);
-- Aperturas 10 y 11 de la sucursal 1; el inventario 50 (numero 121) de la apertura 10 conto 12 de 1002
INSERT INTO aperturacierreinventariocab VALUES (10, 'AP-0001', 1), (11, 'AP-0002', 1);
INSERT INTO productos VALUES (1001, 'Arroz 1kg', 1, 5200, 5300), (1002, 'Azucar 1kg', 1, 4800, 4900), (1003, 'Yerba 500g', 1, 12500, 13000);
INSERT INTO inventario VALUES (50, 1, 5, 1, 1, 3, '121', '2026-11-30', 0, 0, 1, 7300, '2026-11-30 10:00', 10);
INSERT INTO inventariodetalle VALUES (1, 1002, 50, 12, 4800, '2026-11-30 10:00', 4900);
INSERT INTO configuracion VALUES (1, 1, 2);
INSERT INTO moneda VALUES (1, 'Guarani', 'PYG', 'Gs'), (2, 'Dolar', 'USD', 'US$');
INSERT INTO cotizacion VALUES (1, 1, '2026-01-01', 1, 1), (1, 2, '2026-11-01', 7300, 7250);
INSERT INTO "V_PRODUCTO_INVENTARIO_APERTURA" VALUES
    ('AP-0001', '7790001000011', 1001, 'Arroz 1kg', 40), ('AP-0001', '7790001000028', 1002, 'Azucar 1kg', 15), ('AP-0001', '7790001000035', 1003, 'Yerba 500g', 22);
INSERT INTO "CLIENTE" VALUES ('4567890', 'Carlos Benitez'), ('1234567', 'Rosa Acosta');
INSERT INTO "CUOTA"
SELECT '4567890', 'F-' || lpad(n::text, 4, '0'), 'PYG', 150000 + n, timestamp '2026-01-10' + (n || ' month')::interval FROM generate_series(1, 12) n;
INSERT INTO "CUOTA" VALUES ('4567890', 'F-0100', 'USD', 250.50, '2026-02-15');
