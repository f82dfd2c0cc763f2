/*
 * Saves a controller's counted products as a new inventory or as changes to an existing one. Both
 * requests go to one Manejador. It turns the product list into a two-column DataTable through
 * Detalles and hands it to ZendaTra.Inventario, together with the user, IP, sucursal, comprobante
 * and the connection string taken from the request. The apertura code comes from the first
 * product, so every line is treated as belonging to that apertura.
 */
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Aplicacion.ManejadorError;
using Dominio;
using MediatR;

namespace Aplicacion.Inventario
{
    /// <summary>
    /// Inserta o modifica el inventario contado por el controlador (ZendaTra.Inventario, SQL Server)
    /// </summary>
    public class InsertarInventario
    {
        /// <summary>
        /// Answered with the string returned by ZendaTra.Inventario.insertar.
        /// </summary>
        public class EjecutaInsertarInventario : IRequest<string>
        {
            public List<V_LISTAINVENTARIOPORCONTROLADOR> productos { get; set; }
            public long codusuario { get; set; }
            public string connection_string { get; set; }
            public decimal codcomprobante { get; set; }
            public decimal codsucursal { get; set; }
            public string IP { get; set; }
            public string ID { get; set; }
        }

        /// <summary>
        /// Answered with the decimal returned by ZendaTra.Inventario.modificar; numinventario names
        /// the inventory to change.
        /// </summary>
        public class ModificarInventario : IRequest<decimal>
        {
            public List<V_LISTAINVENTARIOPORCONTROLADOR> productos { get; set; }
            public long codusuario { get; set; }
            public string connection_string { get; set; }
            public string numinventario { get; set; }
            public decimal codcomprobante { get; set; }
            public decimal codsucursal { get; set; }
            public string IP { get; set; }
        }

        /// <summary>
        /// Productos contados en la tabla que lee ZendaTra.Inventario
        /// </summary>
        public static DataTable Detalles(List<V_LISTAINVENTARIOPORCONTROLADOR> productos)
        {
            // An empty or null list stops here with a 400, before any table is built or
            // productos[0] is read.
            Apertura.ValidarProductos(productos);
            var detalles = new DataTable();
            detalles.Columns.Add("CODPRODUCTO", typeof(decimal));
            detalles.Columns.Add("Cantidad", typeof(decimal));
            foreach (var producto in productos)
            {
                // Columns are filled by position: CODPRODUCTO first, then CANTIDAD into Cantidad.
                detalles.Rows.Add(producto.CODPRODUCTO, producto.CANTIDAD);
            }
            return detalles;
        }

        public class Manejador : IRequestHandler<EjecutaInsertarInventario, string>, IRequestHandler<ModificarInventario, decimal>
        {
            public async Task<string> Handle(EjecutaInsertarInventario request, CancellationToken cancellationToken)
            {
                var detalles = Detalles(request.productos);
                // The explicit decimal-to-long casts drop any fraction (12.7 becomes 12) and throw
                // OverflowException outside the long range.
                return await new ZendaTra.Inventario(request.connection_string).insertar(request.codusuario, detalles, request.IP,
                    (long)request.productos[0].CODINVENTARIOAPERTURA, (long)request.codsucursal, (long)request.codcomprobante, cancellationToken);
            }

            public async Task<decimal> Handle(ModificarInventario request, CancellationToken cancellationToken)
            {
                var detalles = Detalles(request.productos);
                // Runs after Detalles, so an empty product list is reported before a blank
                // numinventario; numinventario itself is passed on untrimmed.
                if (request.numinventario == null || request.numinventario.Trim().Equals(""))
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo numinventario(requerido) no ingresado");
                }
                return await new ZendaTra.Inventario(request.connection_string).modificar(request.codusuario, detalles, request.IP,
                    (long)request.productos[0].CODINVENTARIOAPERTURA, request.numinventario, (long)request.codsucursal, (long)request.codcomprobante, cancellationToken);
            }
        }
    }
}
