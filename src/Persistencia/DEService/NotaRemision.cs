using Microsoft.EntityFrameworkCore;
using static FE.Dominio.VISTAS.V_NOTAREMISION;

namespace Persistencia.DEService;

/// <summary>
/// Datos de las notas de remision a enviar, con los datos del traslado
/// </summary>
public class NotaRemision : ServicioDE<V_NOTAREMISION_CABECERA, V_NOTAREMISION_DETALLE, V_NOTAREMISION_DOCUMENTOASOCIADO>
{
    public NotaRemision(ElrivoContext context) : base(context)
    {
    }

    public Task<List<V_NOTAREMISION_DATOSREMISION>> GetDatosRemision(List<string> codigos, CancellationToken cancellationToken)
    {
        // Only the view column is trimmed, so codigos must already be trimmed. An empty list
        // returns no rows, and the results are not tracked.
        return context.V_NOTAREMISION_DATOSREMISION.AsNoTracking().Where(d => codigos.Contains(d.ID_DE.Trim())).ToListAsync(cancellationToken);
    }
}
