/*
 * Sends debit notes to the electronic document web service and queries their state, through two
 * nested MediatR request/handler pairs. Sending loads header, line and associated-document rows,
 * attaches them to each header by ID_DE, submits the batch with SendDTE, and saves one
 * pending-response row and one history row per document under a single operation ID. Querying
 * reads one header from the view and fetches the matching documents. It stores signed XML for
 * approved ones once per CDC, and copies each returned state onto the history row with that CDC.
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
    public class NotaDebito
    {
        public NotaDebito()
        {
        }

        /// <summary>
        /// The handler rejects a null list, but it does not check for an empty list, which goes
        /// straight to the service calls.
        /// </summary>
        public class SendNotaDebito : IRequest<List<DE_Response>>
        {
            public List<string> codigoNotaDebito { get; set; }
        }

        public class SendNotaDebitosHandler : IRequestHandler<SendNotaDebito, List<DE_Response>>
        {
            private readonly ElrivoContext context;
            private readonly Persistencia.DEService.NotaDebito NotaDebitoService;
            public SendNotaDebitosHandler (ElrivoContext context, Persistencia.DEService.NotaDebito NotaDebitoService)
            {
                this.context = context;
                this.NotaDebitoService = NotaDebitoService;
            }

            /// <summary>
            /// Nothing is added to the context until SendDTE answers, so a failure in any earlier
            /// call leaves no rows behind. Pending and history rows are then written together by
            /// one SaveChangesAsync.
            /// </summary>
            public async Task<List<DE_Response>> Handle(SendNotaDebito request, CancellationToken cancellationToken)
            {
                if (request.codigoNotaDebito == null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Debe de ingresar el codigo de NotaDebito");
                }

                var rs = await NotaDebitoService.GetCabecera(request.codigoNotaDebito, cancellationToken);
                var detalle = await NotaDebitoService.GetDetalle(request.codigoNotaDebito, cancellationToken);
                var documentoAsociado = await NotaDebitoService.GetDocumentosAsociados(request.codigoNotaDebito, cancellationToken);

                // One operation ID covers the whole batch. Sending three codes yields three
                // pending rows and three history rows, all with the same OperationID.
                var OperationID = Guid.NewGuid();

                var pendiente = new List<FE.Dominio.TABLAS.DE_PENDIENTE_RESPUESTA>();
                var historico = new List<FE.Dominio.TABLAS.HISTORICO_ENVIO>();

                // Recorremos los registros y llenamos la información para el tag DE
                foreach (var item in rs)
                {
                    // Matching is exact on ID_DE, so a header with no matching rows gets an empty
                    // list rather than null.
                    item.detalle = detalle.Where(d => d.ID_DE.Equals(item.ID_DE)).ToList();
                    item.documentos = documentoAsociado.Where(d => d.ID_DE.Equals(item.ID_DE)).ToList();

                    // Prepara los registros pendientes de respuesta e histórico con los datos del DE
                    pendiente.Add(new FE.Dominio.TABLAS.DE_PENDIENTE_RESPUESTA { OperationID = OperationID }.SetDE(item));
                    historico.Add(new FE.Dominio.TABLAS.HISTORICO_ENVIO { OperationID = OperationID }.SetDE(item));
                }

                // Convertimos el resultado a IEnumerable
                IEnumerable<FE.Dominio.VISTAS.V_NOTADEBITO.V_NOTADEBITO_CABECERA> return_value = rs;

                // Enviamos los documentos electrónicos a partir de los datos de la cabecera
                var de_Response = await FE.Ws.Envio.DE.SendDTE(return_value, OperationID.ToString());

                // Actualiza los registros pendientes de respuesta e histórico con el CDC devuelto por SIFEN
                pendiente = FE.Dominio.TABLAS.DE_PENDIENTE_RESPUESTA.SetCDC(de_Response, pendiente);
                historico = FE.Dominio.TABLAS.HISTORICO_ENVIO.SetCDC(de_Response, historico);

                await context.DE_PENDIENTE_RESPUESTA.AddRangeAsync(pendiente, cancellationToken);
                await context.HISTORICO_ENVIO.AddRangeAsync(historico, cancellationToken);
                await context.SaveChangesAsync(cancellationToken);

                return de_Response;
            }
        }

        public class ConsultarNotaDebito : IRequest<ConsultaDE_Response>
        {
            public string? codigoNotaDebito { get; set; }
        }

        public class ConsultarNotaDebitosHandler : IRequestHandler<ConsultarNotaDebito, ConsultaDE_Response>
        {
            private readonly ElrivoContext context;
            private readonly Persistencia.DEService.NotaDebito NotaDebitoService;
            public ConsultarNotaDebitosHandler (ElrivoContext context, Persistencia.DEService.NotaDebito NotaDebitoService)
            {
                this.context = context;
                this.NotaDebitoService = NotaDebitoService;
            }

            public async Task<ConsultaDE_Response> Handle(ConsultarNotaDebito request,
            CancellationToken cancellationToken)
            {
                if (request.codigoNotaDebito is null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "Debe de ingresar el codigo de NotaDebito");
                }

                // ID_DE is trimmed before comparing, so stored padding does not prevent a match.
                // Only the first matching header is used.
                var cabecera = await context.V_NOTADEBITO_CABECERA.AsNoTracking().Where(vf => request.codigoNotaDebito.Equals(vf.ID_DE.Trim())).FirstOrDefaultAsync(cancellationToken);

                if (cabecera is null)
                {
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "No se han podido encontrar los datos de la NotaDebito.");
                }

                var resultado = await FE.Ws.Envio.DE.ConsultarDTE(6, cabecera.numeroComprobante, cabecera.timbrado, cabecera,string.Empty);

                if(resultado == null) 
                { 
                    throw new ManejadorExcepcion(HttpStatusCode.BadRequest, "No se han podido recuperar los datos");
                }

                foreach(var de in resultado)
                {
                    // History is looked up by CDC. Without a match, a new GUID becomes the
                    // operation ID for the CDC query and the stored record, and no history row is
                    // updated.
                    var Historico = await context.HISTORICO_ENVIO.AsNoTracking().Where(h => h.CDC.Equals(de.codigoControl)).FirstOrDefaultAsync(cancellationToken);
                    var OperationID = Historico != null ? Historico.OperationID.ToString() : Guid.NewGuid().ToString();

                    // The state is lowered and searched as a substring, so "Aprobado" and any
                    // longer state containing "aprobado" both count as approved.
                    if(de.estado.ToLower().Contains("aprobado"))
                    {
                        FE.Dominio.TABLAS.NotaDebitoDE notaDebitoDE = new();
                        var consultaCDC = await FE.Ws.Envio.DE.ConsultarCDC(de.codigoControl, cabecera, OperationID);

                        notaDebitoDE.OperationID = Guid.Parse(OperationID);
                        notaDebitoDE.CDC = de.codigoControl;
                        notaDebitoDE.FECGRA = DateTime.Now;
                        notaDebitoDE.Codigo = request.codigoNotaDebito;

                        // The signed XML is stored only when the CDC query returned at least one
                        // receipt and no debit note record has this CDC yet, so repeating the
                        // query adds no duplicate. The first receipt's XML is the one kept.
                        if (consultaCDC != null && consultaCDC.Comprobantes != null && consultaCDC.Comprobantes.Length > 0 && await context.NOTADEBITODE.AsNoTracking().Where(v => v.CDC.Equals(de.codigoControl)).Select(v => v.Codigo).FirstOrDefaultAsync(cancellationToken) == null) {
                            notaDebitoDE.XML_FIRMADO = consultaCDC.Comprobantes[0].xmlContent;
                            await context.NOTADEBITODE.AddAsync(notaDebitoDE, cancellationToken);
                        }
                    }

                    // The history row was read untracked, so Update attaches it and marks it
                    // modified with the returned result.
                    if (!OperationID.Equals(string.Empty) && Historico != null)
                    {
                        Historico.DESCRIPCION_RESULTADO = de.descripcionResultado;
                        Historico.ESTADO = de.estado;
                        context.HISTORICO_ENVIO.Update(Historico);
                    }

                    // Saving happens once per returned document, so rows saved for earlier
                    // documents remain if a later iteration throws.
                    await context.SaveChangesAsync(cancellationToken);
                }

                return new ConsultaDE_Response
                {
                    DE_List = resultado.ToArray()
                };
            }
        }
    }
}
