/*
 * Lets the user enter a time of day in separate hour, minute and second boxes. Each box is limited
 * to digits and to its valid range, and a placeholder label shows while a box is empty. Values are
 * read and written through Hora, Minuto, Segundo and Tiempo, where an empty box reads as -1. The
 * HH, MM and SS flags strip unwanted boxes, labels and separators from the layout. The button
 * opens a VentanaTiempo dialog seeded with the current values and flags.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Librerias.Controles
{
    /// <summary>
    /// Lógica de interacción para TimePicker.xaml
    /// </summary>
    public partial class TimePicker : UserControl
    {
        #region Propiedades
        public int Hora
        {
            get 
            {
                // An empty box reads as -1. Any other text is digits within range, because the
                // TextChanged handler clears everything else.
                return Convert.ToInt32( txt_Hora.Text != "" ? txt_Hora.Text : "-1");
            }
            set {
                // Formats with two digits, so 5 becomes "05". A value such as -1 or 24 becomes
                // "-01" or "24", which txt_Hora_TextChanged then clears to empty.
                txt_Hora.Text = value.ToString("00");
            }
        }

        public int Minuto
        {
            get
            {
                return Convert.ToInt32(txt_Minuto.Text != "" ? txt_Minuto.Text : "-1");
            }
            set
            {
                txt_Minuto.Text = value.ToString("00");
            }
        }

        public int Segundo
        {
            get
            {
                return Convert.ToInt32(txt_Segundo.Text != "" ? txt_Segundo.Text : "-1");
            }
            set
            {
                txt_Segundo.Text = value.ToString("00");
            }
        }

        public DateTime Tiempo
        {
            get
            {
                // Uses today's date and treats an empty box (-1) as zero. Hour 9 with empty
                // minutes and seconds gives today at 09:00:00.
                return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Math.Max(Hora, 0), Math.Max(Minuto, 0), Math.Max(Segundo, 0));
            }
            set
            {
                // Only the time-of-day parts are kept; the date of the given value is dropped.
                DateTime laVariable = value;

                Hora = laVariable.Hour;
                Minuto = laVariable.Minute;
                Segundo = laVariable.Second;
            }
        }



        /// <summary>
        /// Setting the flag rebuilds the layout through CargarDatos. The string comparison yields
        /// the same boolean as value.
        /// </summary>
        private bool _hh = true; public bool HH {
            get
            {
                return _hh;
            }
            set {
                _hh = value.ToString().ToUpper().Equals("TRUE") ? true : false;
                CargarDatos();
            }
        }

        private bool _mm = true; public bool MM
        {
            get
            {
                return _mm;
            }
            set
            {
                _mm = value.ToString().ToUpper().Equals("TRUE") ? true : false;
                CargarDatos();
            }
        }

        private bool _ss = true; public bool SS
        {
            get
            {
                return _ss;
            }
            set
            {
                _ss = value.ToString().ToUpper().Equals("TRUE") ? true : false;
                CargarDatos();
            }
        }
        #endregion



        #region Constructor
        public TimePicker()
        {
            InitializeComponent();
        }
        #endregion



        #region Métodos
        /// <summary>
        /// Minutes and seconds default to -1. The setters write this as "-01", and the TextChanged
        /// handlers then clear it, leaving those boxes empty. The catch discards any exception from
        /// the setters.
        /// </summary>
        public void SetValores(int pHora, int pMinuto = -1, int pSegundo = -1)
        {
            try
            {
                Hora = pHora;
                Minuto = pMinuto;
                Segundo = pSegundo;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Counts the boxes still shown in cantidad and removes each hidden box with its label. It
        /// then drops separators: with two boxes, hiding hours removes separator 1, and hiding
        /// minutes or seconds removes separator 2; with one box, both go. Elements are only
        /// removed, so setting a flag back to true does not restore them.
        /// </summary>
        private void CargarDatos()
        {
            int cantidad = 3;
            if (!_hh) {
                g_ContenedorValor.Children.Remove(txt_Hora);
                g_ContenedorVacio.Children.Remove(lbl_HH);
                cantidad--;
            }
            if (!_mm)
            {
                g_ContenedorValor.Children.Remove(txt_Minuto);
                g_ContenedorVacio.Children.Remove(lbl_MM);
                cantidad--;
            }
            if (!_ss)
            {
                g_ContenedorValor.Children.Remove(txt_Segundo);
                g_ContenedorVacio.Children.Remove(lbl_SS);
                cantidad--;
            }
            if (cantidad == 2)
            {
                if (!_hh) { g_ContenedorValor.Children.Remove(txt_Separador_1); }
                if (!_mm || !_ss) { g_ContenedorValor.Children.Remove(txt_Separador_2); }
            }
            if (cantidad == 1)
            {
                g_ContenedorValor.Children.Remove(txt_Separador_1);
                g_ContenedorValor.Children.Remove(txt_Separador_2);
            }
        }

        private void btn_Tiempo_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives this control. Only boxes holding a parseable number are copied
            // into it, so empty ones are not assigned. SetTiempo runs after all values and flags
            // are set, and ShowDialog blocks until the dialog closes.
            Componentes.VentanaTiempo laVentana = new Componentes.VentanaTiempo(this);
            int valor;

            if (int.TryParse(txt_Hora.Text, out valor))
            {
                laVentana.HORA = Convert.ToInt32(txt_Hora.Text);
            }

            if (int.TryParse(txt_Minuto.Text, out valor))
            {
                laVentana.MINUTO = Convert.ToInt32(txt_Minuto.Text);
            }

            if (int.TryParse(txt_Segundo.Text, out valor))
            {
                laVentana.SEGUNDO = Convert.ToInt32(txt_Segundo.Text);
            }

            laVentana.HH = this.HH;
            laVentana.MM = this.MM;
            laVentana.SS = this.SS;
            laVentana.SetTiempo();

            laVentana.ShowDialog();
        }

        /// <summary>
        /// Writes all three boxes at once. Each assignment passes through its TextChanged handler,
        /// so values outside the range end up empty.
        /// </summary>
        public void AsignarTiempo( int pHora, int pMinuto, int pSegundo)
        {
            txt_Hora.Text = pHora.ToString("00");
            txt_Minuto.Text = pMinuto.ToString("00");
            txt_Segundo.Text = pSegundo.ToString("00");
        }

        /// <summary>
        /// Returns false for text that is not an integer, including an empty string, and otherwise
        /// checks 0 to 23. RangoMinSeg does the same for 0 to 59.
        /// </summary>
        public static bool RangoHora(String pCadena)
        {
            int numero;
            return int.TryParse(pCadena, out numero) ? numero >= 0 && numero <= 23 : false;
        }

        public static bool RangoMinSeg(String pCadena)
        {
            int numero;
            return int.TryParse(pCadena, out numero) ? numero >= 0 && numero <= 59 : false;
        }

        /// <summary>
        /// Rejects typed input containing any non-digit, so the keystroke never reaches the box.
        /// </summary>
        private void txt_Hora_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void txt_Minuto_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void txt_Segundo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Re-checks the whole text, which also covers text set from code. Anything with a
        /// non-digit or outside 0 to 23, such as "24", is cleared. The placeholder lbl_HH shows
        /// only while the box is empty.
        /// </summary>
        private void txt_Hora_TextChanged(object sender, TextChangedEventArgs e)
        {
            String texto = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+");
            regex.IsMatch(texto);
            RangoHora(texto);
            if (regex.IsMatch(texto) || !RangoHora(texto))
            {
                ((TextBox)sender).Text = "";
            }
            lbl_HH.Visibility = ((TextBox)sender).Text != "" ? Visibility.Hidden : Visibility.Visible;
        }
        /// <summary>
        /// Same check as txt_Hora_TextChanged, with the 0 to 59 range and the lbl_MM placeholder.
        /// </summary>
        private void txt_Minuto_TextChanged(object sender, TextChangedEventArgs e)
        {
            String texto = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+");
            regex.IsMatch(texto);
            RangoMinSeg(texto);
            if (regex.IsMatch(texto) || !RangoMinSeg(texto))
            {
                ((TextBox)sender).Text = "";
            }
            lbl_MM.Visibility = ((TextBox)sender).Text != "" ? Visibility.Hidden : Visibility.Visible;
        }

        private void txt_Segundo_TextChanged(object sender, TextChangedEventArgs e)
        {
            String texto = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+");
            regex.IsMatch(texto);
            RangoMinSeg(texto);
            if (regex.IsMatch(texto) || !RangoMinSeg(texto))
            {
                ((TextBox)sender).Text = "";
            }
            lbl_SS.Visibility = ((TextBox)sender).Text != "" ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// Pads a single digit to two on leaving the box, so "7" becomes "07". The text is already
        /// digits in range, so the conversion succeeds.
        /// </summary>
        private void txt_Hora_LostFocus(object sender, RoutedEventArgs e)
        {
            if (((TextBox)sender).Text != "")
            {
                ((TextBox)sender).Text = Convert.ToInt32(((TextBox)sender).Text).ToString("00");
            }
        }

        private void txt_Minuto_LostFocus(object sender, RoutedEventArgs e)
        {
            if (((TextBox)sender).Text != "")
            {
                ((TextBox)sender).Text = Convert.ToInt32(((TextBox)sender).Text).ToString("00");
            }
        }

        private void txt_Segundo_LostFocus(object sender, RoutedEventArgs e)
        {
            if (((TextBox)sender).Text != "")
            {
                ((TextBox)sender).Text = Convert.ToInt32(((TextBox)sender).Text).ToString("00");
            }
        }
        #endregion
    }
}
