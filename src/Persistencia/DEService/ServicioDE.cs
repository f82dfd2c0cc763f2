/*
 * Reads the header, detail and associated-document rows for a list of document codes from the
 * context sets of the three type arguments, without change tracking. Subclasses reuse the
 * protected context for their own extra queries, as NotaRemision does. Each method matches rows on
 * their trimmed ID_DE.
 */
using FE.Schema.DE.EnvioDE;
using Microsoft.EntityFrameworkCore;

namespace Persistencia.DEService;

/// <summary>
/// Datos de los documentos electronicos a enviar, leidos de las vistas de ElrivoContext por codigo de documento (ID_DE)
/// </summary>
public class ServicioDE<TCabecera, TDetalle, TDocumento>
    where TCabecera : DE_Request.Cabecera where TDetalle : DE_Request.Detalle where TDocumento : DE_Request.DocumentoAsociado
{
    protected readonly ElrivoContext context;

    public ServicioDE(ElrivoContext context)
    {
        this.context = context;
    }

    public Task<List<TCabecera>> GetCabecera(List<string> codigos, CancellationToken cancellationToken)
    {
        // The stored ID_DE is trimmed but the codes are not, so a blank-padded column value still
        // matches an exact code, while a code carrying its own spaces matches nothing. An empty
        // code list gives an empty result.
        return context.Set<TCabecera>().AsNoTracking().Where(c => codigos.Contains(c.ID_DE.Trim())).ToListAsync(cancellationToken);
    }

    public Task<List<TDetalle>> GetDetalle(List<string> codigos, CancellationToken cancellationToken)
    {
        return context.Set<TDetalle>().AsNoTracking().Where(d => codigos.Contains(d.ID_DE.Trim())).ToListAsync(cancellationToken);
    }

    public Task<List<TDocumento>> GetDocumentosAsociados(List<string> codigos, CancellationToken cancellationToken)
    {
        return context.Set<TDocumento>().AsNoTracking().Where(d => codigos.Contains(d.ID_DE.Trim())).ToListAsync(cancellationToken);
    }
}
