namespace Dominio
{
    public class USUARIO
    {
        /// <summary>
        /// Nullable, unlike the codes of CONTROLADOR and SUCURSAL, so check it before using it as a
        /// key.
        /// </summary>
        public decimal? CODUSUARIO { get; set; }
        public string DESUSUARIO { get; set; }
        public string PASSUSUARIO { get; set; }
        public decimal PRONET { get; set; }
    }

    public class CONTROLADOR
    {
        public decimal CODCONTROLADOR { get; set; }
        public string DESCONTROLADOR { get; set; }
        /// <summary>
        /// Nullable decimal, so a controller can have no value here; it holds a number, not a
        /// USUARIO object.
        /// </summary>
        public decimal? USUARIO { get; set; }
    }

    /// <summary>
    /// Serial de los equipos habilitados (la clave se guarda cifrada)
    /// </summary>
    public class V_SERIAL
    {
        public string numserial { get; set; }
        public string serial { get; set; }
        public string estado { get; set; }
    }

    public class SUCURSAL
    {
        public decimal codsucursal { get; set; }
        public string numsucursal { get; set; }
        public string dessucursal { get; set; }
    }

    /// <summary>
    /// Tipo de comprobante con las operaciones en que se usa (1 = si)
    /// </summary>
    public class TIPOCOMPROBANTE
    {
        public decimal codcomprobante { get; set; }
        public string descomprobante { get; set; }
        /// <summary>
        /// Each flag is an int where 1 marks use in that operation, per the summary; no other value
        /// is checked here.
        /// </summary>
        public int compras { get; set; }
        public int ventas { get; set; }
        public int cobros { get; set; }
        public int pagos { get; set; }
        public int inventario { get; set; }
        public int conventas { get; set; }
        public int concompras { get; set; }
        public int ncredito { get; set; }
        public int ndebito { get; set; }
    }

    /// <summary>
    /// Ultimo numero usado por empresa, sucursal, tipo de comprobante y PC
    /// </summary>
    public class DETPC
    {
        public decimal codempresa { get; set; }
        public decimal codsucursal { get; set; }
        public decimal codcomprobante { get; set; }
        public string ip { get; set; }
        public decimal ultimo { get; set; }
    }
}
