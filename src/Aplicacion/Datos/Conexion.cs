using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using Npgsql;

namespace Datos
{
    /// <summary>
    /// Clase de acceso a la base de datos: ejecuta los procedimientos almacenados en SQL Server
    /// o, si el proveedor configurado es <b>PostgreSQL</b>, las funciones del mismo nombre
    /// </summary>
    public class Conexion
    {
        private readonly string cadenaConexion;
        private readonly bool postgreSQL;

        /// <summary>
        /// Constructor de la conexion
        /// </summary>
        /// <param name="cadenaConexion">Cadena de conexion</param>
        /// <param name="proveedor">Motor de base de datos: SqlServer (por defecto) o PostgreSQL</param>
        public Conexion(string cadenaConexion, string proveedor = null)
        {
            this.cadenaConexion = cadenaConexion;
            // Any value other than "PostgreSQL" in any letter case, including null, selects SQL
            // Server.
            postgreSQL = string.Equals(proveedor, "PostgreSQL", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Ejecuta un procedimiento con los valores en el orden de sus parametros
        /// </summary>
        public IEnumerable<T> EjecutarSP<T>(string procedimiento, params object[] valores)
        {
            // Null names make every value positional.
            return Ejecutar<T>(procedimiento, new string[valores.Length], valores, 30);
        }

        /// <summary>
        /// Ejecuta un procedimiento con los parametros por nombre
        /// </summary>
        public IEnumerable<T> EjecutarCP<T>(string procedimiento, string[] nombres, params object[] valores)
        {
            // nombres must have at least as many entries as valores, otherwise the loop indexes
            // past its end.
            return Ejecutar<T>(procedimiento, nombres, valores, 30);
        }

        /// <summary>
        /// Ejecuta con Dapper un procedimiento pesado, con los valores en el orden de sus parametros
        /// </summary>
        public IEnumerable<T> EjecutarDAPPER<T>(string procedimiento, params object[] valores)
        {
            // Uses a 300-second command timeout instead of 30.
            return Ejecutar<T>(procedimiento, new string[valores.Length], valores, 300);
        }

        private IEnumerable<T> Ejecutar<T>(string procedimiento, string[] nombres, object[] valores, int tiempoEspera)
        {
            var parametros = new DynamicParameters();
            var argumentos = new List<string>();
            for (int i = 0; i < valores.Length; i++)
            {
                string nombre = nombres[i];
                object valor = valores[i];
                // A DbParameter passed as a value contributes only its name, without the leading
                // @, and its value. Its other settings are dropped.
                if (valor is DbParameter parametro)
                {
                    nombre = parametro.ParameterName.TrimStart('@');
                    valor = parametro.Value;
                }
                // Values are always bound as p0, p1 and so on, so caller names never become
                // parameter names.
                parametros.Add("p" + i, valor);
                argumentos.Add(nombre == null ? "@p" + i : postgreSQL ? $"{nombre} => @p{i}" : $"@{nombre} = @p{i}");
            }
            // Example for "[dbo].[X]" with the name "a": SQL Server runs "EXEC [dbo].[X] @a =
            // @p0", and PostgreSQL runs "SELECT * FROM dbo.X(a => @p0)" with the brackets removed.
            string sql = postgreSQL
                ? $"SELECT * FROM {procedimiento.Replace("[", "").Replace("]", "")}({string.Join(", ", argumentos)})"
                : $"EXEC {procedimiento} {string.Join(", ", argumentos)}";
            using DbConnection conexion = postgreSQL ? new NpgsqlConnection(cadenaConexion) : new SqlConnection(cadenaConexion);
            // ToList reads all rows before the connection is disposed.
            return conexion.Query<T>(sql, parametros, commandTimeout: tiempoEspera).ToList();
        }
    }
}
