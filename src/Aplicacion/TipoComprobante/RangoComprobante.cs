/*
 * Fetches the DETPC range row configured for one branch, voucher type and machine IP, throwing a
 * 400 ManejadorExcepcion that names the IP when no row exists.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Aplicacion.ManejadorError;
using Dominio;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Persistencia;

namespace Aplicacion.TipoComprobante
{
    public class RangoComprobante
    {
        public class EjecutaRangoComprobante : IRequest<DETPC>
        {
            public decimal codsucursal { get; set; }
            public decimal codcomprobante { get; set; }
            public string IP { get; set; }
        }

        public class Manejador : IRequestHandler<EjecutaRangoComprobante, DETPC>
        {
            private readonly ValdeRelDBContext context;

            public Manejador(ValdeRelDBContext context)
            {
                this.context = context;
            }

            public async Task<DETPC> Handle(EjecutaRangoComprobante request, CancellationToken cancellationToken)
            {
                // The stored ip is trimmed but request.IP is compared as received; both decimal
                // codes must match exactly, and only the first matching row is returned.
                var detpc = await context.DetPC.Where(d => d.codcomprobante == request.codcomprobante && d.codsucursal == request.codsucursal && d.ip.Trim().Equals(request.IP)).AsNoTracking().FirstOrDefaultAsync(cancellationToken);
                if (detpc == null)
                {
                    throw new ManejadorExcepcion(System.Net.HttpStatusCode.BadRequest, "No existe rango cargado para la pc " + request.IP);
                }
                return detpc;
            }
        }
    }
}
