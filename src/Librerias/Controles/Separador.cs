using System.Windows;
using System.Windows.Controls;

namespace Librerias.Controles
{
    /// <summary>
    /// Interaction logic for Separador.xaml
    /// </summary>
    public partial class Separador : UserControl
    {
        public Separador()
        {
            // Loads the content from Separador.xaml; without it the control shows nothing.
            InitializeComponent();
        }
    }
}
