/*
 * A table control. Campo builds header and data columns from a ";;"-separated list of titles.
 * Datos fills one row per "??"-separated record, whose fields are ";;"-separated. Datos does
 * nothing until Campo has created columns, and setting Campo discards existing rows. Children is
 * the XAML content property and routes nested elements into the inner g_Contenedor panel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Librerias.Controles
{
    [ContentProperty("Children")]
    public partial class Grid : UserControl
    {
        /// <summary>
        /// A read-only dependency property. Only code holding this key can set it, which the
        /// constructor does.
        /// </summary>
        public static readonly DependencyPropertyKey ChildrenProperty = DependencyProperty.RegisterReadOnly("Children", typeof(UIElementCollection), typeof(Grid), new PropertyMetadata());

        public double Ancho { get => g_Contenedor.Width; set => g_Contenedor.Width = value; }

        public double Altura { get => g_Contenedor.Height; set => g_Contenedor.Height = value; }

        /// <summary>
        /// Reads through the public DependencyProperty exposed by the key.
        /// </summary>
        public UIElementCollection Children { get { return (UIElementCollection)GetValue(ChildrenProperty.DependencyProperty); } set { SetValue(ChildrenProperty, value); } }

        public string Campo
        {
            set
            {
                //Limpiamos por si se queda con algo
                if (g_Cabecera.ColumnDefinitions.Count > 0) { g_Cabecera.ColumnDefinitions.RemoveRange(0, g_Cabecera.ColumnDefinitions.Count); }
                // Resets data columns, rows and cells too, so Datos must be set again after
                // changing the columns.
                if (g_Datos.ColumnDefinitions.Count > 0) { g_Datos.ColumnDefinitions.RemoveRange(0, g_Datos.ColumnDefinitions.Count); }
                if (g_Datos.RowDefinitions.Count > 0) { g_Datos.RowDefinitions.RemoveRange(0, g_Datos.RowDefinitions.Count); }
                g_Cabecera.Children.Clear();
                g_Datos.Children.Clear();

                // "Nombre ;; Edad" gives two columns headed "Nombre" and "Edad" after trimming. An
                // empty string still yields one column with an empty header.
                string[] vc = value.Split(new string[] { ";;" }, StringSplitOptions.None);
                for (int vi = 0; vi < vc.Length; vi++)
                {
                    g_Cabecera.ColumnDefinitions.Add(new ColumnDefinition());
                    g_Datos.ColumnDefinitions.Add(new ColumnDefinition());

                    Label vlbl = new Label() { Content = vc[vi].TrimStart().TrimEnd(), Style = (Style)Resources["Tmp_EtiquetaCabeFila"] };
                    g_Cabecera.Children.Add(vlbl);
                    System.Windows.Controls.Grid.SetRow(vlbl, 0);
                    // The label goes in the column just added, i.e. index vi.
                    System.Windows.Controls.Grid.SetColumn(vlbl, g_Cabecera.ColumnDefinitions.Count - 1);
                }
                g_Cabecera.UpdateLayout();
                g_Datos.UpdateLayout();
            }
        }

        public string Datos
        {
            set
            {
                //Si los campos no estan cargado no es posible hacer ninguna acción
                if (g_Cabecera.ColumnDefinitions.Count == 0 || g_Datos.ColumnDefinitions.Count == 0) { return; }

                //Si existen datos se quitan para cargar los que nos llegan
                if (g_Datos.RowDefinitions.Count > 0)
                {
                    g_Datos.RowDefinitions.RemoveRange(0, g_Datos.RowDefinitions.Count);
                }
                g_Datos.Children.Clear();

                //Se cargan los datos y se crean tantas filas como sea necesario
                string[] vcd = value.Split(new string[] { "??" }, StringSplitOptions.None);
                // "a;;1??b;;2" produces two rows of two fields each.
                for (int vir = 0; vir < vcd.Length; vir++)
                {
                    string[] vc = vcd[vir].Split(new string[] { ";;" }, StringSplitOptions.None);

                    //Se agrega una nueva fila con los datos que se recibieron
                    RowDefinition vcr = new RowDefinition() { Style = (Style)Resources["Tmp_GridFilasAltura"] };
                    g_Datos.RowDefinitions.Add(vcr);

                    //Se crean los datos en la posición de cada columna
                    for (int vip = 0; vip < g_Cabecera.ColumnDefinitions.Count; vip++)
                    {
                        // Cells follow the header's column count. Extra fields are dropped and
                        // missing ones are blank, e.g. row "x" in two columns gives "x" and "".
                        Label vmt = new Label() { Content = vip < vc.Length ? vc[vip].TrimStart().TrimEnd() : "", Style = (Style)Resources["Tmp_EtiquetaValor"] };
                        g_Datos.Children.Add(vmt);
                        System.Windows.Controls.Grid.SetRow(vmt, vir);
                        System.Windows.Controls.Grid.SetColumn(vmt, vip);
                    }
                }
                g_Datos.UpdateLayout();
            }
        }

        public Grid()
        {
            InitializeComponent();
            
            // Points Children at the inner container, so content added in XAML is placed inside
            // g_Contenedor.
            Children = g_Contenedor.Children;
        }
    }
}
