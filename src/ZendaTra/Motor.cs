using System;
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Npgsql;

namespace ZendaTra
{
    /// <summary>
    /// Motor de base de datos de ZendaTra segun la configuracion "Proveedor" (la fija Startup al arrancar):
    /// SQL Server (por defecto) o PostgreSQL, y las llamadas de SqlClient que no tienen forma comun en System.Data.Common
    /// </summary>
    public static class Motor
    {
        public static string Proveedor;

        /// <summary>
        /// Any value other than "PostgreSQL" (compared ignoring case) selects SQL Server, including
        /// null before Startup sets Proveedor
        /// </summary>
        public static bool PostgreSQL => string.Equals(Proveedor, "PostgreSQL", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Read on every call, so connections and parameters created after Proveedor changes come
        /// from the other provider
        /// </summary>
        public static DbProviderFactory Fabrica => PostgreSQL ? NpgsqlFactory.Instance : SqlClientFactory.Instance;

        public static DbConnection Conectar(string cadenaConexion)
        {
            var conexion = Fabrica.CreateConnection();
            conexion.ConnectionString = cadenaConexion;
            return conexion;
        }

        /// <summary>
        /// The parameter comes from the current Fabrica, so it must match the provider of the
        /// command's connection. SqlParameterCollection rejects a parameter of another type
        /// </summary>
        public static void AddWithValue(this DbParameterCollection parametros, string nombre, object valor)
        {
            var parametro = Fabrica.CreateParameter();
            parametro.ParameterName = nombre;
            parametro.Value = valor;
            parametros.Add(parametro);
        }

        /// <summary>
        /// Transaccion con nombre en SQL Server; en PostgreSQL el nombre es un punto de guardado al inicio,
        /// asi DbTransaction.Rollback(nombre) deshace todo lo hecho en ella como en SQL Server
        /// </summary>
        public static DbTransaction BeginTransaction(this DbConnection conexion, IsolationLevel nivel, string nombre)
        {
            if (conexion is SqlConnection sql)
                return sql.BeginTransaction(nivel, nombre);
            var transaccion = conexion.BeginTransaction(nivel);
            // The savepoint must be taken before any work, so that Rollback(nombre) undoes
            // everything done in the transaction
            transaccion.Save(nombre);
            return transaccion;
        }
    }
}
