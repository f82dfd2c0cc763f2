/*
 * Exception carrying an HTTP status code and an optional payload of any type; the base message is
 * not set, so the text lives in Errores.
 */
using System;
using System.Net;

namespace Aplicacion.ManejadorError
{
    public class ManejadorExcepcion : Exception
    {
        public HttpStatusCode Codigo { get; }
        public Object Errores { get; }
        public ManejadorExcepcion(HttpStatusCode codigo, Object errores = null)
        {
            this.Codigo = codigo;
            this.Errores = errores;
        }
    }
}
