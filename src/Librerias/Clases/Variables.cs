using System;

namespace Librerias.Clases
{
    /// <summary>
    /// Valores y conversiones comunes de la aplicación y del equipo
    /// </summary>
    public static partial class Variables
    {
        public static string VAL_APP_NOMBRE = "M1DL3-MID / M1DL3T-MID";
        public static string VAL_APP_MODELO_DISPOSITIVO = "M1DL3-MID / M1DL3T-MID";
        public static string[] VAL_MESES = { "Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre" };

        /// <summary>
        /// Indica si el texto es un entero dentro del rango [pMin - pMax]
        /// </summary>
        public static bool Rango(string pTexto, int pMin, int pMax)
        {
            // Null or non-numeric text gives false. Both bounds are inclusive.
            return int.TryParse(pTexto, out int valor) && valor >= pMin && valor <= pMax;
        }

        /// <summary>
        /// Valor con signo de un registro de 16 bits (byte alto primero)
        /// </summary>
        public static int getInt16(byte pAlto, byte pBajo)
        {
            // The cast to short sign-extends, so 0xFF, 0xFE gives -2.
            return (short)((pAlto << 8) | pBajo);
        }

        /// <summary>
        /// Valor con signo de dos registros de 16 bits (byte más significativo primero)
        /// </summary>
        public static int getInt32(byte pB1, byte pB2, byte pB3, byte pB4)
        {
            // The four bytes fill all 32 bits, so a high bit in pB1 yields a negative value: 0xFF,
            // 0xFF, 0xFF, 0xFF gives -1.
            return (pB1 << 24) | (pB2 << 16) | (pB3 << 8) | pB4;
        }

        /// <summary>
        /// Codifica un entero de dos cifras en BCD (25 -> 0x25)
        /// </summary>
        public static int EnteroAHex(int pValor)
        {
            // The decimal digits are read as hex, so 25 gives 0x25 = 37. Three digits still parse:
            // 123 gives 0x123 = 291.
            return Convert.ToInt32(pValor.ToString(), 16);
        }
    }
}
