/*
 * Shows a Material Design PackIcon. Icono turns a kind name into the enum through Enum.Parse,
 * which throws for unknown names. Ancho and Alto size the control and the icon together.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Librerias.Controles
{
    public partial class Imagen : UserControl
    {
        public string Icono { set { mdpi_Icono.Kind = (MaterialDesignThemes.Wpf.PackIconKind)Enum.Parse(typeof(MaterialDesignThemes.Wpf.PackIconKind), value); } }

        public double Ancho { get => Width; set => mdpi_Icono.Width = Width = value; }

        public double Alto { get => Height; set => mdpi_Icono.Height = Height = value; }

        public Imagen()
        {
            InitializeComponent();

            mdpi_Icono.Width = Width; mdpi_Icono.Height = Height;
        }
    }
}
