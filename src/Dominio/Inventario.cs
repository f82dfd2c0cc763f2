using System;

namespace Dominio
{
    /// <summary>
    /// Productos que el controlador debe contar en una apertura; es tambien la linea que el cliente devuelve con lo contado
    /// </summary>
    public class V_LISTAINVENTARIOPORCONTROLADOR
    {
        public string NUMAPERTURA { get; set; }
        public decimal CODINVENTARIOAPERTURA { get; set; }
        public decimal CODUSUARIO { get; set; }
        public decimal CODPRODUCTO { get; set; }
        public string CODIGOBARRA { get; set; }
        public string DESPRODUCTO { get; set; }
        /// <summary>
        /// On the line the client returns, this holds the counted quantity.
        /// </summary>
        public decimal CANTIDAD { get; set; }
    }

    /// <summary>
    /// Productos ya inventariados en una apertura
    /// </summary>
    public class V_PRODUCTOSINVENTARIADOS
    {
        public string NUMAPERTURA { get; set; }
        public decimal CODINVENTARIO { get; set; }
        public string NUMINVENTARIO { get; set; }
        public decimal CODPRODUCTO { get; set; }
        public string DESPRODUCTO { get; set; }
        public decimal CANTIDAD { get; set; }
    }

    /// <summary>
    /// Productos de una apertura con su existencia
    /// </summary>
    public class V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA
    {
        public string NUMAPERTURA { get; set; }
        public decimal CODPRODUCTO { get; set; }
        public string CODIGOBARRA { get; set; }
        public string DESPRODUCTO { get; set; }
        /// <summary>
        /// Stock on record, distinct from the counted CANTIDAD of the other views.
        /// </summary>
        public decimal EXISTENCIA { get; set; }
    }

    /// <summary>
    /// Inventarios (conteos) de una apertura, linea por producto
    /// </summary>
    public class V_LISTAINVENTARIO_APERTURA
    {
        public string NUMAPERTURA { get; set; }
        /// <summary>
        /// One apertura can hold several inventories, each with its own CODINVENTARIO and
        /// NUMINVENTARIO.
        /// </summary>
        public decimal CODINVENTARIO { get; set; }
        public string NUMINVENTARIO { get; set; }
        public decimal CODUSUARIO { get; set; }
        public decimal CODPRODUCTO { get; set; }
        public string DESPRODUCTO { get; set; }
        public decimal CANTIDAD { get; set; }
    }

    /// <summary>
    /// Cabecera de una apertura de inventario
    /// </summary>
    public class V_CONSULTALISTAINVENTARIO
    {
        public string NUMAPERTURA { get; set; }
        public decimal CODINVENTARIOAPERTURA { get; set; }
        public decimal CODSUCURSAL { get; set; }
        public string DESSUCURSAL { get; set; }
        /// <summary>
        /// Non-nullable, so an absent date reads as DateTime.MinValue.
        /// </summary>
        public DateTime FECHAAPERTURA { get; set; }
        /// <summary>
        /// Free-form string; no states are defined here.
        /// </summary>
        public string ESTADO { get; set; }
    }

    /// <summary>
    /// Productos de una apertura por codigo de barras
    /// </summary>
    public class V_PRODUCTO_INVENTARIO_APERTURA
    {
        public string numapertura { get; set; }
        public string codigobarra { get; set; }
        public decimal codproducto { get; set; }
        public string desproducto { get; set; }
        public decimal existencia { get; set; }
    }

    /// <summary>
    /// Correccion de la cantidad contada de un producto en un inventario
    /// </summary>
    public class MODELO_DE_ACTUALIZACION_INVENTARIO
    {
        /// <summary>
        /// The line is found by CODINVENTARIO and CODPRODUCTO together, since an inventory has one
        /// line per product.
        /// </summary>
        public decimal CODINVENTARIO { get; set; }
        public decimal CODPRODUCTO { get; set; }
        public decimal CANTIDADINVENTARIADA { get; set; }
    }
}
