/*
 * Returns every branch row as a read-only list through a parameterless MediatR request; with no
 * filtering, paging or ordering, row order is whatever the database returns, and an empty table
 * yields an empty list rather than an error.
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

namespace Aplicacion.Sucursal
{
    public class ListaSucursal
    {
        public class EjecutaListaSucursal : IRequest<List<SUCURSAL>>
        {
        }

        public class Manejador : IRequestHandler<EjecutaListaSucursal, List<SUCURSAL>>
        {
            private readonly ValdeRelDBContext context;

            public Manejador(ValdeRelDBContext context)
            {
                this.context = context;
            }

            public async Task<List<SUCURSAL>> Handle(EjecutaListaSucursal request, CancellationToken cancellationToken)
            {
                return await context.Sucursal.AsNoTracking().ToListAsync(cancellationToken);
            }
        }
    }
}
