/*
 * Sends delivery notes to the electronic document web service and queries their state, through two
 * nested MediatR request/handler pairs. Sending loads header, line, associated-document and
 * delivery data rows, attaches them to each header by ID_DE, submits the batch with SendDTE, and
 * saves one pending-response row and one history row per document under one shared operation ID.
 * Querying reads one header from the view and fetches matching documents with ConsultarDTE. It
 * stores signed XML for approved ones once per CDC in RemisionDE, and copies each returned state
 * onto the history row with that CDC.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using FE.Schema.DE.EnvioDE;
using Persistencia;
using Persistencia.DEService;
using static FE.Schema.DE.ConsultaDE.ConsultaDE_Response;
using FE.Schema.DE.ConsultaDE;
using Aplicacion.ManejadorError;

namespace Aplicacion.DE
{
    public class NotaRemision
    {
        public NotaRemision()
        {
        }

        /// <summary>
        /// Only a null list is rejected. An empty list is passed unchanged to all four service
        /// calls.
        /// </summary>
        public class SendNotaRemision : IRequest<List<DE_Response>>
        {
            public List<string> codigoNotaRemision { get; set; }
        }

        public class SendNotaRemisionsHandler : IRequestHandler<SendNotaRemision, List<DE_Response>>
        {
            private readonly ElrivoContext context;
            private readonly Persistencia.DEService.NotaRemision NotaRemisionService;
            public SendNotaRemisionsHandler (ElrivoContext context, Persistencia.DEService.NotaRemision NotaRemisionService)
            {
                this.context = context;
                this.NotaRemisionService = NotaRemisionService;
            }

            public async Task<List<DE_Response>> Handle(SendNotaRemision request, CancellationToken cancellationToken)
            {
                if (request.codigoNotaRemision == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Debe de ingresar el codigo de NotaRemision");
                }

                var rs = await NotaRemisionService.GetCabecera(request.codigoNotaRemision, cancellationToken);
                var detalle = await NotaRemisionService.GetDetalle(request.codigoNotaRemision, cancellationToken);
                var documentoAsociado = await NotaRemisionService.GetDocumentosAsociados (request.codigoNotaRemision, cancellationToken);
                var datosRemision = await NotaRemisionService.GetDatosRemision (request.codigoNotaRemision, cancellationToken);

                // The whole batch shares this operation ID. Two codes sent together give two
                // pending rows and two history rows carrying the same value.
                var OperationID = Guid.NewGuid();

                var pendiente = new List<FE.Dominio.TABLAS.DE_PENDIENTE_RESPUESTA>();
                var historico = new List<FE.Dominio.TABLAS.HISTORICO_ENVIO>();

                // Recorremos los registros y llenamos la información para el tag DE
                foreach (var item in rs)
                {
                    item.detalle = detalle.Where(d => d.ID_DE.Equals(item.ID_DE)).ToList();
                    item.documentos = documentoAsociado.Where(d => d.ID_DE.Equals(item.ID_DE)).ToList();
                    // Each document takes only the first delivery data row with its ID_DE, and
                    // gets null when none exists. Lines and associated documents instead become
                    // lists that are empty when nothing matches.
                    item.datosRemision = datosRemision.Where(d => d.ID_DE.Equals(item.ID_DE)).FirstOrDefault();

                    // Prepara los registros pendientes de respuesta e histórico con los datos del DE
                    pendiente.Add(new FE.Dominio.TABLAS.DE_PENDIENTE_RESPUESTA { OperationID = OperationID }.SetDE(item));
                    historico.Add(new FE.Dominio.TABLAS.HISTORICO_ENVIO { OperationID = OperationID }.SetDE(item));
                }

                // Convertimos el resultado a IEnumerable
                IEnumerable<FE.Dominio.VISTAS.V_NOTAREMISION.V_NOTAREMISION_CABECERA> return_value = rs;

                // Enviamos los documentos electrónicos a partir de los datos de la cabecera
                var de_Response = await FE.Ws.Envio.DE.SendDTE(return_value, OperationID.ToString());

                // Actualiza los registros pendientes de respuesta e histórico con el CDC devuelto por SIFEN
                pendiente = FE.Dominio.TABLAS.DE_PENDIENTE_RESPUESTA.SetCDC(de_Response, pendiente);
                historico = FE.Dominio.TABLAS.HISTORICO_ENVIO.SetCDC(de_Response, historico);
                
                await context.DE_PENDIENTE_RESPUESTA.AddRangeAsync(pendiente, cancellationToken);
                await context.HISTORICO_ENVIO.AddRangeAsync(historico, cancellationToken);
                // Pending and history rows are written in one SaveChangesAsync after the web
                // service has answered, so a failure in any earlier step persists nothing.
                await context.SaveChangesAsync(cancellationToken);

                return de_Response;
            }
        }

        public class ConsultarNotaRemision : IRequest<ConsultaDE_Response>
        {
            public string? codigoNotaRemision { get; set; }
        }

        public class ConsultarNotaRemisionsHandler : IRequestHandler<ConsultarNotaRemision, ConsultaDE_Response>
        {
            private readonly ElrivoContext context;
            private readonly Persistencia.DEService.NotaRemision NotaRemisionService;
            public ConsultarNotaRemisionsHandler (ElrivoContext context, Persistencia.DEService.NotaRemision NotaRemisionService)
            {
                this.context = context;
                this.NotaRemisionService = NotaRemisionService;
            }

            public async Task<ConsultaDE_Response> Handle(ConsultarNotaRemision request,
            CancellationToken cancellationToken)
            {
                if (request.codigoNotaRemision is null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Debe de ingresar el codigo de NotaRemision");
                }

                // ID_DE is trimmed before the comparison, so padded values still match the code.
                // The first match wins and is read without tracking.
                var cabecera = await context.V_NOTAREMISION_CABECERA.AsNoTracking().Where(vf => request.codigoNotaRemision.Equals(vf.ID_DE.Trim())).FirstOrDefaultAsync(cancellationToken);

                if (cabecera is null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "No se han podido encontrar los datos de la NotaRemision.");
                }

                // The header's receipt number, its timbrado and the header itself are passed to
                // the query, together with the literal 7 and an empty string.
                var resultado = await FE.Ws.Envio.DE.ConsultarDTE(7, cabecera.numeroComprobante, cabecera.timbrado, cabecera,string.Empty);

                if(resultado == null) 
                { 
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "No se han podido recuperar los datos");
                }

                foreach(var de in resultado)
                {
                    // History is found by CDC. When there is none, a newly generated GUID serves
                    // as operation ID for the CDC query and the RemisionDE record, and no history
                    // row gets updated.
                    var Historico = await context.HISTORICO_ENVIO.AsNoTracking().Where(h => h.CDC.Equals(de.codigoControl)).FirstOrDefaultAsync(cancellationToken);
                    var OperationID = Historico != null ? Historico.OperationID.ToString() : Guid.NewGuid().ToString();

                    // The state is lowered and checked as a substring, so any state containing
                    // "aprobado" in any casing is treated as approved.
                    if(de.estado.ToLower().Contains("aprobado"))
                    {
                        FE.Dominio.TABLAS.RemisionDE RemisionDE = new();
                        var consultaCDC = await FE.Ws.Envio.DE.ConsultarCDC(de.codigoControl, cabecera, OperationID);

                        RemisionDE.OperationID = Guid.Parse(OperationID);
                        RemisionDE.CDC = de.codigoControl;
                        RemisionDE.FECGRA = DateTime.Now;
                        RemisionDE.Codigo = request.codigoNotaRemision;

                        // A record is added only if the CDC query returned at least one receipt
                        // and RemisionDE has no row with this CDC, so approved notes queried again
                        // are not stored twice. The XML of the first receipt is the one kept.
                        if (consultaCDC != null && consultaCDC.Comprobantes != null && consultaCDC.Comprobantes.Length > 0 && await context.RemisionDE.AsNoTracking().Where(v => v.CDC.Equals(de.codigoControl)).Select(v => v.Codigo).FirstOrDefaultAsync(cancellationToken) == null) {
                            RemisionDE.XML_FIRMADO = consultaCDC.Comprobantes[0].xmlContent;
                            await context.RemisionDE.AddAsync(RemisionDE, cancellationToken);
                        }
                    }

                    if (!OperationID.Equals(string.Empty) && Historico != null)
                    {
                        Historico.DESCRIPCION_RESULTADO = de.descripcionResultado;
                        Historico.ESTADO = de.estado;
                        // Because the row was loaded untracked, Update attaches it and marks every
                        // property modified.
                        context.HISTORICO_ENVIO.Update(Historico);
                    }

                    // Each document's changes are saved in their own SaveChangesAsync, so earlier
                    // documents stay saved if a later one fails.
                    await context.SaveChangesAsync(cancellationToken);
                }

                // Every document the web service returned is echoed back, approved or not.
                return new ConsultaDE_Response
                {
                    DE_List = resultado.ToArray()
                };
            }
        }
    }
}
