using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Aplicacion.ManejadorError;
using Dominio;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Persistencia;

namespace Aplicacion.Inventario
{
    public static class Apertura
    {
        /// <summary>
        /// Rechaza el pedido sin numero de apertura y devuelve el numero sin espacios
        /// </summary>
        public static string Validar(string numapertura)
        {
            if (numapertura == null || numapertura.Trim().Equals(""))
            {
                throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo numapertura(requerido) no ingresado");
            }
            return numapertura.Trim();
        }

        /// <summary>
        /// Rechaza el pedido sin productos contados
        /// </summary>
        public static void ValidarProductos(List<V_LISTAINVENTARIOPORCONTROLADOR> productos)
        {
            if (productos == null || productos.Count == 0)
            {
                throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo productos(requerido) no ingresado");
            }
        }
    }

    /// <summary>
    /// Manejador de las listas de una apertura: devuelve, sin seguimiento, las filas que elige Consultar
    /// </summary>
    public abstract class ManejadorApertura<TPedido, TFila> : IRequestHandler<TPedido, List<TFila>>
        where TPedido : IRequest<List<TFila>> where TFila : class
    {
        protected readonly ValdeRelDBContext context;

        protected ManejadorApertura(ValdeRelDBContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Runs when Handle starts, so a failed validation here throws before any query reaches the
        /// database.
        /// </summary>
        protected abstract IQueryable<TFila> Consultar(TPedido request);

        public async Task<List<TFila>> Handle(TPedido request, CancellationToken cancellationToken)
        {
            return await Consultar(request).AsNoTracking().ToListAsync(cancellationToken);
        }
    }
}
