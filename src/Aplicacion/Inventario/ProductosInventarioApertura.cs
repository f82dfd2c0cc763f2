/*
 * Lists the products of one apertura with their stock, optionally narrowed to a single product, as
 * untracked rows read through ManejadorApertura.
 */
using System.Collections.Generic;
using System.Linq;
using Dominio;
using MediatR;
using Persistencia;

namespace Aplicacion.Inventario
{
    public class ProductosInventarioApertura : IRequest<List<V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA>>
    {
        public string NumApertura { get; set; }
        /// <summary>
        /// Zero, the default when unset, means every product of the apertura.
        /// </summary>
        public int CodProducto { get; set; }

        public class Manejador : ManejadorApertura<ProductosInventarioApertura, V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA>
        {
            public Manejador(ValdeRelDBContext context) : base(context)
            {
            }

            protected override IQueryable<V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA> Consultar(ProductosInventarioApertura request)
            {
                string numapertura = Apertura.Validar(request.NumApertura);
                // With CodProducto 0 the second condition is always true; with 57, only rows whose
                // CODPRODUCTO is 57 are kept.
                return context.V_ListaProductosInventarioPorApertura.Where(p => p.NUMAPERTURA.Trim().Equals(numapertura) && (request.CodProducto == 0 || p.CODPRODUCTO == request.CodProducto));
            }
        }
    }
}
