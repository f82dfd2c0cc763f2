/*
 * Shows a small owned window with an icon and the message in upper case near the owner's top-right
 * corner, fades it in and back out, then closes it.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Librerias.Componentes
{
    /// <summary>
    /// Lógica de interacción para Alerta.xaml
    /// </summary>
    public partial class Alerta : Window
    {
        #region Variables
        public static int ICO_OK = 0;
        public static int ICO_ERROR = 1;
        public static int ICO_INFO = 2;
        public static int ICO_ALERTA = 3;
        #endregion

        #region Constructor
        public Alerta(Window pPantalla, int pIcoTipo, String pTexto)
        {
            InitializeComponent();
            SetIcono(pIcoTipo);
            // A null text throws here, because ToUpper is called on it.
            lbl_Texto.Content = pTexto.ToUpper();
            Owner = pPantalla;
            
            // The right edge sits 0.3 alert widths inside the owner's right edge. An owner at Left
            // 0, Width 1000 with an alert Width of 300 gives 1000 - 300 - 90 = 610. Top is 1.5
            // alert heights below the owner's top.
            Left = pPantalla.Left + pPantalla.Width - Width - Width * 0.3;
            Top = pPantalla.Top + Height * 1.5;

            // SpeedRatio 5 turns the 5-second duration into a 1-second fade in, and AutoReverse
            // adds a 1-second fade out. FillBehavior.Stop drops the animated opacity at the end.
            DoubleAnimation animacion = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromSeconds(5),
                FillBehavior = FillBehavior.Stop,
                AutoReverse = true,
                SpeedRatio = 5
            };

            animacion.Completed += (s, e) =>
            {
                Close();
            };

            BeginAnimation(OpacityProperty, animacion);
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Any code other than the four ICO_ values leaves the icon kind unchanged.
        /// </summary>
        private void SetIcono(int pIcoTipo)
        {
            if (pIcoTipo == ICO_OK) { mdpi_Icono.Kind = MaterialDesignThemes.Wpf.PackIconKind.CheckboxMarkedCircle; }
            if (pIcoTipo == ICO_ERROR) { mdpi_Icono.Kind = MaterialDesignThemes.Wpf.PackIconKind.CloseCircleOutline; }
            if (pIcoTipo == ICO_INFO) { mdpi_Icono.Kind = MaterialDesignThemes.Wpf.PackIconKind.Information; }
            if (pIcoTipo == ICO_ALERTA) { mdpi_Icono.Kind = MaterialDesignThemes.Wpf.PackIconKind.Alert; }
        }
        #endregion
    }
}
