/*
 * Checks each counted product before insertion and returns one verdict per line instead of
 * throwing for bad lines. Two queries load the apertura and product keys assigned to the user and
 * those already inventoried, limited to the aperturas named in the request. Each line is then
 * matched against both lists in memory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dominio;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Persistencia;

namespace Aplicacion.Inventario
{
    /// <summary>
    /// Revisa, antes de insertar el inventario, cada producto contado: que este asignado al controlador,
    /// que no este ya inventariado en la apertura y que la cantidad no sea negativa
    /// </summary>
    public class ValidarPreinsercion
    {
        public class EjecutaValidarPreinsercion : IRequest<List<Resultado>>
        {
            public List<V_LISTAINVENTARIOPORCONTROLADOR> productos { get; set; }
            public string codusuario { get; set; }
            public string ID { get; set; }
        }

        public class Resultado
        {
            public decimal CODPRODUCTO { get; set; }
            public string DESPRODUCTO { get; set; }
            public decimal CANTIDAD { get; set; }
            public bool VALIDO { get; set; }
            public string MENSAJE { get; set; }
        }

        public class Manejador : IRequestHandler<EjecutaValidarPreinsercion, List<Resultado>>
        {
            private readonly ValdeRelDBContext context;

            public Manejador(ValdeRelDBContext context)
            {
                this.context = context;
            }

            public async Task<List<Resultado>> Handle(EjecutaValidarPreinsercion request, CancellationToken cancellationToken)
            {
                Apertura.ValidarProductos(request.productos);
                // decimal.Parse uses the current culture and throws on a null or non-numeric
                // codusuario.
                decimal codusuario = decimal.Parse(request.codusuario);
                // Every line's apertura goes through Apertura.Validar, so one blank number rejects
                // the whole request with a 400; the trimmed numbers are deduplicated for the
                // Contains filter.
                var aperturas = request.productos.Select(p => Apertura.Validar(p.NUMAPERTURA)).Distinct().ToList();
                var asignados = await context.V_ListaInventarioPorControlador.Where(p => aperturas.Contains(p.NUMAPERTURA.Trim()) && p.CODUSUARIO == codusuario)
                                    .Select(p => new { NUMAPERTURA = p.NUMAPERTURA.Trim(), p.CODPRODUCTO }).ToListAsync(cancellationToken);
                var inventariados = await context.V_ProductosInventariados.Where(p => aperturas.Contains(p.NUMAPERTURA.Trim()))
                                    .Select(p => new { NUMAPERTURA = p.NUMAPERTURA.Trim(), p.CODPRODUCTO }).ToListAsync(cancellationToken);
                var resultados = new List<Resultado>();
                foreach (var producto in request.productos)
                {
                    // The anonymous type has the same property names, types and order as the query
                    // projections, so Contains compares by value: a line with apertura " A1 " and
                    // product 5 matches a loaded key ("A1", 5).
                    var clave = new { NUMAPERTURA = producto.NUMAPERTURA.Trim(), producto.CODPRODUCTO };
                    bool asignado = asignados.Contains(clave);
                    bool inventariado = inventariados.Contains(clave);
                    // The first failing check decides the message: an unassigned product reports
                    // that even if its quantity is negative, and a quantity of 0 passes.
                    string mensaje = !asignado ? "Producto no asignado al controlador"
                                   : inventariado ? "Producto ya inventariado en la apertura"
                                   : producto.CANTIDAD < 0 ? "Cantidad no valida"
                                   : "OK";
                    resultados.Add(new Resultado
                    {
                        CODPRODUCTO = producto.CODPRODUCTO,
                        DESPRODUCTO = producto.DESPRODUCTO,
                        CANTIDAD = producto.CANTIDAD,
                        VALIDO = mensaje == "OK",
                        MENSAJE = mensaje
                    });
                }
                // Results keep the input order, and a product sent twice gets two entries.
                return resultados;
            }
        }
    }
}
