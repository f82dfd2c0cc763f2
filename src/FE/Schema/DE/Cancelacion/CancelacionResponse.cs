/*
 * Reuses every DE_Response field as is and adds no members of its own.
 */
using FE.Schema.DE.EnvioDE;

namespace FE.Schema.DE.Cancelacion
{
    public class CancelacionResponse : DE_Response
    {

    }
}
