/*
 * Shows an owned window that almost covers its owner, with a header title and a message. It closes
 * on the close button or on any mouse press handled by Grid_MouseDown.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Librerias.Componentes
{
    /// <summary>
    /// Lógica de interacción para Popup.xaml
    /// </summary>
    public partial class Popup : Window
    {
        public Popup(Window pPantalla, String pTitulo, String pTexto)
        {
            InitializeComponent();
            PantallaIniciar(pPantalla, pTexto, pTitulo);
        }

        /// <summary>
        /// Without a title, the header label is set to an empty string.
        /// </summary>
        public Popup(Window pPantalla, String pTexto)
        {
            InitializeComponent();
            PantallaIniciar(pPantalla, pTexto);
        }

        private void PantallaIniciar(Window pPantalla, String pTexto, String pTitulo = "")
        {
            Owner = pPantalla;

            // Margins are 0.8% of the owner's width and 3.5% of its height. A 1000 by 800 owner
            // gives margins of 8 and 28, a size of 984.8 by 763.6, and an offset of 8, 28 from the
            // owner's corner.
            double margenAncho = pPantalla.Width * 0.008;
            double margenAlto = pPantalla.Height * 0.035;
            Width = pPantalla.Width - margenAncho * 1.9;
            Height = pPantalla.Height - margenAlto * 1.3;

            Left = pPantalla.Left + margenAncho;
            Top = pPantalla.Top + margenAlto;

            lbl_TextoCabecera.Content = pTitulo;
            lbl_Texto.Content = pTexto;
        }

        private void btn_Cerrar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
