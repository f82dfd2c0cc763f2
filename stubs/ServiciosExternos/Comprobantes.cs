// Stand-in for the electronic-invoice API (SIFEN gateway) that the FE library calls under /comprobantes.
// It keeps in memory every document it receives, gives each one a 44-digit CDC built from the document's own fields
// (type, RUC, establishment, point, number, date, a security code from its content, a check digit), and answers the
// queries, cancellations and voidings from what it holds. RUCs come from servicios.json.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using static ServiciosExternos.Programa;

namespace ServiciosExternos
{
    public class Comprobantes
    {
        private class Documento
        {
            public string Cdc, Tipo, Timbrado, Numero, Fecha, Lote, Estado, Descripcion, Total;
            public JsonElement Contenido;
        }

        private readonly JsonElement datos;
        private readonly ConcurrentDictionary<string, Documento> documentos = new();
        private readonly ConcurrentDictionary<string, bool> inutilizados = new();
        private int lotes;

        public Comprobantes(JsonElement datos)
        {
            this.datos = datos;
        }

        public void Mapear(WebApplication app)
        {
            app.MapPost("/comprobantes/uploadasync", (JsonElement lista) =>
            {
                string lote = Interlocked.Increment(ref lotes).ToString("D10");
                return lista.EnumerateArray().Select(d => Recibir(d, lote)).ToList();
            });
            app.MapGet("/comprobantes/consultacomprobantetimbrado", (string comprobante, string timbrado, string tipoComprobante) =>
                documentos.Values.Where(d => d.Numero == comprobante && d.Timbrado == timbrado && d.Tipo == tipoComprobante).Select(Consulta).ToList());
            app.MapPost("/comprobantes/consultacdc", (string cdc) =>
                documentos.TryGetValue(cdc ?? "", out var d) ? new[] { Consulta(d) } : Array.Empty<object>());
            app.MapPost("/comprobantes/cancelar", (JsonElement lista) => lista.EnumerateArray().Select(Cancelar).ToList());
            app.MapPost("/comprobantes/inutilizar", (JsonElement lista) => lista.EnumerateArray().Select(Inutilizar).ToList());
            app.MapGet("/comprobantes/consultaruc", async (HttpRequest pedido) =>
            {
                string ruc = Texto((await JsonDocument.ParseAsync(pedido.Body)).RootElement, "numeroDocumento");
                long.TryParse(ruc, out long numero);
                return Buscar(datos.GetProperty("Ruc"), "numeroDocumento", numero.ToString()) is JsonElement r
                    ? Results.Json(new { codigoRespuesta = "0502", respuesta = "RUC encontrado", numeroDocumento = numero, razonSocial = Texto(r, "razonSocial"),
                        facturadorElectronico = Texto(r, "facturadorElectronico"), codigoEstado = Texto(r, "codigoEstado"), estado = Texto(r, "estado") })
                    : Results.Json(new { codigoRespuesta = "0500", respuesta = "RUC inexistente", numeroDocumento = numero });
            });
        }

        private object Recibir(JsonElement d, string lote)
        {
            string tipo = Texto(d, "tipoDocElectronico"), numero = Texto(d, "numeroComprobante"), timbrado = Texto(d, "timbrado");
            var partes = Regex.Match(numero ?? "", @"^(\d{3})-(\d{3})-(\d{7})$");
            bool conFecha = DateTime.TryParse(Texto(d, "fechaHora"), out var fecha);
            string motivo = tipo == null || !partes.Success || !conFecha
                ? "Documento incompleto: tipo, numero (EEE-PPP-NNNNNNN) y fecha son obligatorios"
                : inutilizados.ContainsKey($"{timbrado}|{tipo}|{numero}") ? "El numero del documento esta inutilizado" : null;
            if (motivo != null)
                return new { numeroComprobante = numero, estado = "Rechazado", estadoResultado = (short)0, descripcionResultado = motivo, numeroLote = lote };

            string cdc = Cdc(tipo, partes.Groups[1].Value, partes.Groups[2].Value, partes.Groups[3].Value, fecha, d.GetRawText());
            documentos[cdc] = new Documento
            {
                Cdc = cdc, Tipo = tipo, Timbrado = timbrado, Numero = numero, Fecha = fecha.ToString("yyyy-MM-ddTHH:mm:ss"), Lote = lote,
                Estado = "Aprobado", Descripcion = "Aprobado", Total = Texto(d, "total"), Contenido = d.Clone()
            };
            return new { numeroComprobante = numero, codigoControl = cdc, estado = "Aprobado", estadoResultado = (short)1, descripcionResultado = "Aprobado",
                numeroLote = lote, QR = $"Id={cdc}&dFeEmiDE={fecha:yyyy-MM-dd}&dTotGralOpe={Texto(d, "total")}" };
        }

        private object Cancelar(JsonElement pedido)
        {
            string cdc = Texto(pedido, "cdc");
            if (!documentos.TryGetValue(cdc ?? "", out var d))
                return new { codigoControl = cdc, estado = "Rechazado", estadoResultado = (short)0, descripcionResultado = "CDC inexistente" };
            if (d.Estado != "Aprobado")
                return new { numeroComprobante = d.Numero, codigoControl = cdc, estado = "Rechazado", estadoResultado = (short)0, descripcionResultado = "El documento ya fue cancelado" };
            d.Estado = "Cancelado";
            d.Descripcion = "Cancelado por evento del emisor";
            return new { numeroComprobante = d.Numero, codigoControl = cdc, estado = d.Estado, estadoResultado = (short)1, descripcionResultado = d.Descripcion };
        }

        private object Inutilizar(JsonElement pedido)
        {
            string timbrado = Texto(pedido, "timbrado"), tipo = Texto(pedido, "tipoDocElectronico"), numero = Texto(pedido, "numeroComprobante");
            var usado = documentos.Values.FirstOrDefault(d => d.Timbrado == timbrado && d.Tipo == tipo && d.Numero == numero);
            string descripcion = usado != null ? "Numero ya utilizado por el CDC " + usado.Cdc
                : !inutilizados.TryAdd($"{timbrado}|{tipo}|{numero}", true) ? "El numero ya estaba inutilizado" : null;
            return new
            {
                numeroComprobante = numero, numeroTimbrado = timbrado, tipoComprobante = tipo, numeroRuc = datos.GetProperty("RucEmisor").GetString(),
                estado = descripcion == null ? "Inutilizado" : "Rechazado", estadoResultado = descripcion == null ? "1" : "0",
                descripcionResultado = descripcion ?? "Numero inutilizado", fecha = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss")
            };
        }

        private object Consulta(Documento d)
        {
            var xml = new XElement("rDE", new XElement("DE", new XAttribute("Id", d.Cdc), Xml("gDatGral", d.Contenido).Elements()));
            return new
            {
                numeroComprobante = d.Numero, codigoControl = d.Cdc, numeroTimbrado = d.Timbrado, estado = d.Estado,
                estadoResultado = d.Estado == "Aprobado" ? "1" : "0", descripcionResultado = d.Descripcion, numeroLote = d.Lote,
                respuestaProcesoLote = "Lote procesado", tipoComprobante = d.Tipo, xmlContent = xml.ToString(SaveOptions.DisableFormatting),
                numeroRuc = datos.GetProperty("RucEmisor").GetString(), sendPost = "S", fecha = d.Fecha, montoTotal = d.Total, qr = "Id=" + d.Cdc
            };
        }

        /// <summary>
        /// El documento JSON como XML: un elemento por campo, uno por cada elemento de una lista
        /// </summary>
        private static XElement Xml(string nombre, JsonElement valor)
        {
            if (valor.ValueKind != JsonValueKind.Object)
                return new XElement(nombre, valor.ValueKind == JsonValueKind.String ? valor.GetString() : valor.GetRawText());
            return new XElement(nombre, valor.EnumerateObject().Where(p => p.Value.ValueKind != JsonValueKind.Null)
                .SelectMany(p => p.Value.ValueKind == JsonValueKind.Array ? p.Value.EnumerateArray().Select(e => Xml(p.Name, e)) : new[] { Xml(p.Name, p.Value) }));
        }

        private string Cdc(string tipo, string establecimiento, string punto, string numero, DateTime fecha, string contenido)
        {
            string ruc = datos.GetProperty("RucEmisor").GetString().PadLeft(8, '0');
            // The security code here is taken from a SHA-256 hash of the raw document JSON, so
            // resending identical content yields the same CDC and overwrites the stored entry. In
            // SIFEN, the nine-digit security code is a random number chosen by the issuer.
            string seguridad = (BitConverter.ToUInt32(SHA256.HashData(Encoding.UTF8.GetBytes(contenido))) % 1000000000).ToString("D9");
            // The contributor-type digit after the number and the emission-type digit after the
            // date are both fixed at 1 here. A real SIFEN CDC carries the issuer's contributor
            // type (1 natural person, 2 legal entity) and its emission type (1 normal, 2
            // contingency).
            string cuerpo = int.Parse(tipo).ToString("D2") + ruc + DigitoVerificador(ruc) + establecimiento + punto + numero + "1" + fecha.ToString("yyyyMMdd") + "1" + seguridad;
            return cuerpo + DigitoVerificador(cuerpo);
        }

        /// <summary>
        /// Digito verificador modulo 11 (pesos 2 a 11 desde la derecha)
        /// </summary>
        public static int DigitoVerificador(string numero)
        {
            int suma = 0, peso = 2;
            for (int i = numero.Length - 1; i >= 0; i--)
            {
                suma += (numero[i] - '0') * peso;
                peso = peso == 11 ? 2 : peso + 1;
            }
            int resto = suma % 11;
            return resto > 1 ? 11 - resto : 0;
        }
    }
}
