/*
 * A user control showing a value beside its unit. Its string properties read and write the text of
 * two inner elements directly, so the control keeps no separate copy.
 */
using System.Windows;
using System.Windows.Controls;

namespace Librerias.Controles
{
    /// <summary>
    /// Interaction logic for Campo.xaml
    /// </summary>
    public partial class Campo : UserControl
    {
        public string Valor
        {
            get { return txt_Valor.Text; }
            set { txt_Valor.Text = value; }
        }

        public string Unidad
        {
            get { return txt_Unidad.Text; }
            set { txt_Unidad.Text = value; }
        }

        public Campo()
        {
            // This builds the inner elements, so Valor and Unidad work only after it runs.
            InitializeComponent();
        }

        public void Set(string pValor, string pUnidad)
        {
            Valor = pValor;
            Unidad = pUnidad;
        }
    }
}
