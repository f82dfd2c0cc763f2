/*
 * Fetches one branch by its number. The handler rejects a null or blank number with a 400,
 * searches the Sucursal set without tracking, and returns the first match. When none exists it
 * throws another 400.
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

namespace Aplicacion.Sucursal
{
    public class ConsultaSucursal
    {
        public class EjecutaConsultaSucursal : IRequest<SUCURSAL>
        {
            public string numsucursal { get; set; }
        }

        public class Manejador : IRequestHandler<EjecutaConsultaSucursal, SUCURSAL>
        {
            private readonly ValdeRelDBContext context;

            public Manejador(ValdeRelDBContext context)
            {
                this.context = context;
            }

            public async Task<SUCURSAL> Handle(EjecutaConsultaSucursal request, CancellationToken cancellationToken)
            {
                if (request.numsucursal == null || request.numsucursal.Trim().Equals(""))
                {
                    throw new ManejadorExcepcion(System.Net.HttpStatusCode.BadRequest, "El parametro de sucursal no puede estar vacio");
                }

                // Only the stored number is trimmed; the requested one is compared as given, so "
                // 01" does not match a stored "01" even though the blank check above trims it.
                var sucursal = await context.Sucursal.Where(s => s.numsucursal.Trim().Equals(request.numsucursal)).AsNoTracking().FirstOrDefaultAsync(cancellationToken);

                if (sucursal == null)
                {
                    throw new ManejadorExcepcion(System.Net.HttpStatusCode.BadRequest, "Sucursal no existe.");
                }

                return sucursal;
            }
        }
    }
}
