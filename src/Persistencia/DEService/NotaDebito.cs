using static FE.Dominio.VISTAS.V_NOTADEBITO;

namespace Persistencia.DEService;

/// <summary>
/// Datos de las notas de debito a enviar
/// </summary>
public class NotaDebito : ServicioDE<V_NOTADEBITO_CABECERA, V_NOTADEBITO_DETALLE, V_NOTADEBITO_DOCUMENTOASOCIADO>
{
    /// <summary>
    /// Adds no queries of its own; the header, detail and linked-document reads all come from
    /// ServicioDE.
    /// </summary>
    public NotaDebito(ElrivoContext context) : base(context)
    {
    }
}
