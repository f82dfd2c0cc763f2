using MediatR;

namespace ValdeRel.Controllers
{
    /// <summary>
    /// Base de los controladores que envian sus pedidos por MediatR
    /// </summary>
    [Microsoft.AspNetCore.Mvc.ApiController]
    public abstract class ControllerBase : Microsoft.AspNetCore.Mvc.ControllerBase
    {
        /// <summary>
        /// Derived controllers send every request through this mediator instead of calling handlers
        /// directly.
        /// </summary>
        protected readonly IMediator mediator;

        protected ControllerBase(IMediator mediator)
        {
            this.mediator = mediator;
        }
    }
}
