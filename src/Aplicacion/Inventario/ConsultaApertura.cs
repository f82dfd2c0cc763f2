/*
 * Looks up an inventory opening by its number through MediatR. One request returns the header row
 * from the inventory list view. Another returns the product rows of that opening, optionally
 * narrowed to one barcode. Each handler receives the DbContext by constructor injection and
 * rejects a null or blank number with a 400 ManejadorExcepcion. It also answers with 400 when
 * nothing matches, and reads rows without change tracking, so results are read-only snapshots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Aplicacion.ManejadorError;
using Dominio;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Persistencia;

namespace Aplicacion.Inventario
{
    public class ConsultaApertura
    {
        /// <summary>
        /// Request for the opening header; numapertura is required and may carry surrounding
        /// spaces, which the handler trims.
        /// </summary>
        public class EjecutaConsultaApertura : IRequest<V_CONSULTALISTAINVENTARIO>
        {
            public string numapertura { get; set; }
        }

        /// <summary>
        /// Request for the opening's product rows; a null codigobarra returns every product of the
        /// opening, while any non-null value, even an empty string, filters by barcode.
        /// </summary>
        public class EjecutaConsultaAperturaProducto : IRequest<List<V_PRODUCTO_INVENTARIO_APERTURA>>
        {
            public string numapertura { set; get; }
            public string codigobarra { set; get; }
        }

        public class Manejador : IRequestHandler<EjecutaConsultaApertura, V_CONSULTALISTAINVENTARIO>
        {
            private readonly ValdeRelDBContext context;

            public Manejador(ValdeRelDBContext context)
            {
                this.context = context;
            }

            public async Task<V_CONSULTALISTAINVENTARIO> Handle(EjecutaConsultaApertura request, CancellationToken cancellationToken)
            {
                // Whitespace-only input such as "   " trims to empty and is rejected the same way
                // as null.
                if (request.numapertura == null || request.numapertura.Trim().Equals(""))
                {
                    throw new ManejadorExcepcion(System.Net.HttpStatusCode.BadRequest, "Campo numapertura(requerido) no ingresado");
                }

                System.Console.WriteLine("Consultando Apertura Primero: " + request.numapertura);

                // Both the stored and the requested numbers are trimmed, so " 00123 " matches a
                // stored "00123  "; if several rows share the number, only the first one returned
                // is used.
                var apertura = await context.V_ConsultaListaInventario.Where(c => c.NUMAPERTURA.Trim().Equals(request.numapertura.Trim()))
                                .AsNoTracking().FirstOrDefaultAsync(cancellationToken);

                if (apertura == null)
                {
                    throw new ManejadorExcepcion(System.Net.HttpStatusCode.BadRequest, "Numero de Apertura no encontrado. Verifique!!!");
                }

                return apertura;

            }
        }

        public class ConsultaAperturaProductoHandler : IRequest<List<V_PRODUCTO_INVENTARIO_APERTURA>>
        {
            public string numapertura { set; get; }
        }

        public class ManejadorConsultaProducto : IRequestHandler<EjecutaConsultaAperturaProducto, List<V_PRODUCTO_INVENTARIO_APERTURA>>
        {
            private readonly ValdeRelDBContext context;

            public ManejadorConsultaProducto(ValdeRelDBContext context)
            {
                this.context = context;
            }

            public async Task<List<V_PRODUCTO_INVENTARIO_APERTURA>> Handle(EjecutaConsultaAperturaProducto request, CancellationToken cancellationToken)
            {
                if (request.numapertura == null || request.numapertura.Trim().Equals(""))
                {
                    throw new ManejadorExcepcion(System.Net.HttpStatusCode.BadRequest, "Campo numapertura(requerido) no ingresado");
                }

                // Only null selects the unfiltered branch; an empty string falls through and,
                // after trimming, matches only rows whose barcode is blank.
                if (request.codigobarra == null)
                {
                    var apertura = await context.V_PRODUCTO_INVENTARIO_APERTURA.Where(c => c.numapertura.Trim().Equals(request.numapertura.Trim()))
                               .AsNoTracking().ToListAsync(cancellationToken);

                    // An empty list is reported as an unknown opening, so callers never receive an
                    // empty result from this handler.
                    if (apertura.Count == 0)
                    {
                        throw new ManejadorExcepcion(System.Net.HttpStatusCode.BadRequest, "Numero de Apertura no encontrado. Verifique!!!");
                    }
                    return apertura;
                }
                System.Console.WriteLine("Consultando Apertura: " + request.numapertura);

                // Both keys are trimmed on both sides; a barcode absent from an existing opening
                // raises the same not-found message, so the caller cannot tell which key failed.
                var apertura_prod = await context.V_PRODUCTO_INVENTARIO_APERTURA.Where(c => c.numapertura.Trim().Equals(request.numapertura.Trim()) && c.codigobarra.Trim().Equals(request.codigobarra.Trim()))
            .AsNoTracking().ToListAsync(cancellationToken);

                if (apertura_prod.Count == 0)
                {
                    throw new ManejadorExcepcion(System.Net.HttpStatusCode.BadRequest, "Numero de Apertura no encontrado. Verifique!!!");
                }
                return apertura_prod;

            }
        }

    }
}
