/*
 * Reverses a recorded payment. A MediatR request carries the invoice, transaction and credential
 * fields, and its handler checks that the required ones are present and short enough. It then
 * authenticates the caller through Controles.UsuarioValidoAsync, runs the
 * SP_ANULAR_COBRANZA_PRONET stored procedure, and returns the first row the procedure yields.
 * Missing fields and bad credentials surface as ManejadorExcepcion with HTTP 400, so the procedure
 * is reached only after every check has passed.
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

namespace Aplicacion
{
    public class AnularCobro
    {
        
        public AnularCobro()
        {
        }

        /// <summary>
        /// Every field arrives as a string, and a null field is treated as not supplied.
        /// </summary>
        public class EjecutaSP2 : IRequest<MovimientosResponse>
        {
            public string codServicio { get; set; }
            public string tipoTrx { get; set; }
            public string usuario { get; set; }
            public string password { get; set; }
            public string nroFactura { get; set; }
            public string codTransaccion { get; set; }
            public string codTransaccionAnular { get; set; }
        }

        public class Manejador : IRequestHandler<EjecutaSP2, MovimientosResponse>
        {
            /// <summary>
            /// The same injected context serves the credential lookup in Controles and the stored
            /// procedure call.
            /// </summary>
            private readonly ValdeRelDBContext context;

            public Manejador(ValdeRelDBContext context)
            {
                this.context = context;
            }

            public async Task<MovimientosResponse> Handle(EjecutaSP2 request, CancellationToken cancellationToken)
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
                if (request.tipoTrx == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo tipoTrx(Requerido) no ingresado");
                }
                if (request.nroFactura == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo nroFactura(Requerido) no ingresado");
                }
                if (request.codTransaccion == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo codTransaccion(Requerido) no ingresado");
                }
                // The length check runs after the null check above, so a missing code gets the
                // "required" message instead of failing on Length. Codes of up to 15 characters
                // pass.
                if (request.codTransaccion.Length > 15)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo codTransaccion debe ser menor o igual a 15");
                }
                if (request.codTransaccionAnular == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo codTransaccionAnular(Requerido) no ingresado");
                }
                if (request.codTransaccionAnular.Length > 15)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo codTransaccionAnular debe ser menor o igual a 15");
                }

                // -- Validacion de Usuario --
                var codUsuario = await Controles.UsuarioValidoAsync(context, request.usuario, request.password);

                // A null user code from the lookup counts as failed authentication, and one
                // message covers both an unknown user and a wrong password.
                if (codUsuario == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Usuario y/o Contraseña incorrectos");
                }

                // The call syntax depends on the provider: on PostgreSQL the procedure is selected
                // from as a function, otherwise it is run with Exec. FromSqlRaw turns the {0}..{4}
                // placeholders into parameters instead of pasting values into the text.
                var query = context.Database.IsNpgsql() ? "SELECT * FROM SP_ANULAR_COBRANZA_PRONET({0}, {1}, {2}, {3}, {4})" : "Exec SP_ANULAR_COBRANZA_PRONET {0}, {1}, {2}, {3}, {4}";

                // The argument order must match the procedure: invoice, user code, transaction
                // code, code to reverse, then transaction type. AsEnumerable keeps EF from
                // composing more SQL over the raw call, so FirstOrDefault runs in memory.
                var listado = context.movimientosResponse.FromSqlRaw(query, request.nroFactura, codUsuario.Value, request.codTransaccion, request.codTransaccionAnular, request.tipoTrx).AsNoTracking().AsEnumerable();

                // Returns null when the procedure produces no row; Task.FromResult only wraps the
                // already computed value.
                return await Task.FromResult(listado.FirstOrDefault());

            }

        }


    }
}
