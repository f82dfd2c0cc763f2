/*
 * Request body that carries only the cdc of the document concerned.
 */
namespace FE.Schema.DE.Cancelacion
{
    public class CancelacionRequest
    {
        public string cdc { get; set; }
    }
}
