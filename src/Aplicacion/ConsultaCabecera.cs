/*
 * Looks up a customer's account header by document number. When the header shows pending rows, the
 * handler also fetches up to ten detail items in the requested currency, earliest due date first.
 * It validates fields and credentials, then picks return code 000, 001 or 002 from what it finds.
 * It logs the outcome through Controles.InsertarTransaccionBancard, and finally maps the header
 * and the details to DTOs with AutoMapper.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FluentValidation;
using MediatR;
using System.Linq;
using Persistencia;
using Dominio;
using Microsoft.EntityFrameworkCore;
using AutoMapper;
using System.Collections.Generic;
using Aplicacion.ManejadorError;
using System.Net;
using System.ComponentModel;
using Microsoft.VisualBasic;

namespace Aplicacion
{
    public class ConsultaCabecera
    {
        public ConsultaCabecera()
        {
        }

        public class ConsultaPorClienteCabecera : IRequest<CabeceraDto>
        {
            public string codServicio { get; set; }
            public int? tipoTrx { get; set; }
            /// <summary>
            /// DefaultValue only annotates metadata; a missing usuario or password is still
            /// rejected below.
            /// </summary>
            [DefaultValue(null)]
            public string usuario { get; set; }
            [DefaultValue(null)]
            public string password { get; set; }
          
            public string nroDocumento { get; set; }
            public string moneda { get; set; }

        }

        public class ManejadorCabecera : IRequestHandler<ConsultaPorClienteCabecera, CabeceraDto>
        {
            private readonly ValdeRelDBContext context;
            private readonly IMapper _mapper;

            public ManejadorCabecera(ValdeRelDBContext context, IMapper mapper)
            {
                this.context = context;
                this._mapper = mapper;
            }

            public async Task<CabeceraDto> Handle(ConsultaPorClienteCabecera request, CancellationToken cancellationToken)
            {

                // Validaciones
                if (request.usuario == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo usuario(Requerido) no ingresado");
                }
                if (request.password == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo password(Requerido) no ingresado");
                }
                if (request.nroDocumento == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo nroDocumento(Requerido) no ingresado");
                }
                if (request.moneda == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo moneda(Requerido) no ingresado");
                }

                // -- Validacion de Usuario --
                var codUsuario = await Controles.UsuarioValidoAsync(context, request.usuario, request.password);

                if (codUsuario == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Usuario y/o Contraseña incorrectos");
                }

                // Starts empty so the not-found and no-debt paths map to an empty detail list
                // rather than null.
                var Detalle = new List<Detalle>();
               

                // If several headers share the document number, the one with the highest cantFilas
                // is taken.
                var Cabecera = await context.cabecera
                    .Where(c => c.nroDocumento.Equals(request.nroDocumento))
                    .OrderByDescending(c => c.cantFilas).FirstOrDefaultAsync();

                if(Cabecera == null)
                {
                    // An unknown document still gets a response: a header with code 002 is built
                    // in memory, carrying the requested document number.
                    Cabecera = new Cabecera
                    {
                        codRetorno = "002",
                        desRetorno = "Cliente no existe",
                        nroDocumento = request.nroDocumento,
                        nombreApellido = "No existe"
                    };

                }else if (Cabecera.cantFilas == 0)
                {
                    // A header with zero rows is reported as 001 (no debt), and no details are
                    // fetched.
                    Cabecera.codRetorno = "001";
                    Cabecera.desRetorno = "No hay ninguna deuda";
                }
                else
                {
                    // Any other row count is reported as approved, and only in this case are
                    // details loaded.
                    Cabecera.codRetorno = "000";
                    Cabecera.desRetorno = "Aprobado";

                    // Details must match both the document and the currency. Ordering by fcVto
                    // before Take(10) keeps the ten earliest-due items rather than an arbitrary
                    // ten.
                    Detalle = await context.detalle
                    .Where(d => d.nroDocumento.Equals(request.nroDocumento) && d.moneda.Equals(request.moneda))
                    .OrderBy(u => u.fcVto).Take(10).AsNoTracking().ToListAsync();

                }

                // Every authenticated lookup is logged with its outcome text, including not-found
                // ones. The SaveChangesAsync inside this call persists whatever the shared context
                // is tracking, not only the log row.
                await Controles.InsertarTransaccionBancard(context, "Consulta", Cabecera.desRetorno);

                // MAPPING
                var CabeceraDto = _mapper.Map<Cabecera, CabeceraDto>(Cabecera);
                // The detail list is mapped on its own and attached to the DTO afterwards.
                var mapDetalle = _mapper.Map<List<Detalle>, List<DetalleDto>>(Detalle);

                // ENDMAPPING
                CabeceraDto.Detalle = mapDetalle;

                // cantFilas is overwritten with the number of details returned. A header holding
                // 25 rows therefore reports 10, and the not-found and no-debt cases report 0.
                CabeceraDto.cantFilas = CabeceraDto.Detalle.Count;

                return CabeceraDto;
            }
        }
    }
}
