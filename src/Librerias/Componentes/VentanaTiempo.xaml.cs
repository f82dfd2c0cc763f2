/*
 * Popup window for choosing hours, minutes and seconds for a TimePicker control. The caller sets
 * the HH/MM/SS flags and, optionally, the HORA/MINUTO/SEGUNDO presets, then calls SetTiempo.
 * SetTiempo shows the presets and calls CargarDatos, which removes the columns, lists and labels
 * of disabled parts and shares the window width among the rest. Clicking a list item writes its
 * two-digit value into the footer label. Aceptar parses the labels back into the fields, hands
 * them to the picker's AsignarTiempo and closes the window. CargarDatos removes elements
 * permanently, so SetTiempo is meant to run once, after the flags are set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Librerias.Componentes
{
	/// <summary>
	/// Lógica de interacción para VentanaTiempo.xaml
	/// </summary>
	public partial class VentanaTiempo : Window
	{
		/// <summary>
		/// These flags choose which parts are shown and validated. Set them before calling
		/// SetTiempo.
		/// </summary>
		public bool HH = false;
		public bool MM = false;
		public bool SS = false;
		/// <summary>
		/// -1 means no value. Disabled parts stay -1 unless preset, and are passed to AsignarTiempo
		/// unchanged.
		/// </summary>
		public int HORA = -1;
		public int MINUTO = -1;
		public int SEGUNDO = -1;

		Librerias.Controles.TimePicker PanTimePicker;

		public VentanaTiempo(Librerias.Controles.TimePicker pPantalla)
		{
			this.InitializeComponent();
			this.Owner = Window.GetWindow(pPantalla);
			PanTimePicker = pPantalla;

			// Centers the popup on the picker's window using that window's Width and Height.
			Window lcPantalla = Window.GetWindow(pPantalla);
			this.Left = lcPantalla.Left + (lcPantalla.Width / 2) - (this.Width / 2);
			this.Top = lcPantalla.Top + (lcPantalla.Height / 2) - (this.Height / 2);
		}
		public void SetTiempo()
		{
			// Only preset values overwrite the labels. The others keep their XAML content, which
			// Aceptar compares with "--".
			if (HORA != -1)
			{
				lbl_Hora.Content = HORA.ToString("00");
			}
			if (MINUTO != -1)
			{
				lbl_Minuto.Content = MINUTO.ToString("00");
			}
			if (SEGUNDO != -1)
			{
				lbl_Segundo.Content = SEGUNDO.ToString("00");
			}

			CargarDatos();
		}
		void CargarDatos()
		{
			// The count starts at 3 and drops by one per disabled part. It then decides which
			// separators remain and the width of each column.
			int lcNumeroElementos = 3;

			#region SET ELEMENTS.
			if (!HH)
			{
				g_Contenedor_Cabecera.ColumnDefinitions.Remove(this.gcd_HH);
				g_Contenedor_Cabecera.ColumnDefinitions.Remove(this.gcd_HH_1);
				g_Contenedor_Cabecera.Children.Remove(this.lbl_HH);

				g_Contenedor_Cuerpo.Children.Remove(this.lv_Hora);

				g_Contenedor_Pie.Children.Remove(lbl_Hora);

				lcNumeroElementos--;
			}
			if (!MM)
			{
				g_Contenedor_Cabecera.ColumnDefinitions.Remove(this.gcd_MM);
				g_Contenedor_Cabecera.ColumnDefinitions.Remove(this.gcd_MM_1);
				g_Contenedor_Cabecera.Children.Remove(this.lbl_MM);

				g_Contenedor_Cuerpo.Children.Remove(this.lv_Minuto);

				g_Contenedor_Pie.Children.Remove(lbl_Minuto);

				lcNumeroElementos--;
			}
			if (!SS)
			{
				g_Contenedor_Cabecera.ColumnDefinitions.Remove(this.gcd_SS);
				g_Contenedor_Cabecera.ColumnDefinitions.Remove(this.gcd_SS_1);
				g_Contenedor_Cabecera.Children.Remove(this.lbl_SS);

				g_Contenedor_Cuerpo.Children.Remove(this.lv_Segundo);

				g_Contenedor_Pie.Children.Remove(lbl_Segundo);

				lcNumeroElementos--;
			}

			// With two parts shown, a missing hour part removes separator 1, and a missing minute
			// or second part removes separator 2. Example: HH false, MM and SS true removes only
			// separator 1, giving "MM:SS".
			if (lcNumeroElementos == 2)
			{
				if (!HH)
				{
					g_Contenedor_Pie.Children.Remove(lbl_Separador_1);
				}
				if (!MM || !SS)
				{
					g_Contenedor_Pie.Children.Remove(lbl_Separador_2);
				}
			}
			if (lcNumeroElementos == 1)
			{
				g_Contenedor_Pie.Children.Remove(lbl_Separador_1);
				g_Contenedor_Pie.Children.Remove(lbl_Separador_2);
			}
			#endregion

			// The remaining parts are packed from column 0 in hour, minute, second order with
			// equal widths. Example: Width 300 with two parts gives 150 each, in columns 0 and 1.
			double lcWidth = this.Width / lcNumeroElementos;
			int lcIndice = 0;

			if (HH)
			{
				Grid.SetColumn(lbl_HH, lcIndice);
				Grid.SetColumn(lv_Hora, lcIndice);
				g_Contenedor_Cuerpo.ColumnDefinitions[lcIndice].Width = new GridLength(lcWidth);
				lcIndice++;
				this.lv_Hora.Width = lcWidth;
			}
			if (MM)
			{
				Grid.SetColumn(lbl_MM, lcIndice);
				Grid.SetColumn(lv_Minuto, lcIndice);
				g_Contenedor_Cuerpo.ColumnDefinitions[lcIndice].Width = new GridLength(lcWidth);
				lcIndice++;
				this.lv_Minuto.Width = lcWidth;
			}
			if (SS)
			{
				Grid.SetColumn(lbl_SS, lcIndice);
				Grid.SetColumn(lv_Segundo, lcIndice);
				g_Contenedor_Cuerpo.ColumnDefinitions[lcIndice].Width = new GridLength(lcWidth);
				lcIndice++;
				this.lv_Segundo.Width = lcWidth;
			}
		}
		private void btn_Aceptar_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Returns without closing while an enabled part still shows "--". A parse failure
				// is swallowed and also keeps the window open.
				if (lbl_Hora.Content.Equals("--") && HH) { return; }
				if (lbl_Minuto.Content.Equals("--") && MM) { return; }
				if (lbl_Segundo.Content.Equals("--") && SS) { return; }

				if (HH)
				{
					HORA = Convert.ToInt32(lbl_Hora.Content);
				}
				if (MM)
				{
					MINUTO = Convert.ToInt32(lbl_Minuto.Content);
				}
				if (SS)
				{
					SEGUNDO = Convert.ToInt32(lbl_Segundo.Content);
				}

				PanTimePicker.AsignarTiempo(HORA, MINUTO, SEGUNDO);

				this.Close();
			}
			catch (Exception) { }
		}
		private void btn_Cerrar_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void lv_Hora_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				ListViewItem lcLVItem = lv_Hora.SelectedValue as ListViewItem;

				if (lcLVItem != null)
				{
					// The selected item's content is converted to an int and padded, so 7 shows as
					// "07". A non-numeric item is ignored through the catch.
					lbl_Hora.Content = Convert.ToInt32(lcLVItem.Content).ToString("00");
				}

			}
			catch (Exception) { }
		}
		private void lv_Minuto_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				ListViewItem lcLVItem = lv_Minuto.SelectedValue as ListViewItem;

				if (lcLVItem != null)
				{
					lbl_Minuto.Content = Convert.ToInt32(lcLVItem.Content).ToString("00");
				}

			}
			catch (Exception) { }
		}
		private void lv_Segundo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				ListViewItem lcLVItem = lv_Segundo.SelectedValue as ListViewItem;

				if (lcLVItem != null)
				{
					lbl_Segundo.Content = Convert.ToInt32(lcLVItem.Content).ToString("00");
				}
			}
			catch (Exception) { }
		}
	}
}
