/*
 * Lists the voucher types that apply to one business area. The request names the area with a TIPO
 * value, and the handler maps that value to the matching flag column of TipoComprobante. It
 * returns the rows whose flag equals 1 as an untracked list. An area with no flagged types yields
 * an empty list, not an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dominio;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Persistencia;

namespace Aplicacion.TipoComprobante
{
    public class ListaTipoComprobante
    {
        public class EjecutaListaTipoComprobante : IRequest<List<TIPOCOMPROBANTE>>
        {
            /// <summary>
            /// Because this is a non-nullable enum, an omitted tipo defaults to its first member,
            /// COMPRAS, so such a request still filters on the compras flag.
            /// </summary>
            public TIPO tipo { get; set; }
        }

        /// <summary>
        /// Members are numbered from 0 in declaration order, COMPRAS 0 through NDEBITO 8; each has
        /// a case below that picks the flag column of the same name.
        /// </summary>
        public enum TIPO
        {
            COMPRAS,
            VENTAS,
            COBROS,
            PAGOS,
            INVENTARIO,
            CONVENTAS,
            CONCOMPRAS,
            NCREDITO,
            NDEBITO
        };

        public class Manejador : IRequestHandler<EjecutaListaTipoComprobante, List<TIPOCOMPROBANTE>>
        {
            private readonly ValdeRelDBContext context;

            public Manejador(ValdeRelDBContext context)
            {
                this.context = context;
            }

            public async Task<List<TIPOCOMPROBANTE>> Handle(EjecutaListaTipoComprobante request, CancellationToken cancellationToken)
            {
                switch (request.tipo)
                {
                    case TIPO.COBROS:
                        // A row flagged for several areas, for example cobros and pagos both 1,
                        // appears in the result for each of those areas.
                        return await context.TipoComprobante.Where(tc => tc.cobros == 1).AsNoTracking().ToListAsync(cancellationToken);
                    case TIPO.COMPRAS:
                        return await context.TipoComprobante.Where(tc => tc.compras == 1).AsNoTracking().ToListAsync(cancellationToken);
                    case TIPO.CONCOMPRAS:
                        return await context.TipoComprobante.Where(tc => tc.concompras == 1).AsNoTracking().ToListAsync(cancellationToken);
                    case TIPO.CONVENTAS:
                        return await context.TipoComprobante.Where(tc => tc.conventas == 1).AsNoTracking().ToListAsync(cancellationToken);
                    case TIPO.INVENTARIO:
                        return await context.TipoComprobante.Where(tc => tc.inventario == 1).AsNoTracking().ToListAsync(cancellationToken);
                    case TIPO.NCREDITO:
                        return await context.TipoComprobante.Where(tc => tc.ncredito == 1).AsNoTracking().ToListAsync(cancellationToken);
                    case TIPO.NDEBITO:
                        return await context.TipoComprobante.Where(tc => tc.ndebito == 1).AsNoTracking().ToListAsync(cancellationToken);
                    case TIPO.PAGOS:
                        return await context.TipoComprobante.Where(tc => tc.pagos == 1).AsNoTracking().ToListAsync(cancellationToken);
                    case TIPO.VENTAS:
                        return await context.TipoComprobante.Where(tc => tc.ventas == 1).AsNoTracking().ToListAsync(cancellationToken);
                    // Every named member has its own case, so this branch is reached only by an
                    // out-of-range value such as (TIPO)42, which returns all rows unfiltered.
                    default:
                        return await context.TipoComprobante.AsNoTracking().ToListAsync(cancellationToken);
                }
            }
        }
    }
}
