/*
 * Logs a user in. The handler requires a username, password and serial, reads the serial view
 * through a raw query, and authenticates against the usuario table without the PRONET condition.
 * It then issues a token from TokenManager and requires the user to be linked to a Controlador
 * row. On success it returns the token, its expiry and the controller details; every failure
 * surfaces as ManejadorExcepcion with HTTP 400.
 */
using MediatR;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity;
using Persistencia;
using Dominio;
using Seguridad;
using Aplicacion.ManejadorError;
using System.Net;

namespace Aplicacion
{
    public class LoginUsuario
    {
        public LoginUsuario()
        {
        }

        public class EjecutaLoginUsuario : IRequest<LoginDTO>
        {
            public string username { get; set; }
            public string password { get; set; }
            public string serial { get; set; }
        }

        public class Manejador : IRequestHandler<EjecutaLoginUsuario, LoginDTO>
        {
            private readonly ValdeRelDBContext context;
            private readonly TokenManager tkManager;


            public Manejador(ValdeRelDBContext context, TokenManager tkManager)
            {
                this.context = context;
                this.tkManager = tkManager;
            }

            public async Task<LoginDTO> Handle(EjecutaLoginUsuario request, CancellationToken cancellationToken)
            {
                if (request.username == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo usuario(Requerido) no ingresado");

                }
                if (request.password == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo password(Requerido) no ingresado");
                }
                if (request.serial == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Campo serial(Requerido) no ingresado");
                }

                CryptoHelper.EncryptPassword(request.serial);

                // The raw SQL decodes the stored serial with dbo.fnLeeClave and trims numserial,
                // so the filter below can compare against the plain serial. Because the query is a
                // SELECT, EF composes that Where on top of it and runs it in the database.
                var serialSql = context.V_Serial
                    .FromSqlRaw("SELECT Rtrim(numserial)numserial, cast(dbo.fnLeeClave(Convert(varbinary(8000),serial)) as varchar(50)) as serial, estado from V_Serial");
                // The cancellation token is honoured here and in the controller lookup below.
                var serialRegistrado = await serialSql.Where(s => s.serial.Equals(request.serial)).AsNoTracking().FirstOrDefaultAsync(cancellationToken);

                var codUsuario = await Controles.UsuarioInventarioAsync(context, request.username, request.password);

                // Bad credentials stop the login before any token is generated.
                if (codUsuario == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Usuario y/o Contraseña incorrectos");
                }

                // The user code is passed as text, together with the name "Controlador".
                var tokenData = tkManager.GenerateToken(codUsuario.ToString(), "Controlador");
                var controlador = await context.Controlador.Where(c => c.USUARIO == codUsuario).FirstOrDefaultAsync(cancellationToken);

                // A valid user with no Controlador row is rejected, and the token created above is
                // not returned.
                if (controlador == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Usuario no esta enlazado con un controlador.");
                }

                // The controller description is trimmed of surrounding whitespace before it is
                // returned.
                return new LoginDTO
                {
                    codControlador = controlador.CODCONTROLADOR,
                    expires = tokenData.Expires,
                    token = tokenData.Token,
                    descripcion = controlador.DESCONTROLADOR.Trim()
                };
            }


        }
    }
}
