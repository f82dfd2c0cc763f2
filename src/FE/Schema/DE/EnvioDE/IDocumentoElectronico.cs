/*
 * Declares three string-returning URI getters that each implementing document type must supply.
 */
namespace FE.Schema.DE.EnvioDE
{
    public interface IDocumentoElectronico
    {
        string GetAsyncURI();
        string GetConsultaURI();
        string GetConsultaCdcURI();
    }
}
