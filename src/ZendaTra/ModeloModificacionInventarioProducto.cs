/*
 * Plain data holder pairing two integer codes with a double quantity.
 */
namespace ZendaTra
{
    public class ModeloModificacionInventarioProducto
    {
        public int codinventario;
        public int codproducto;
        /// <summary>
        /// Stored as double, so fractional amounts fit.
        /// </summary>
        public double cantidad_cargada;
    }
}
