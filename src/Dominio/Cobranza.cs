using System;
using System.Collections.Generic;

namespace Dominio
{
    /// <summary>
    /// Deudor (vista): sus datos y la cantidad de cuotas pendientes
    /// </summary>
    public class Cabecera
    {
        public string nroDocumento { get; set; }
        public string nombreApellido { get; set; }
        /// <summary>
        /// Set apart from any list; nothing here keeps it equal to the number of Detalle rows.
        /// </summary>
        public int cantFilas { get; set; }
        /// <summary>
        /// codRetorno and desRetorno carry the result of the call next to the data.
        /// </summary>
        public string codRetorno { get; set; }
        public string desRetorno { get; set; }
    }

    public class CabeceraDto
    {
        public string nroDocumento { get; set; }
        public string nombreApellido { get; set; }
        public int cantFilas { get; set; }
        public string codRetorno { get; set; }
        public string desRetorno { get; set; }
        /// <summary>
        /// DetalleDto drops nroDocumento because the parent already carries it.
        /// </summary>
        public List<DetalleDto> Detalle { get; set; }
    }

    /// <summary>
    /// Cuota pendiente de un deudor (vista)
    /// </summary>
    public class Detalle
    {
        public string nroDocumento { get; set; }
        public string nroFactura { get; set; }
        public string moneda { get; set; }
        /// <summary>
        /// Amount in the currency named by moneda; no conversion happens here.
        /// </summary>
        public decimal importe { get; set; }
        /// <summary>
        /// Non-nullable, so a missing due date reads as DateTime.MinValue.
        /// </summary>
        public DateTime fcVto { get; set; }
    }

    public class DetalleDto
    {
        public string nroFactura { get; set; }
        public string moneda { get; set; }
        public decimal importe { get; set; }
        public DateTime fcVto { get; set; }
    }

    /// <summary>
    /// Respuesta de los procedimientos de cobro y anulacion
    /// </summary>
    public class MovimientosResponse
    {
        public string codServicio { get; set; }
        public string tipoTrx { get; set; }
        public string codRetorno { get; set; }
        public string desRetorno { get; set; }
    }

    /// <summary>
    /// Registro de cada transaccion Bancard/Pronet
    /// </summary>
    public class TRANSACCIONBANCARD
    {
        public int ID { get; set; }
        public string descripcion { get; set; }
        public string DesRetorno { get; set; }
    }
}
