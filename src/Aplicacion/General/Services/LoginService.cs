/*
 * Checks a user's credentials, turns the session data into a signed JWT and reads the user's menu
 * rows, running the stored procedures through Conexion with arguments by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using Aplicacion.General.Models;
using Datos;
using Microsoft.Extensions.Configuration;

namespace Aplicacion.General.Services
{
    /// <summary>
    /// En esta clase estan los metodos del inicio de sesion y del menu del usuario
    /// </summary>
    public class LoginService
    {
        internal Conexion Con { get; set; }
        internal IConfiguration Configuracion { get; set; }

        public LoginService(Conexion con, IConfiguration configuracion)
        {
            this.Con = con;
            this.Configuracion = configuracion;
        }

        public DatosSesion login(LoginRequest sesion)
        {
            // Only the first returned row counts; when no row comes back the credentials were
            // rejected, and an Exception is thrown instead of returning null.
            return Con.EjecutarSP<DatosSesion>("[General].[paCon_LoginUsuario]", sesion.usuario, sesion.clave).FirstOrDefault()
                ?? throw new Exception("Usuario y/o contraseña incorrectos");
        }

        public string GenerarTokenJWT(DatosSesion usuario)
        {
            var claims = new[]
            {
                new Claim("docNumId", usuario.docNumId),
                new Claim("persNombre", usuario.persNombre),
                new Claim("persPaterno", usuario.persPaterno),
                new Claim("persMaterno", usuario.persMaterno),
            };
            // TokenManager.Firmar signs the token for 8 hours with the JWT settings; only the
            // token text is returned, not its expiry.
            return new Seguridad.TokenManager(Configuracion).Firmar(claims).Token;
        }

        public IEnumerable<Menu> GetMenu(string sistema, string docNumId, int aplicacion)
        {
            // Rows come back flat, each pointing to its parent through padre;
            // Utilitarios.generarMenu can nest them.
            return Con.EjecutarSP<Menu>("[General].[paList_MenuUsuario]", sistema, docNumId, aplicacion);
        }
    }
}
