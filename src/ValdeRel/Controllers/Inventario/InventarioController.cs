/*
 * Exposes inventory endpoints under api/Inventario and forwards each request through MediatR,
 * returning whatever result the handler produces. Read actions take an opening number
 * (numapertura) and sometimes a product code or barcode from request headers. Write actions also
 * take a product list from the body and add the caller's user code, read from the Name claim.
 * Insert and modify requests additionally carry the DefaultConnection connection string, so those
 * handlers receive it as a field rather than having it injected.
 */
using Dominio;
using Aplicacion;
using Aplicacion.Inventario;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using Persistencia;
using System.Security.Claims;

namespace ValdeRel.Controllers.Inventario
{
    /// <summary>
    /// The [Controller] token resolves to the class name without its Controller suffix, giving the
    /// base path api/Inventario.
    /// </summary>
    [Route("api/[Controller]")]
    [ApiController]
    public class InventarioController : ControllerBase
    {
        /// <summary>
        /// Used only to read the DefaultConnection string for the insert and modify handlers.
        /// </summary>
        private readonly IConfiguration configuration;

        /// <summary>
        /// The mediator goes to the base class, and every action below sends its request through
        /// the inherited mediator member.
        /// </summary>
        public InventarioController(IMediator mediator, IConfiguration configuration) : base(mediator)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// With no template, this answers GET api/Inventario itself.
        /// </summary>
        [HttpGet]

        public async Task<ActionResult<List<V_LISTAINVENTARIOPORCONTROLADOR>>> GetListaProductos(

            [FromHeader] string numapertura)
        {
            string codUsuario = string.Empty;
            // The user code comes from the Name claim of the authenticated identity, and it is
            // left untouched when the identity is not a ClaimsIdentity.
            if (HttpContext.User.Identity is ClaimsIdentity identity)
            {
                codUsuario = identity.FindFirst(ClaimTypes.Name).Value;
            }
            // Here the claim is parsed as decimal, while the write actions parse it as long and
            // Validar passes it on as text.
            return await mediator.Send(new ProductoApertura.EjecutaProductoApertura
            {
                codUsuario = decimal.Parse(codUsuario),
                numapertura = numapertura
            });
        }


        /// <summary>
        /// The route template ends in xd, and clients must use it exactly as written.
        /// </summary>
        [HttpGet("ProductosInventariadosxd")]
        public async Task<ActionResult<List<V_PRODUCTOSINVENTARIADOS>>> GetProductosInventariados(

            [FromHeader] string numapertura)
        {
            return await mediator.Send(new ProductosInventariados
            {
                NumApertura = numapertura
            });
        }

        [HttpGet("ProductosInventarioAperturaxd")]
        public async Task<ActionResult<List<V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA>>> GetProductosInventarioApertura(
            [FromHeader] string numapertura,[FromHeader] int codproducto)
        {
            return await mediator.Send(new ProductosInventarioApertura
            {
                NumApertura = numapertura,
                CodProducto = codproducto
            });
        }

        [HttpGet("Inventario_x_Apertura")]
        public async Task<ActionResult<List<V_LISTAINVENTARIO_APERTURA>>> GetInventarioPorApertura(
            [FromHeader] string numapertura)
        {
            return await mediator.Send(new ListaInventarioPorApertura
            {
                NumApertura = numapertura
            });
        }
        /// <summary>
        /// Shares its name with the overload below, and the two are told apart only by their route
        /// templates.
        /// </summary>
        [HttpGet("Consulta")]
        public async Task<ActionResult<V_CONSULTALISTAINVENTARIO>> ConsultaProducto(
            [FromHeader] string numapertura)
        {
            return await mediator.Send(new ConsultaApertura.EjecutaConsultaApertura
            {
                numapertura = numapertura
            });
        }

        [HttpGet("Consulta/Producto")]
        public async Task<ActionResult<List<V_PRODUCTO_INVENTARIO_APERTURA>>> ConsultaProducto(
            [FromHeader] string numapertura
            ,[FromHeader] string codigobarra)
        {
            return await mediator.Send(new ConsultaApertura.EjecutaConsultaAperturaProducto
            {
                numapertura = numapertura,
                codigobarra = codigobarra
            });
        }

        /// <summary>
        /// Sends the same request type as Consulta/Producto but leaves codigobarra at its default,
        /// so the handler receives only the opening number.
        /// </summary>
        [HttpGet("Consultar")]

        public async Task<ActionResult<List<V_PRODUCTO_INVENTARIO_APERTURA>>> Consultar(
    
            [FromHeader] string numapertura)
        {
            return await mediator.Send(new ConsultaApertura.EjecutaConsultaAperturaProducto
            {
                numapertura = numapertura,
            });
        }

        [HttpPost("Validar")]
        public async Task<ActionResult<List<ValidarPreinsercion.Resultado>>> ValidarPreinsercion(
            List<V_LISTAINVENTARIOPORCONTROLADOR> productos, [FromHeader] string ID)
        {
            // The user code stays a string here because the request's codusuario field takes it
            // unparsed.
            string codUsuario = string.Empty;
            if (HttpContext.User.Identity is ClaimsIdentity identity)
            {
                codUsuario = identity.FindFirst(ClaimTypes.Name).Value;
            }

            // The ID header is passed through to the handler alongside the products and the user
            // code.
            return await mediator.Send(new ValidarPreinsercion.EjecutaValidarPreinsercion
            {
                productos = productos,
                codusuario = codUsuario,
                ID = ID
            });
        }

        [HttpPost]
        public async Task<ActionResult<string>> ConfirmarInsercion(
            List<V_LISTAINVENTARIOPORCONTROLADOR> productos, [FromHeader] decimal codsucursal,
            [FromHeader] decimal codcomprobante, [FromHeader] string IP, [FromHeader] string ID)
        {
            // Starts at 0 and is replaced only when a ClaimsIdentity is present.
            long codUsuario = 0;
            if (HttpContext.User.Identity is ClaimsIdentity identity)
            {
                codUsuario = long.Parse(identity.FindFirst(ClaimTypes.Name).Value);
            }
            // Creates inventory from the posted list, and unlike the PUT below it passes ID
            // instead of numinventario.
            return await mediator.Send(new InsertarInventario.EjecutaInsertarInventario
            {
                productos = productos,
                codusuario = codUsuario,
                connection_string = configuration.GetConnectionString("DefaultConnection"),
                codcomprobante = codcomprobante,
                codsucursal = codsucursal,
                IP = IP,
               
                ID = ID
            });
        }
        /// <summary>
        /// Uses PUT on the base route and identifies the target record by the numinventario header.
        /// </summary>
        [HttpPut]
        public async Task<ActionResult<decimal>> ModificarInventario(
            List<V_LISTAINVENTARIOPORCONTROLADOR> productos, [FromHeader] decimal codsucursal,
            [FromHeader] decimal codcomprobante, [FromHeader] string IP, [FromHeader] string numinventario)
        {
            long codUsuario = 0;
            if (HttpContext.User.Identity is ClaimsIdentity identity)
            {
                codUsuario = long.Parse(identity.FindFirst(ClaimTypes.Name).Value);
            }
            return await mediator.Send(new InsertarInventario.ModificarInventario
            {
                productos = productos,
                codusuario = codUsuario,
                connection_string = configuration.GetConnectionString("DefaultConnection"),
                numinventario = numinventario,
                codcomprobante = codcomprobante,
                codsucursal = codsucursal,
                IP = IP
            });
        }

        [HttpPut("MODIFICAR_INVENTARIO_NUEVO")]
        public async Task<ActionResult<object>> ModificarInventario_Nuevo(
            List<MODELO_DE_ACTUALIZACION_INVENTARIO> lista_modificaciones, [FromHeader] string numapertura)
        {
            // The handler returns a string, which is wrapped below in an anonymous object so the
            // JSON body carries it under a resultado property.
            string resultado = await mediator.Send(new ModificacionInventarioProducto.EjecutaModificacionInventarioProducto
            {
                lista_modificaciones = lista_modificaciones,
                numapertura = numapertura,
                connectionString = configuration.GetConnectionString("DefaultConnection")
            });

            return Ok(new { resultado });
        }
    }
}
