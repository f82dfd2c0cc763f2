/*
 * Applies a batch of inventory product changes for one opening by handing the change list, the
 * opening number and the request's connection string to
 * ZendaTra.Inventario.modificarInventarioNuevo, returning that routine's message as the response.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dominio;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Persistencia;

namespace Aplicacion.Inventario
{
    public class ModificacionInventarioProducto
    {
        /// <summary>
        /// The result is a status text rather than data: either the update routine's message or the
        /// fixed no-products message.
        /// </summary>
        public class EjecutaModificacionInventarioProducto : IRequest<String>
        {
            public List<MODELO_DE_ACTUALIZACION_INVENTARIO> lista_modificaciones { get; set; }
            public String numapertura { get; set; }
            public String connectionString { get; set; }
        }

        public class Manejador : IRequestHandler<EjecutaModificacionInventarioProducto, String>
        {
            private readonly ValdeRelDBContext _context;
            public Manejador(ValdeRelDBContext context)
            {
                _context = context;
            }

            public async Task<String> Handle(EjecutaModificacionInventarioProducto request, CancellationToken cancellationToken)
            {
                String mensaje = "";

                // A null or empty list short-circuits with a fixed message and never calls the
                // update routine; numapertura and connectionString are passed through as received.
                if (request.lista_modificaciones != null && request.lista_modificaciones.Count > 0)
                    mensaje = await ZendaTra.Inventario.modificarInventarioNuevo(request.lista_modificaciones, request.numapertura, request.connectionString, cancellationToken);
                else
                    mensaje = "NO HAY PRODUCTOS QUE ACTUALIZAR";
                return mensaje;
            }
        }
    }
}
