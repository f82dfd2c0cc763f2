/*
 * A date entry control with separate day, month and year text boxes and a drop-down calendar
 * (dp_Fecha) opened by a button. The DD, MM and AA flags choose which parts are shown, and each
 * assignment runs CargarDatos to remove hidden parts from the layout. Typing marks VAR_TIPOING as
 * "TXT". The TextChanged handlers range-check their box and call ValidarFecha, which either pushes
 * a complete typed date into the calendar or clears everything. A date picked in the calendar is
 * copied back into the boxes. After most changes the header container's visibility is refreshed
 * from HaySeleccion.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Librerias.Controles
{
    public partial class DatePicker : UserControl
    {
        /// <summary>
        /// Se especifica la cantidad de dias que tiene un mes x del año
        /// </summary>
        private int[] VAR_DIASXMES = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

        /// <summary>
        /// Se especifica una variable auxiliar de control
        /// </summary>
        private string VAR_TIPOING = "";
        public int Dia
        {
            // An empty box reads as -1, so callers can test each part for -1 before building a
            // date.
            get { return Convert.ToInt32(txt_Dia.Text != "" ? txt_Dia.Text : "-1"); }
            // Pads to two digits, e.g. 7 becomes "07". Setting the text raises
            // txt_Dia_TextChanged, which empties any value outside 1–31.
            set { txt_Dia.Text = value.ToString("00"); }
        }

        public int Mes
        {
            get { return Convert.ToInt32(txt_Mes.Text != "" ? txt_Mes.Text : "-1"); }
            set { txt_Mes.Text = value.ToString("00"); }
        }

        public int Año
        {
            get { return Convert.ToInt32(txt_Año.Text != "" ? txt_Año.Text : "-1"); }
            set { txt_Año.Text = value.ToString("00"); }
        }

        /// <summary>
        /// Takes the two-digit year, e.g. 2024 gives "24" and so 24. With an empty box, new
        /// DateTime().Year is 1, so the result is 1.
        /// </summary>
        public int Año_AA => Convert.ToInt32(new DateTime(txt_Año.Text != "" ? Convert.ToInt32(txt_Año.Text) : new DateTime().Year, 1, 1).ToString("yy"));

        /// <summary>
        /// Weeks start on Monday, and week 1 is the one holding January 1 (FirstDay rule), using
        /// the current culture's calendar. Returns -1 if any part is empty.
        /// </summary>
        public int Numero_Semana => Año != -1 && Mes != -1 && Dia != -1 ? System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(new DateTime(Año, Mes, Dia), System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday) : -1;

        private bool _dd = true;
        public bool DD
        {
            get { return _dd; }
            // The upper-cased string comparison yields the same bool as value. CargarDatos only
            // removes elements, so setting a flag back to true does not bring removed boxes back.
            set { _dd = (value.ToString().ToUpper().Equals("TRUE") ? true : false); CargarDatos(); }
        }

        private bool _mm = true;
        public bool MM
        {
            get { return _mm; }
            set { _mm = (value.ToString().ToUpper().Equals("TRUE") ? true : false); CargarDatos(); }
        }

        private bool _aa = true;
        public bool AA
        {
            get { return _aa; }
            set { _aa = (value.ToString().ToUpper().Equals("TRUE") ? true : false); CargarDatos(); }
        }

        /// <summary>
        /// Write-only. The text is parsed by Convert.ToDateTime with the current culture and
        /// applied only when all three parts are enabled. Unparseable text is silently ignored.
        /// </summary>
        public string Texto { set { try { if (_dd && _mm && _aa) { DateTime v = Convert.ToDateTime(value); SetValores(v.Day, v.Month, v.Year); } } catch (Exception) { } } }

        /// <summary>
        /// The getter throws when any part is empty (-1) or the combination is not a real date. The
        /// setter applies only when all three parts are enabled.
        /// </summary>
        public DateTime Fecha { get => new DateTime(Año, Mes, Dia); set { try { if (_dd && _mm && _aa) { SetValores(value.Day, value.Month, value.Year); } } catch (Exception) { } } }

        /// <summary>
        /// Compares counts only. The result is true when the number of non-empty boxes equals the
        /// number of enabled parts, e.g. DD and MM enabled and both filled gives 2 == 2.
        /// </summary>
        public bool HaySeleccion { get { int vv = 0, vs = 0; if (_dd) { vv++; } if (_mm) { vv++; } if (_aa) { vv++; } if (txt_Dia.Text.Length != 0) { vs++; } if (txt_Mes.Text.Length != 0) { vs++; } if (txt_Año.Text.Length != 0) { vs++; } return vv == vs; } }

        public DatePicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigns through the properties, so each box's TextChanged validation runs. An omitted
        /// month or year defaults to -1, formatted as "-01", which the handler's digit check then
        /// clears to empty.
        /// </summary>
        public void SetValores(int pDia, int pMes = -1, int pAño = -1) { try { Dia = pDia; Mes = pMes; Año = pAño; g_ContenedorVacioCabe.Visibility = HaySeleccion ? Visibility.Visible : Visibility.Hidden; } catch (Exception) { } }
         
        private void CargarDatos()
        {
            // Counts the parts still shown, starting from all three.
            int vtmp = 3;

            if (!_dd)
            {
                g_ContenedorValor.Children.Remove(txt_Dia);
                g_ContenedorVacio.Children.Remove(lbl_DD);
                g_ContenedorVacioCabe.Children.Remove(lbl_CD);
                vtmp--;
            }
            if (!_mm)
            {
                g_ContenedorValor.Children.Remove(txt_Mes);
                g_ContenedorVacio.Children.Remove(lbl_MM);
                g_ContenedorVacioCabe.Children.Remove(lbl_CM);
                vtmp--;
            }
            if (!_aa)
            {
                g_ContenedorValor.Children.Remove(txt_Año);
                g_ContenedorVacio.Children.Remove(lbl_AA);
                g_ContenedorVacioCabe.Children.Remove(lbl_CA);
                vtmp--;
            }

            // With two parts left: hiding the day drops the first separator, leaving month, second
            // separator, year. Hiding the month or year drops the second separator, e.g. DD, first
            // separator, AA.
            if (vtmp == 2)
            {
                if (!_dd)
                {
                    g_ContenedorVacio.Children.Remove(lbl_Sep1);
                    g_ContenedorValor.Children.Remove(lbl_SepVa1);
                    g_ContenedorVacioCabe.Children.Remove(lbl_CS1);
                }

                if (!_mm || !_aa)
                {
                    g_ContenedorVacio.Children.Remove(lbl_Sep2);
                    g_ContenedorValor.Children.Remove(lbl_SepVa2);
                    g_ContenedorVacioCabe.Children.Remove(lbl_CS2);
                }
            }

            // With a single part left, no separators are needed.
            if (vtmp == 1)
            {
                g_ContenedorVacio.Children.Remove(lbl_Sep1);
                g_ContenedorVacio.Children.Remove(lbl_Sep2);
                g_ContenedorValor.Children.Remove(lbl_SepVa1);
                g_ContenedorValor.Children.Remove(lbl_SepVa2);
                g_ContenedorVacioCabe.Children.Remove(lbl_CS1);
                g_ContenedorVacioCabe.Children.Remove(lbl_CS2);
            }

            // The calendar button works only when a full date can be entered.
            btn_Date.IsEnabled = (vtmp == 3);
        }

        /// <summary>
        /// Clearing the flag lets dp_Fecha_SelectedDateChanged copy a picked date back into the
        /// boxes.
        /// </summary>
        private void btn_Date_Click(object sender, RoutedEventArgs e) { VAR_TIPOING = ""; dp_Fecha.IsDropDownOpen = !dp_Fecha.IsDropDownOpen; }

        /// <summary>
        /// Marks the input as typed and rejects any non-digit text before it reaches the box.
        /// </summary>
        private void txt_Dia_PreviewTextInput(object sender, TextCompositionEventArgs e) { VAR_TIPOING = "TXT"; Regex vreg = new Regex("[^0-9]+"); e.Handled = vreg.IsMatch(e.Text); }

        private void txt_Mes_PreviewTextInput(object sender, TextCompositionEventArgs e) { VAR_TIPOING = "TXT"; Regex vreg = new Regex("[^0-9]+"); e.Handled = vreg.IsMatch(e.Text); }

        private void txt_Año_PreviewTextInput(object sender, TextCompositionEventArgs e) { VAR_TIPOING = "TXT"; Regex vreg = new Regex("[^0-9]+"); e.Handled = vreg.IsMatch(e.Text); }

        /// <summary>
        /// Emptying the boxes raises their TextChanged handlers, which show the placeholder labels
        /// again.
        /// </summary>
        public void Limpiar() { txt_Dia.Text = txt_Mes.Text = txt_Año.Text = ""; dp_Fecha.SelectedDate = null; }

        /// <summary>
        /// Acts only on typed input. With all parts enabled it selects the date in the calendar.
        /// With day and month it checks the day against the month's length. With day and year it
        /// only checks day ≤ 31. Any failure clears the whole control.
        /// </summary>
        public void ValidarFecha()
        {
            try
            {
                // Skips values written by the calendar copy or by code while the flag is not
                // "TXT".
                if (VAR_TIPOING != "TXT") { return; }

                if (_dd && _mm && _aa)
                {
                    if (txt_Dia.Text == "" || txt_Mes.Text == "" || txt_Año.Text == "") { return; }
                    // The DateTime constructor throws for dates such as day 31 of month 4, and the
                    // catch then clears everything.
                    dp_Fecha.SelectedDate = new DateTime(Convert.ToInt32(txt_Año.Text), Convert.ToInt32(txt_Mes.Text), Convert.ToInt32(txt_Dia.Text));
                }
                if (_dd && _mm && !_aa)
                {
                    if (txt_Dia.Text == "" || txt_Mes.Text == "") { return; }
                    // Month 02 reads VAR_DIASXMES[1] = 28, so a day of 30 gives 30 > 28 and
                    // Limpiar runs.
                    if (Convert.ToInt32(txt_Dia.Text) > VAR_DIASXMES[Convert.ToInt32(txt_Mes.Text) - 1]) { Limpiar(); }
                }
                if (_dd && !_mm && _aa)
                {
                    if (txt_Dia.Text == "" || txt_Año.Text == "") { return; }
                    if (Convert.ToInt32(txt_Dia.Text) > 31) { Limpiar(); }
                }

                g_ContenedorVacioCabe.Visibility = HaySeleccion ? Visibility.Visible : Visibility.Hidden;
            }
            catch (Exception)
            {
                // Any conversion or date error empties all boxes and the calendar selection.
                Limpiar();
            }
        }

        private void txt_Dia_TextChanged(object sender, TextChangedEventArgs e)
        {
            string vnum = ((TextBox)sender).Text;
            // TryParse leaves 0 for empty or non-numeric text, so such text fails the range test
            // below.
            int.TryParse(txt_Dia.Text, out int vvalor);
            Regex vreg = new Regex("[^0-9]+");

            // Values such as "0" or "32" are wiped. Setting Text re-enters this handler with the
            // new empty text.
            if (vreg.IsMatch(vnum) || (vvalor < 1 || vvalor > 31)) { ((TextBox)sender).Text = ""; }
            else { ValidarFecha(); }

            // The DD placeholder shows only while the box is empty.
            lbl_DD.Visibility = ((TextBox)sender).Text != "" ? Visibility.Hidden : Visibility.Visible;
            g_ContenedorVacioCabe.Visibility = HaySeleccion ? Visibility.Visible : Visibility.Hidden;
        }

        private void txt_Mes_TextChanged(object sender, TextChangedEventArgs e)
        {
            string vnum = ((TextBox)sender).Text;
            int.TryParse(txt_Mes.Text, out int vvalor);
            Regex vreg = new Regex("[^0-9]+");

            if (vreg.IsMatch(vnum) || (vvalor < 1 || vvalor > 12)) { ((TextBox)sender).Text = ""; }
            else { ValidarFecha(); }

            lbl_MM.Visibility = ((TextBox)sender).Text != "" ? Visibility.Hidden : Visibility.Visible;
            g_ContenedorVacioCabe.Visibility = HaySeleccion ? Visibility.Visible : Visibility.Hidden;
        }

        private void txt_Año_TextChanged(object sender, TextChangedEventArgs e)
        {
            string vnum = ((TextBox)sender).Text;
            int.TryParse(txt_Año.Text, out int vvalor);
            Regex vreg = new Regex("[^0-9]+");

            // The 1–9999 range matches the years DateTime accepts.
            if (vreg.IsMatch(vnum) || (vvalor < 1 || vvalor > 9999)) { ((TextBox)sender).Text = ""; }
            else { ValidarFecha(); }

            lbl_AA.Visibility = ((TextBox)sender).Text != "" ? Visibility.Hidden : Visibility.Visible;
            g_ContenedorVacioCabe.Visibility = HaySeleccion ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Pads on leaving, e.g. "5" becomes "05". This text change runs the TextChanged handler
        /// again.
        /// </summary>
        private void txt_Dia_LostFocus(object sender, RoutedEventArgs e) { if (((TextBox)sender).Text != "") { ((TextBox)sender).Text = Convert.ToInt32(((TextBox)sender).Text).ToString("00"); } }

        private void txt_Mes_LostFocus(object sender, RoutedEventArgs e) { if (((TextBox)sender).Text != "") { ((TextBox)sender).Text = Convert.ToInt32(((TextBox)sender).Text).ToString("00"); } }

        /// <summary>
        /// The year is not padded, and leading zeros drop, e.g. "0024" becomes "24".
        /// </summary>
        private void txt_Año_LostFocus(object sender, RoutedEventArgs e) { if (((TextBox)sender).Text != "") { ((TextBox)sender).Text = Convert.ToInt32(((TextBox)sender).Text).ToString(); } }

        private void dp_Fecha_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection, such as the one Limpiar sets, is ignored.
            if (dp_Fecha != null && dp_Fecha.SelectedDate.HasValue)
            {
                // Dates set by ValidarFecha from typed input arrive with the flag at "TXT" and are
                // not written back. During the copy the flag is "PIC", so ValidarFecha, called
                // from each TextChanged, returns early on the half-filled boxes.
                if (VAR_TIPOING != "TXT")
                {
                    VAR_TIPOING = "PIC";
                    txt_Dia.Text = dp_Fecha.SelectedDate.Value.Day.ToString("00");
                    txt_Mes.Text = dp_Fecha.SelectedDate.Value.Month.ToString("00");
                    txt_Año.Text = dp_Fecha.SelectedDate.Value.Year.ToString();
                    VAR_TIPOING = "";
                    g_ContenedorVacioCabe.Visibility = HaySeleccion ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }
    }
}
