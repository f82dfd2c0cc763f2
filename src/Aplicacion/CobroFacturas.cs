/*
 * Records a payment against an invoice. The handler validates the required fields and the amount,
 * then authenticates the caller with Controles.UsuarioValidoAsync. It converts the amount from an
 * integer count of hundredths into a two-decimal string and runs SP_INSERTAR_COBRANZA_PRONET,
 * returning the first row the procedure produces. Each rejected field raises ManejadorExcepcion
 * with HTTP 400 before the credential lookup touches the database.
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
using Aplicacion.ManejadorError;
using System.Net;
using System.Globalization;
using Microsoft.VisualBasic;

namespace Aplicacion
{
    public class CobroFacturas
    {

        public CobroFacturas()
        {
        }

        /// <summary>
        /// All fields are strings as received; importe must hold a whole number, which is later
        /// read as hundredths of the currency unit.
        /// </summary>
        public class EjecutaSP : IRequest<MovimientosResponse>
        {
            public string codServicio { get; set; }
            public string tipoTrx { get; set; }
            public string usuario { get; set; }
            public string password { get; set; }
          
            public string nroFactura { get; set; }
            public string importe { get; set; }
            public string moneda { get; set; }
            public string medioPago { get; set; }
            public string codTransaccion { get; set; }
            public string fechaVencimiento { get; set; }

        }

        public class Manejador : IRequestHandler<EjecutaSP, MovimientosResponse>
        {
            private readonly ValdeRelDBContext context;

            public Manejador(ValdeRelDBContext context)
            {
                this.context = context;
            }

            public async Task<MovimientosResponse> Handle(EjecutaSP request, CancellationToken cancellationToken)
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
                if (request.nroFactura == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo nroFactura(Requerido) no ingresado");
                }
                if (request.importe == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo importe(Requerido) no ingresado");
                }
                // The amount must parse as a long and be positive. "1050" passes, while "10.50",
                // "-5", "0", or a value beyond the range of long all get the same message. The
                // parsed monto is reused below for formatting.
                if (!long.TryParse(request.importe, out long monto) || monto <= 0)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo importe debe ser mayor a 0");
                }
                if (request.moneda == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo moneda(Requerido) no ingresado");
                }
                if (request.medioPago == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo medioPago(Requerido) no ingresado");
                }
                if (request.codTransaccion == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo codTransaccion(Requerido) no ingresado");
                }
                // Up to 15 characters are accepted, and the null check above guarantees Length can
                // be read.
                if (request.codTransaccion.Length > 15)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo codTransaccion debe ser menor o igual a 15");
                }
                // Only presence is checked here; the string is passed unchanged to the procedure,
                // whatever its format.
                if (request.fechaVencimiento == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo fechaVencimiento(Requerido) no ingresado");
                }
                
                // -- Validacion de Usuario --
                var codUsuario = await Controles.UsuarioValidoAsync(context, request.usuario, request.password);

                if (codUsuario == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Usuario y/o Contraseña incorrectos");
                }

                
                // Turns hundredths into a fixed two-decimal string with a dot separator,
                // independent of server culture. For example, 1050 becomes 10.5, printed as
                // "10.50", and 5 becomes "0.05". Decimal division keeps the result exact.
                var importe = (monto / 100m).ToString("0.00", CultureInfo.InvariantCulture);

                // The provider-dependent call syntax matches the reversal: a SELECT from the
                // function on PostgreSQL, Exec otherwise, with the placeholders bound as
                // parameters.
                var query = context.Database.IsNpgsql() ? "SELECT * FROM SP_INSERTAR_COBRANZA_PRONET({0}, {1}, {2}, {3}, {4}, {5}, {6})" : "Exec SP_INSERTAR_COBRANZA_PRONET {0}, {1}, {2}, {3}, {4}, {5}, {6}";

                // Arguments follow the procedure's parameter order, which puts codTransaccion last
                // even though it sits earlier in the request. The amount is sent as the formatted
                // string, not the raw integer.
                var listado = context.movimientosResponse.FromSqlRaw(query,
                    request.nroFactura,
                    codUsuario.Value,
                    importe,
                    request.moneda,
                    request.medioPago,
                    request.fechaVencimiento,
                    request.codTransaccion).AsNoTracking().AsEnumerable();

                // Returns null when the procedure yields no row.
                return await Task.FromResult(listado.FirstOrDefault());

            }

        }


    }
}
