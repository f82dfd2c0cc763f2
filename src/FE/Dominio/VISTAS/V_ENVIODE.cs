/*
 * Empty subclasses of the DE_Request part types, grouped under one outer class per document kind.
 * Each kind gets its own named header, detail, installment, payment and associated-document types
 * with exactly the base fields, including the ID_DE key.
 */
using FE.Schema.DE.EnvioDE;

namespace FE.Dominio.VISTAS
{
    /// <summary>
    /// The outer classes hold no members; they only group the nested types.
    /// </summary>
    public class V_FACTURA
    {
        public class V_FACTURA_CABECERA : DE_Request.Cabecera { }
        public class V_FACTURA_DETALLE : DE_Request.Detalle { }
        public class V_FACTURA_CUOTAS : DE_Request.DetalleCuotas { }
        public class V_FACTURA_PAGOS : DE_Request.DetallePago { }
        public class V_FACTURA_DOCUMENTOASOCIADO : DE_Request.DocumentoAsociado { }
    }

    public class V_NOTACREDITO
    {
        public class V_NOTACREDITO_CABECERA : DE_Request.Cabecera { }
        public class V_NOTACREDITO_DETALLE : DE_Request.Detalle { }
        public class V_NOTACREDITO_CUOTAS : DE_Request.DetalleCuotas { }
        public class V_NOTACREDITO_PAGOS : DE_Request.DetallePago { }
        public class V_NOTACREDITO_DOCUMENTOASOCIADO : DE_Request.DocumentoAsociado { }
    }

    public class V_NOTADEBITO
    {
        public class V_NOTADEBITO_CABECERA : DE_Request.Cabecera { }
        public class V_NOTADEBITO_DETALLE : DE_Request.Detalle { }
        public class V_NOTADEBITO_CUOTAS : DE_Request.DetalleCuotas { }
        public class V_NOTADEBITO_PAGOS : DE_Request.DetallePago { }
        public class V_NOTADEBITO_DOCUMENTOASOCIADO : DE_Request.DocumentoAsociado { }
    }

    /// <summary>
    /// The remission group has no installment or payment types but adds a subclass of
    /// DatosRemisionElectronica.
    /// </summary>
    public class V_NOTAREMISION
    {
        public class V_NOTAREMISION_CABECERA : DE_Request.Cabecera { }
        public class V_NOTAREMISION_DETALLE : DE_Request.Detalle { }
        public class V_NOTAREMISION_DOCUMENTOASOCIADO : DE_Request.DocumentoAsociado { }
        public class V_NOTAREMISION_DATOSREMISION : DE_Request.DatosRemisionElectronica { }
    }
}
