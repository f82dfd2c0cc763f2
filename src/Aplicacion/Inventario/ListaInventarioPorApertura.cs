/*
 * Lists the inventory lines of one apertura as untracked rows, read through ManejadorApertura.
 */
using System.Collections.Generic;
using System.Linq;
using Dominio;
using MediatR;
using Persistencia;

namespace Aplicacion.Inventario
{
    public class ListaInventarioPorApertura : IRequest<List<V_LISTAINVENTARIO_APERTURA>>
    {
        public string NumApertura { get; set; }

        public class Manejador : ManejadorApertura<ListaInventarioPorApertura, V_LISTAINVENTARIO_APERTURA>
        {
            public Manejador(ValdeRelDBContext context) : base(context)
            {
            }

            protected override IQueryable<V_LISTAINVENTARIO_APERTURA> Consultar(ListaInventarioPorApertura request)
            {
                string numapertura = Apertura.Validar(request.NumApertura);
                // The stored number is trimmed before comparing, so padded values still match the
                // trimmed input; rows are sorted by NUMINVENTARIO as text, not as a number.
                return context.V_ListaInventarioApertura.Where(i => i.NUMAPERTURA.Trim().Equals(numapertura)).OrderBy(i => i.NUMINVENTARIO);
            }
        }
    }
}
