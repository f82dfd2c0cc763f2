/*
 * Lists the products a given user must count in one apertura, as untracked rows read through
 * ManejadorApertura.
 */
using System.Collections.Generic;
using System.Linq;
using Dominio;
using MediatR;
using Persistencia;

namespace Aplicacion.Inventario
{
    public class ProductoApertura
    {
        public class EjecutaProductoApertura : IRequest<List<V_LISTAINVENTARIOPORCONTROLADOR>>
        {
            public decimal codUsuario { get; set; }
            public string numapertura { get; set; }
        }

        public class Manejador : ManejadorApertura<EjecutaProductoApertura, V_LISTAINVENTARIOPORCONTROLADOR>
        {
            public Manejador(ValdeRelDBContext context) : base(context)
            {
            }

            protected override IQueryable<V_LISTAINVENTARIOPORCONTROLADOR> Consultar(EjecutaProductoApertura request)
            {
                string numapertura = Apertura.Validar(request.numapertura);
                // Both conditions must hold: the trimmed apertura number equals the validated
                // input, and CODUSUARIO equals codUsuario. A blank number fails in
                // Apertura.Validar with a 400 before any query runs.
                return context.V_ListaInventarioPorControlador.Where(p => p.NUMAPERTURA.Trim().Equals(numapertura) && p.CODUSUARIO == request.codUsuario);
            }
        }
    }
}
