/*
 * Input filters and caption translators for WPF controls. The private handlers keep TextBox
 * content to digits. Some refuse typed text before it lands, others wipe the whole box after a
 * change, and some also check a range through Variables.Rango. One handler accepts a dotted
 * IPv4-style address as it is typed. The static handlers replace a control's caption with the text
 * Idiomas.Get returns for it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Librerias.Clases
{
    public partial class Eventos
    {
        //****** solo enteros encontrados durante pulsar un boton*********
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled drops the whole typed fragment when it holds any non-digit, so
            // typing "7" passes while "a" is refused.
            Regex regex = new Regex("[^0-9]+"); //no number
            e.Handled = regex.IsMatch(e.Text); //check if valid.
        }
        //*****solo enteros despues de q se escribio algo

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e) //retorna enteros con solo valores de numeros dentro
        {
            string text = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+"); //no number

            // Any non-digit wipes the entire text, not just the bad character. An empty box passes
            // because the pattern needs at least one character.
            if (regex.IsMatch(text))
            {
                ((TextBox)sender).Text = "";
            }
        }

        private void TextBox_CampoEspecial_CampoID(object sender, TextChangedEventArgs e) // valor de ID [0 - 255]
        {
            string text = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+"); //no number

            // Cleared on a non-digit or when Variables.Rango rejects the text for 0 to 255. The
            // handlers below repeat this with bounds 1–9999, 1–30 and 1–31.
            if ((regex.IsMatch(text)) || (!Variables.Rango(text,0,255))) //check if valid.
            {
                ((TextBox)sender).Text = "";
            }
        }

        private void TextBox_CampoEspecial_TiempoCalVentDeslizante(object sender, TextChangedEventArgs e) // valor en tiempo Calculo ventana deslizante [ 1 - 9999] ok
        {
            string text = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+"); //no number

            if ( (regex.IsMatch(text)) || (!Variables.Rango(text,1, 9999)) ) // check if valid.
            {
                ((TextBox)sender).Text = "";
            }
        }

        private void TextBox_CampoEspecial_CampoPeriodoCalMax(object sender, TextChangedEventArgs e)
        {
            string text = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+"); //no number

            if ((regex.IsMatch(text)) || (!Variables.Rango(text,1, 30)))
            {
                ((TextBox)sender).Text = "";
            }
        }

        private void TextBox_CampoEspecial_DiasDelMes(object sender, TextChangedEventArgs e)
        {
            string text = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+"); //no number

            if ((regex.IsMatch(text)) || (!Variables.Rango(text, 1, 31))) //check if valid.
            {
                ((TextBox)sender).Text = "";
            }
        }

        //******** EVENTOS DE IDIOMAS *************************
        public static void Label_Idioma(object sender, RoutedEventArgs e, Idiomas pIdiomas)
        {
            try
            {
                Label label = (Label)sender;
                // The current caption is the lookup key. Get returns "" for an unknown key, so the
                // caption stays as it was. A sender of another type or a null caption throws and
                // is ignored.
                String sInfo = pIdiomas.Get(label.Content.ToString());
                label.Content = (sInfo != "") ? sInfo : label.Content;
            }
            catch (Exception) { }
        }

        public static void Button_Idioma(object sender, EventArgs e, Idiomas pIdiomas)
        {
            try
            {
                Button label = (Button)sender;
                String sInfo = pIdiomas.Get(label.Content.ToString());
                label.Content = (sInfo != "") ? sInfo : label.Content;
            }
            catch (Exception) { }
        }

        public static void Boton_Idioma(object sender, RoutedEventArgs e, Idiomas pIdiomas)
        {
            try
            {
                Controles.Boton boton = (Controles.Boton)sender;
                String sInfo = pIdiomas.Get(boton.Texto);
                boton.Texto = (sInfo != "") ? sInfo : boton.Texto;
            }
            catch (Exception) { }
        }

        public static void TabItem_Idioma(object sender, RoutedEventArgs e, Idiomas pIdiomas)
        {
            try
            {
                TabItem tabItem = (TabItem)sender;
                String sInfo = pIdiomas.Get(tabItem.Header.ToString());
                tabItem.Header = (sInfo != "") ? sInfo : tabItem.Header;
            }
            catch (Exception) { }

        }

        public static void Expander_Idioma(object sender, RoutedEventArgs e, Idiomas pIdiomas)
        {
            try
            {
                Expander exp = (Expander)sender;
                String sInfo = pIdiomas.Get(exp.Header.ToString());
                exp.Header = (sInfo != "") ? sInfo : exp.Header;
            }
            catch (Exception) { }
        }

        private void TextBox_CampoEspecial_CampoIPDireccion(object sender, TextCompositionEventArgs e) // para ip direccion
        {
            // The fragment is appended to the existing text, so the checks judge the result as if
            // typing at the end.
            string text = (sender as TextBox).Text + e.Text;

            // Only the fragment's last character is tested here; anything but a digit or a lone
            // "." is refused.
            if (!char.IsDigit(e.Text, e.Text.Length - 1) && e.Text != ".") //rechaza si es diferente a numero o punto.
            {
                e.Handled = true;
                return;
            }

            // Up to three groups of 1–3 digits, each followed by a dot, then 0–3 digits.
            // "192.168.1." matches, while "1..2" and a fifth group do not.
            Regex regex = new Regex(@"^(\d{1,3}\.){0,3}\d{0,3}$");

            if (!regex.IsMatch(text)) // rechaza de acuerdo a la mascara regex
            {
                e.Handled = true;
                return;
            }

            // separa por punto y revisa si excede los 255
            string[] split = text.Split('.');

            foreach (var item in split)
            {
                int number;

                if (item.Length > 0 && int.TryParse(item, out number))
                {
                    if (number < 0 || number > 255)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
        }
    }
}
