/*
 * Records stock-count headers and their product lines in a relational database, reached through
 * the provider factory in Motor, which can target SQL Server or PostgreSQL. insertar reads the
 * next header key and an exchange rate from Moneda_Cotizacion. Then, inside one transaction, it
 * creates or reuses the header tied to an opening code and appends detail lines. modificar and
 * modificarInventarioNuevo rewrite the quantities of existing lines inside their own transactions.
 * Each method opens and closes its own connection, and the sql field keeps the last command text
 * so failure handlers can print it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Dominio;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

namespace ZendaTra
{
    /// <summary>
    /// Instance methods use the connection string given at construction, while
    /// modificarInventarioNuevo is static and takes its own connection string.
    /// </summary>
    public class Inventario
    {
        /// <summary>
        /// MAXIMO_DETALLE starts at 10 and is a public field, so callers may change it after
        /// construction.
        /// </summary>
        public Inventario(string ConnectionString)
        {
            MAXIMO_DETALLE = 10;
            this.ConnectionString = ConnectionString;
        }

        private string ConnectionString;
        /// <summary>
        /// Holds the last command text built by insertar, modificar or Moneda_Cotizacion; the first
        /// two reset it to empty on success and print it alongside a DbException.
        /// </summary>
        private string sql;
        public int MAXIMO_DETALLE;

        /// <summary>
        /// Returns the NUMINVENTARIO of the header that received the lines, whether it was created
        /// here or already existed; detalles must have Cantidad and CODPRODUCTO columns.
        /// </summary>
        public async Task<string> insertar(long codigo_usuario, System.Data.DataTable detalles, string codigo_ip, long codinventarioapertura, long codsucursal, long codcomprobante, CancellationToken cancellationToken)
        {
            string retorno = default;
            DbCommand cmd = Motor.Fabrica.CreateCommand();
            DbConnection oConnection = Motor.Conectar(ConnectionString);

            await oConnection.OpenAsync(cancellationToken);

            cmd.Connection = oConnection;
            // Next header key is the current maximum plus one, so an empty table yields 1; it is
            // read before the transaction begins.
            cmd.CommandText = "SELECT ISNULL(MAX(CODINVENTARIO),0) + 1 FROM INVENTARIO ";
            var inventario_actual = Convert.ToInt64(await cmd.ExecuteScalarAsync(cancellationToken));

            long CodInventario = inventario_actual;
            // The literal 1 goes into COTIZACION1, while the fetched rate Cotizacion1 goes into
            // COTIZACION2.
            string montocotizado = Convert.ToString(1);
            if (CodInventario == 0)
            {
                CodInventario = 1;
            }

            // Company 1 and currency 2 at today's date, fetched over a separate connection;
            // Rows[0] throws if CONFIGURACION has no row for company 1, and the rate is 0 when no
            // quote exists on or before that date.
            DataTable Datos2 = await Moneda_Cotizacion(1, 2, DateAndTime.Now.ToShortDateString(), cancellationToken);
            // The rate's text depends on the current culture, which is why every splice below
            // turns ',' into '.', e.g. "7300,5" becomes the SQL literal 7300.5.
            string Cotizacion1 = Datos2.Rows[0]["Cotizacion1Venta"].ToString();

            var tran = oConnection.BeginTransaction(IsolationLevel.ReadCommitted, "InsertarInventario");
            cmd.Connection = oConnection;
            cmd.Transaction = tran;
            try
            {
                // The branch code comes from the opening header and replaces the argument; with no
                // matching row ExecuteScalar returns null, which Convert.ToInt64 turns into 0.
                cmd.CommandText = "SELECT CODSUCURSAL FROM APERTURACIERREINVENTARIOCAB WHERE CODINVENTARIOAPERTURA = " + Convert.ToString(codinventarioapertura) + " ";
                var suc = await cmd.ExecuteScalarAsync(cancellationToken);
                codsucursal = Convert.ToInt64(suc);

                // Looks for a header already attached to this opening; 0 means none, and if
                // several exist the highest code is used.
                cmd.CommandText = "SELECT ISNULL(MAX(CODINVENTARIO ),0) from inventario where CODINVENTARIOAPERTURA = " + Convert.ToString(codinventarioapertura);
                var existe_inventario_resultado = await cmd.ExecuteScalarAsync(cancellationToken);
                var existe_inventario = Convert.ToInt64(existe_inventario_resultado);

                // A header is created only when the opening has none, so repeated calls for one
                // opening keep adding lines to the same header.
                if (existe_inventario == 0)
                {
                    // SQL Server batch: starts at ULTIMO+1 from the numbering row for company 1,
                    // this branch, IP and voucher type, and steps up until no INVENTARIO row
                    // carries that NUMINVENTARIO. It inserts the header with that number, type 0,
                    // state 0 and today's date, then stores the number back as ULTIMO. For
                    // example, if ULTIMO is 41 and 42 and 43 are taken, 44 is used and becomes
                    // ULTIMO. The PostgreSQL form scans ULTIMO+1 through ULTIMO+1+row count, which
                    // always contains a free number, and takes the lowest.
                    this.sql = !Motor.PostgreSQL ? "DECLARE " +
                            "@NUMERO NUMERIC(9),@EXISTE NUMERIC(18), " +
                            "@numerocomprobante1 as varchar(55), " +
                            "@condition as integer, " +
                            "@numerocomprobante as varchar(55) " +
                            "SET @NUMERO = (SELECT  " +
                            "ISNULL(D.ULTIMO+1,1) AS ULTIMO  " +
                            "FROM DETPC D WHERE D.CODEMPRESA =  1 " +
                            "AND D.CODSUCURSAL = " + Convert.ToString(codsucursal) + "  " +
                            "AND D.IP = @IP AND D.CODCOMPROBANTE = " + Convert.ToString(codcomprobante) + ") " +
                            "set @condition = 10 " +
                            "while @condition = 10 " +
                                "BEGIN " +
                                    "set @numerocomprobante1 = @numero " +
                                    "select @existe = ISNULL(MAX(codinventario),0) FROM inventario " +
                                    "where numinventario = @numerocomprobante1 " +
                                    "IF @EXISTE = 0 " +
                                        "begin " +
                                            "set @numerocomprobante = @numerocomprobante1 " +
                                            "set @condition = 20 " +
                                        "end " +
                                    "else " +
                                        "begin " +
                                            "set @NUMERO = @numero + 1 " +
                                        "end " +
                                "END " +
                            "INSERT INTO INVENTARIO" +
                            "(CODINVENTARIO, " +
                            "CODMONEDA, CODUSUARIO, " +
                            "CODEMPRESA, CODSUCURSAL,  " +
                            "CODCOMPROBANTE, NUMINVENTARIO, " +
                            "FECHAINVENTARIO, TIPOINVENTARIO, " +
                            "ESTADO,  " +
                            "COTIZACION1 , COTIZACION2, " +
                            "FECGRA, codinventarioapertura) " +
                            "VALUES " +
                            "(" + Convert.ToString(CodInventario) + ", " +
                            "1, " + Convert.ToString(codigo_usuario) + ", " +
                            "1,  " + Convert.ToString(codsucursal) + " , " +
                            " " + Convert.ToString(codcomprobante) + "  , @NUMERO, cast(getdate() as date), " +
                            " 0, 0, " +
                            " " + montocotizado.Replace(",", ".") + ", " + Cotizacion1.Replace(",", ".") + " ," +
                            "getdate(), " + Convert.ToString(codinventarioapertura) + ") " +
                            "UPDATE DETPC SET ULTIMO =  @NUMERO " +
                            "WHERE IP = @IP AND CODEMPRESA = 1 " +
                            "AND CODSUCURSAL = " + Convert.ToString(codsucursal) + " AND CODCOMPROBANTE = " + Convert.ToString(codcomprobante)
                        // PostgreSQL: el mismo numerador (ULTIMO + 1 de la PC, saltando los numeros ya usados), el INVENTARIO y el nuevo ULTIMO
                        : "WITH N AS (SELECT MIN(X) AS NUMERO FROM \"DETPC\" D, GENERATE_SERIES(COALESCE(D.ULTIMO + 1, 1), COALESCE(D.ULTIMO + 1, 1) + " +
                            "(SELECT COUNT(*) FROM INVENTARIO)) X WHERE D.CODEMPRESA = 1 AND D.CODSUCURSAL = " + Convert.ToString(codsucursal) + " " +
                            "AND D.IP = @IP AND D.CODCOMPROBANTE = " + Convert.ToString(codcomprobante) + " " +
                            "AND NOT EXISTS (SELECT 1 FROM INVENTARIO WHERE NUMINVENTARIO = X::TEXT)), " +
                            "I AS (INSERT INTO INVENTARIO (CODINVENTARIO, CODMONEDA, CODUSUARIO, CODEMPRESA, CODSUCURSAL, CODCOMPROBANTE, NUMINVENTARIO, " +
                            "FECHAINVENTARIO, TIPOINVENTARIO, ESTADO, COTIZACION1, COTIZACION2, FECGRA, CODINVENTARIOAPERTURA) " +
                            "SELECT " + Convert.ToString(CodInventario) + ", 1, " + Convert.ToString(codigo_usuario) + ", 1, " + Convert.ToString(codsucursal) + ", " +
                            Convert.ToString(codcomprobante) + ", NUMERO, CAST(GETDATE() AS DATE), 0, 0, " + montocotizado.Replace(",", ".") + ", " + Cotizacion1.Replace(",", ".") + ", " +
                            "GETDATE(), " + Convert.ToString(codinventarioapertura) + " FROM N) " +
                            "UPDATE \"DETPC\" SET ULTIMO = (SELECT NUMERO FROM N) WHERE IP = @IP AND CODEMPRESA = 1 " +
                            "AND CODSUCURSAL = " + Convert.ToString(codsucursal) + " AND CODCOMPROBANTE = " + Convert.ToString(codcomprobante);
                    // Both dialects read the IP from this parameter, and a null IP is sent as an
                    // empty string.
                    cmd.Parameters.AddWithValue("@IP", codigo_ip ?? "");
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    // Reuses the existing header and drops the key precomputed at the start.
                    CodInventario = existe_inventario;
                }

                retorno = "";

                // Reads the number back so both branches return the same thing; a missing row
                // gives null, which Convert.ToString turns into an empty string.
                cmd.CommandText = "SELECT NUMINVENTARIO FROM INVENTARIO WHERE CODINVENTARIO = " + Convert.ToString(CodInventario);
                retorno = Convert.ToString(cmd.ExecuteScalar());

                cmd.CommandText = "SELECT ISNULL(MAX(LINEANUMERO),0) FROM INVENTARIODETALLE" + (Motor.PostgreSQL ? "" : " WITH(NOLOCK)") + " WHERE CODINVENTARIO = " + Convert.ToString(CodInventario);
                int ultimo_detalle = Convert.ToInt32(await cmd.ExecuteScalarAsync(cancellationToken));
                // Last row index; an empty table gives -1, so no lines are inserted but the header
                // work is still committed.
                int contador = detalles.Rows.Count - 1;

                for (var i = 0; i <= contador; i++)
                {
                    string CANTIDAD = Convert.ToString(detalles.Rows[i]["Cantidad"]);
                    // Dots are dropped as group separators and the comma becomes the decimal
                    // point, e.g. "1.234,5" becomes "1234.5", so quantities must follow that
                    // convention.
                    CANTIDAD = CANTIDAD.Replace(".", "");
                    CANTIDAD = CANTIDAD.Replace(",", ".");
                    // Only commas are replaced in the product code, so its dots are kept, unlike
                    // the quantity.
                    string CODPRODUCTO = Convert.ToString(detalles.Rows[i]["CODPRODUCTO"]).Replace(",", ".");

                    // Both costs come from PRODUCTOS. Products whose currency is 1 keep the stored
                    // value; others are multiplied by the rate and rounded to whole units, e.g.
                    // cost 10 at rate 7300 gives 73000. A product missing from PRODUCTOS leaves
                    // both costs NULL.
                    this.sql =
                        "INSERT INTO INVENTARIODETALLE(" +
                        "LINEANUMERO, CODPRODUCTO, CODINVENTARIO, " +
                        "CANTIDAD, COSTOPP, FECGRA," +
                        "COSTOULTIMO) " +
                        "VALUES (" +
                        Convert.ToString(ultimo_detalle + i + 1).Replace(",", ".") +
                        ", @CODPRODUCTO, " + Convert.ToString(CodInventario) + ", " +

                        "@CANTIDAD, " +
                        " (SELECT CASE CODMONEDA " +
                        " WHEN 1 THEN COSTOPP ELSE ROUND(COSTOPP * " + Cotizacion1.Replace(",",".") + ",0) " +
                        "END FROM PRODUCTOS WHERE CODPRODUCTO = @CODPRODUCTO), " +

                        " GETDATE(),\r\n " +
                        " (SELECT CASE CODMONEDA " +
                        " WHEN 1 THEN ULTIMOCOSTO ELSE ROUND(ULTIMOCOSTO * " + Cotizacion1.Replace(",", ".") + ",0) " +
                        "END FROM PRODUCTOS WHERE CODPRODUCTO = @CODPRODUCTO))"
                    ;

                    cmd.CommandText = this.sql;
                    // Clearing drops @IP and the previous row's parameters, so each AddWithValue
                    // below adds a fresh name rather than a duplicate.
                    cmd.Parameters.Clear();
                    // A parse failure raises FormatException, which is not a DbException, so it
                    // skips the rollback handler and reaches only the finally block.
                    cmd.Parameters.AddWithValue("@CODPRODUCTO", decimal.Parse(CODPRODUCTO, NumberStyles.Number, CultureInfo.InvariantCulture));
                    cmd.Parameters.AddWithValue("@CANTIDAD", decimal.Parse(CANTIDAD, NumberStyles.Number, CultureInfo.InvariantCulture));
                    await cmd.ExecuteNonQueryAsync(cancellationToken);

                }

                this.sql = "";

                // Commits once, after the header and all lines, so a database error at any step
                // leaves nothing from this call.
                await tran.CommitAsync(cancellationToken);

                return retorno;

            }
            catch (DbException ex)
            {
                // Rolls back the named transaction. If the rollback itself fails while the
                // transaction still has a connection, both errors are thrown together; otherwise
                // the original error is logged and rethrown.
                try
                {
                    tran.Rollback("InsertarInventario");
                }
                catch (DbException ex1)
                {
                    if (tran.Connection != null)
                    {
                        throw new AggregateException(ex, ex1);
                    }
                }

                Console.WriteLine(this.sql + "\r\n" + ex.ToString());
                throw;
            }
            finally
            {
                // Errors from Close are swallowed so they cannot replace the returned value or the
                // exception already in flight.
                try
                {
                    oConnection.Close();
                }
                catch (System.Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Overwrites CANTIDAD on lines that already exist under the header matching numinventario
        /// and the opening; it returns that header's code. Rows for products the header lacks match
        /// nothing, and no line is added for them.
        /// </summary>
        public async Task<long> modificar(long codigo_usuario, System.Data.DataTable detalles, string codigo_ip, long codinventarioapertura, string numinventario, long codsucursal, long codcomprobante, CancellationToken cancellationToken)
        {
            DbCommand cmd = Motor.Fabrica.CreateCommand();
            DbConnection oConnection = Motor.Conectar(ConnectionString);
            await oConnection.OpenAsync(cancellationToken);

            cmd.Connection = oConnection;
            var tran = oConnection.BeginTransaction(IsolationLevel.ReadCommitted, "ModificarInventario");
            cmd.Connection = oConnection;
            cmd.Transaction = tran;

            try
            {
                // With no matching header, ExecuteScalar returns null and Convert.ToInt32 gives 0,
                // which leads to the exception below.
                cmd.CommandText = "SELECT ISNULL(CODINVENTARIO,0) from inventario where NUMINVENTARIO = @NUMINVENTARIO AND CODINVENTARIOAPERTURA = " + Convert.ToString(codinventarioapertura);
                cmd.Parameters.AddWithValue("@NUMINVENTARIO", numinventario ?? "");
                var existe_inventario = Convert.ToInt32(await cmd.ExecuteScalarAsync(cancellationToken));
                if (existe_inventario > 0)
                {
                    this.sql = "";

                    foreach (DataRow item in detalles.Rows)
                    {
                        this.sql = "UPDATE INVENTARIODETALLE SET CANTIDAD = @CANTIDAD" + 
                                    " WHERE CODINVENTARIO = " + Convert.ToString(existe_inventario) + " AND CODPRODUCTO = @CODPRODUCTO";

                        cmd.CommandText = sql;
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@CANTIDAD", decimal.Parse(item["Cantidad"].ToString().Replace(".", "").Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture));
                        // The product code gets the same dot-removal and comma-to-point rewrite as
                        // the quantity, e.g. "1.050" becomes 1050.
                        cmd.Parameters.AddWithValue("@CODPRODUCTO", decimal.Parse(item["Codproducto"].ToString().Replace(".", "").Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture));
                        await cmd.ExecuteNonQueryAsync(cancellationToken);
                    }
                }
                else
                {
                    // This plain Exception is not caught by the DbException handler, so no
                    // explicit rollback runs; the transaction is never committed and the finally
                    // block closes the connection.
                    throw new Exception("No hay inventario con este codigo de apertura");
                }
                
                this.sql = "";
                
                await tran.CommitAsync(cancellationToken);
                // Returns the header code found by the lookup, not a count of updated lines.
                return existe_inventario;

            }
            catch (DbException ex)
            {
                try
                {
                    tran.Rollback("ModificarInventario");
                }
                catch (DbException ex1)
                {
                    if (tran.Connection != null)
                    {
                        throw new AggregateException(ex, ex1);
                    }
                }

                Console.WriteLine(this.sql + "\r\n" + ex.ToString());
                throw;
            }
            finally
            {
                try
                {
                    oConnection.Close();
                }
                catch (System.Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Finds the opening by number, then, for each change whose header belongs to that opening,
        /// overwrites the quantity of the matching product line. Everything is committed in one
        /// transaction and a status message is returned.
        /// </summary>
        public static async Task<string> modificarInventarioNuevo(List<MODELO_DE_ACTUALIZACION_INVENTARIO> lista_modificaciones, string numapertura, string connectionString, CancellationToken cancellationToken)
        {
            DbCommand cmd = Motor.Fabrica.CreateCommand();
            DbConnection oConnection = Motor.Conectar(connectionString);
            await oConnection.OpenAsync(cancellationToken);

            cmd.Connection = oConnection;
            var tran = oConnection.BeginTransaction(IsolationLevel.ReadCommitted, "ModificarInventario");
            cmd.Connection = oConnection;
            cmd.Transaction = tran;

            try
            {
                // LIKE lets wildcard characters in numapertura match several openings;
                // ExecuteScalar keeps the first value returned, and no match gives 0.
                cmd.CommandText = "SELECT ISNULL(CODINVENTARIOAPERTURA,0) FROM APERTURACIERREINVENTARIOCAB WHERE NUMAPERTURA LIKE @NUMAPERTURA";
                cmd.Parameters.AddWithValue("@NUMAPERTURA", numapertura ?? "");
                int codinventarioapertura = Convert.ToInt32(await cmd.ExecuteScalarAsync(cancellationToken));
                foreach (var item in lista_modificaciones)
                {
                   
                    // Checked before each item; cancellation here rolls back and returns a message
                    // instead of throwing, whereas cancellation during an awaited call surfaces as
                    // an exception.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        tran.Rollback("ModificarInventario");
                        return "Token de Cancelación Solicitado";
                    }

                    cmd.CommandText = "SELECT count(*) from inventario where codinventario = @CODINVENTARIO AND CODINVENTARIOAPERTURA = " + codinventarioapertura;
                    // @CODINVENTARIO is added after the clear and is not removed before the
                    // UPDATE, so the update reuses it together with the two parameters added
                    // below.
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@CODINVENTARIO", item.CODINVENTARIO);
                    var existe_inventario = await cmd.ExecuteScalarAsync(cancellationToken);

                    // Headers outside the opening are skipped silently, so an unknown opening code
                    // of 0 leads to a commit with nothing changed.
                    if (Convert.ToInt32(existe_inventario) > 0)
                    {
                        cmd.CommandText = "UPDATE INVENTARIODETALLE SET CANTIDAD = @CANTIDAD" +
                                    " WHERE CODINVENTARIO = @CODINVENTARIO AND CODPRODUCTO = @CODPRODUCTO";
                        // CANTIDADINVENTARIADA is turned into text in the current culture and then
                        // normalised like the other quantities, e.g. "12,5" becomes 12.5.
                        cmd.Parameters.AddWithValue("@CANTIDAD", decimal.Parse(item.CANTIDADINVENTARIADA.ToString().Replace(".", "").Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture));
                        cmd.Parameters.AddWithValue("@CODPRODUCTO", decimal.Parse(item.CODPRODUCTO.ToString().Replace(".", "").Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture));
                        await cmd.ExecuteNonQueryAsync(cancellationToken);
                    }
                }

                await tran.CommitAsync(cancellationToken);
                return "Inventarios Actualizados Correctamente!!";
            }
            catch (DbException ex)
            {
                try
                {
                    tran.Rollback("ModificarInventario");
                }
                catch (DbException ex1)
                {
                    if (tran.Connection != null)
                    {
                        throw new AggregateException(ex, ex1);
                    }
                }

                // Unlike the instance methods, this handler rethrows without printing the command
                // text.
                throw;
            }
            finally
            {
                try
                {
                    oConnection.Close();
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Returns the configured first and second currencies for a company, with their names,
        /// numbers and symbols. It adds the sell and buy factors of codigo_moneda and of the second
        /// currency on the latest quote date on or before fecha, using 0 when no quote exists.
        /// </summary>
        public async Task<DataTable> Moneda_Cotizacion(long codigo_empresa , long codigo_moneda , string fecha , CancellationToken cancellationToken)
        {
            DbConnection oConnection = Motor.Conectar(ConnectionString);
            await oConnection.OpenAsync(cancellationToken);

            try
            {
                // An empty date becomes today's short date in the current culture; the string goes
                // to the server unchanged, so its format must be one the server can convert to a
                // date.
                if (string.IsNullOrEmpty(fecha))
                {
                    fecha = DateAndTime.Now.ToShortDateString();
                }
                // SQL Server batch: the first currency comes from the argument and the second from
                // CONFIGURACION.moneda2. Each factor is taken at the maximum quote date not later
                // than @fecha, e.g. with quotes on the 1st and 10th and fecha the 5th, the 1st's
                // rate is used.
                sql = "DECLARE @mone numeric(9), @mone2 numeric(9), @empre numeric(9), @fecha char(30) " +

                    "set @empre = " + Convert.ToString(codigo_empresa) + " " +
                    "set @mone =  " + Convert.ToString(codigo_moneda) + " /*(select codmoneda from moneda WHERE CODEMPRESA = @empre And PRIORIDAD = 1)*/ " +
                    "set @mone2 = (SELECT moneda2 FROM CONFIGURACION WHERE CODEMPRESA = @empre) " +
                    "set @fecha = @pfecha " +

                    "select C.Moneda1, " +
                        "(SELECT rtrim(M.DESMONEDA)" +
                        "FROM MONEDA M " +
                        "WHERE C.Moneda1 = M.CODMONEDA) AS DesMoneda1, " +
                        "(SELECT rtrim(M.NUMMONEDA)" +
                        "FROM MONEDA M " +
                        "WHERE C.Moneda1 = M.CODMONEDA) AS NumMoneda1, " +
                        "(SELECT rtrim(M.SIMBOLO) " +
                        "FROM MONEDA M WHERE" +
                        " C.Moneda1 = M.CODMONEDA) AS SimMoneda1, " +
                        " C.Moneda2," +
                        " (SELECT rtrim(M.DESMONEDA)" +
                        " FROM MONEDA M " +
                        "WHERE C.Moneda2 = M.CODMONEDA) as Desmoneda2, " +
                        "(SELECT rtrim(M.NUMMONEDA)" +
                        " FROM MONEDA M " +
                        "WHERE C.Moneda2 = M.CODMONEDA) AS NumMoneda2," +
                        " (SELECT rtrim(M.SIMBOLO) " +
                        "FROM MONEDA M WHERE " +
                        "C.Moneda2 = M.CODMONEDA) AS SimMoneda2, " +
                        "ISNULL((select factorventa from cotizacion where fechamovimiento = " +
                        "(select max(fechamovimiento) as Maximo from cotizacion where " +
                        "codempresa = @empre and codmoneda = @mone and fechamovimiento <= @fecha)" +
                        "AND CODEMPRESA = @empre and codmoneda = @mone), 0) as Cotizacion1Venta, " +
                        "ISNULL((select factorCobro from cotizacion where fechamovimiento = " +
                        "(select max(fechamovimiento) as Maximo from cotizacion where codempresa = @empre and " +
                        "codmoneda = @mone and fechamovimiento <= @fecha)AND CODEMPRESA = @empre and " +
                        "codmoneda = @mone), 0) as Cotizacion1Compra, " +
                        "ISNULL((select factorventa from cotizacion where fechamovimiento = (select max(fechamovimiento) as" +
                        " Maximo from cotizacion where codempresa = @empre and codmoneda = @mone2 and fechamovimiento <= @fecha)" +
                        "AND CODEMPRESA = @empre and codmoneda = @mone2), 0) as Cotizacion2Venta, " +
                        "ISNULL((select factorCobro from cotizacion where fechamovimiento = " +
                        "(select max(fechamovimiento) as Maximo from cotizacion where " +
                        "codempresa = @empre and codmoneda = @mone2 and fechamovimiento <= @fecha) " +
                        "AND CODEMPRESA = @empre and codmoneda = @mone2), 0) as Cotizacion2Compra" +
                        " FROM Configuracion C WHERE C.CODEMPRESA = @empre ";

                // The PostgreSQL form returns the same columns, and quoted aliases keep mixed-case
                // names such as Cotizacion1Venta, which insertar reads by name. Each LATERAL join
                // orders quotes by date descending and keeps one row.
                if (Motor.PostgreSQL)
                    sql = "SELECT C.MONEDA1 AS \"Moneda1\", RTRIM(M1.DESMONEDA) AS \"DesMoneda1\", RTRIM(M1.NUMMONEDA) AS \"NumMoneda1\", RTRIM(M1.SIMBOLO) AS \"SimMoneda1\", " +
                        "C.MONEDA2 AS \"Moneda2\", RTRIM(M2.DESMONEDA) AS \"Desmoneda2\", RTRIM(M2.NUMMONEDA) AS \"NumMoneda2\", RTRIM(M2.SIMBOLO) AS \"SimMoneda2\", " +
                        "COALESCE(K1.FACTORVENTA, 0) AS \"Cotizacion1Venta\", COALESCE(K1.FACTORCOBRO, 0) AS \"Cotizacion1Compra\", " +
                        "COALESCE(K2.FACTORVENTA, 0) AS \"Cotizacion2Venta\", COALESCE(K2.FACTORCOBRO, 0) AS \"Cotizacion2Compra\" " +
                        "FROM CONFIGURACION C LEFT JOIN MONEDA M1 ON C.MONEDA1 = M1.CODMONEDA LEFT JOIN MONEDA M2 ON C.MONEDA2 = M2.CODMONEDA " +
                        "LEFT JOIN LATERAL (SELECT FACTORVENTA, FACTORCOBRO FROM COTIZACION WHERE CODEMPRESA = C.CODEMPRESA AND CODMONEDA = " + Convert.ToString(codigo_moneda) + " " +
                        "AND FECHAMOVIMIENTO <= CAST(@pfecha AS DATE) ORDER BY FECHAMOVIMIENTO DESC LIMIT 1) K1 ON TRUE " +
                        "LEFT JOIN LATERAL (SELECT FACTORVENTA, FACTORCOBRO FROM COTIZACION WHERE CODEMPRESA = C.CODEMPRESA AND CODMONEDA = C.MONEDA2 " +
                        "AND FECHAMOVIMIENTO <= CAST(@pfecha AS DATE) ORDER BY FECHAMOVIMIENTO DESC LIMIT 1) K2 ON TRUE " +
                        "WHERE C.CODEMPRESA = " + Convert.ToString(codigo_empresa);

                // The adapter runs on the connection opened above, outside any transaction, and
                // Fill puts the result into a new table.
                DbDataAdapter adapter = Motor.Fabrica.CreateDataAdapter();
                adapter.SelectCommand = oConnection.CreateCommand();
                adapter.SelectCommand.CommandText = sql;
                adapter.SelectCommand.Parameters.AddWithValue("@pfecha", fecha);
                DataTable Datos = new DataTable();
                adapter.Fill(Datos);
                // The connection is closed here on success; the finally block closes it again only
                // if it is still open, for example when Fill throws.
                await oConnection.CloseAsync();

                return Datos;
            }
            finally
            {
                if(oConnection != null && oConnection.State == ConnectionState.Open)
                {
                    try
                    {
                        oConnection.Close();
                    }
                    catch (System.Exception ex) {

                    }
                }
            }
        }
    }
}
