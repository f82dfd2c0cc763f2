/*
 * Lists the products already inventoried in one apertura, as untracked rows read through
 * ManejadorApertura.
 */
using System.Collections.Generic;
using System.Linq;
using Dominio;
using MediatR;
using Persistencia;

namespace Aplicacion.Inventario
{
    public class ProductosInventariados : IRequest<List<V_PRODUCTOSINVENTARIADOS>>
    {
        public string NumApertura { get; set; }

        public class Manejador : ManejadorApertura<ProductosInventariados, V_PRODUCTOSINVENTARIADOS>
        {
            public Manejador(ValdeRelDBContext context) : base(context)
            {
            }

            protected override IQueryable<V_PRODUCTOSINVENTARIADOS> Consultar(ProductosInventariados request)
            {
                string numapertura = Apertura.Validar(request.NumApertura);
                // Matches the trimmed stored number against the trimmed input, with no filter by
                // user or product, so every counter's lines are returned.
                return context.V_ProductosInventariados.Where(p => p.NUMAPERTURA.Trim().Equals(numapertura));
            }
        }
    }
}
