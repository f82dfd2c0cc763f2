using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;

namespace Seguridad
{
    /// <summary>
    /// Genera los token JWT del API con la configuracion JWT (Issuer, Audience, ClaveSecreta)
    /// </summary>
    public class TokenManager
    {
        private readonly IConfiguration configuracion;

        public TokenManager(IConfiguration configuracion)
        {
            this.configuracion = configuracion;
        }

        /// <summary>
        /// Token del usuario (codigo en ClaimTypes.Name) con su rol
        /// </summary>
        public TokenDatos GenerateToken(string id, string rol)
        {
            return Firmar(new[] { new Claim(ClaimTypes.Name, id), new Claim(ClaimTypes.Role, rol) });
        }

        /// <summary>
        /// Token firmado con los claims indicados, valido por 8 horas
        /// </summary>
        public TokenDatos Firmar(IEnumerable<Claim> claims)
        {
            // The expiry is in UTC. A token issued at 10:00 UTC expires at 18:00 UTC.
            var expira = DateTime.UtcNow.AddHours(8);
            // Startup validates incoming tokens with this same key, Issuer and Audience, so a
            // change must be made in both places.
            var clave = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuracion["JWT:ClaveSecreta"]));
            var token = new JwtSecurityToken(
                issuer: configuracion["JWT:Issuer"],
                audience: configuracion["JWT:Audience"],
                claims: claims,
                expires: expira,
                signingCredentials: new SigningCredentials(clave, SecurityAlgorithms.HmacSha256));
            return new TokenDatos { Token = new JwtSecurityTokenHandler().WriteToken(token), Expires = expira };
        }
    }

    public class TokenDatos
    {
        public string Token { get; set; }
        public DateTime Expires { get; set; }
    }
}
