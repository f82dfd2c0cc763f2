using System.Windows.Controls;

namespace Librerias.Clases
{
    public static partial class Variables
    {
        /// <summary>
        /// Carga los elementos en la lista, en orden
        /// </summary>
        public static void CargarCombo(ComboBox pCombo, string[] pElementos)
        {
            // Clearing first makes repeated calls replace the list instead of appending. A null
            // array throws only after the combo is already emptied.
            pCombo.Items.Clear();
            foreach (string elemento in pElementos)
                pCombo.Items.Add(elemento);
        }
    }
}
