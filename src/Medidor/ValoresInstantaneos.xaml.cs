/*
 * Shows a device's instantaneous electrical readings, polled in the same way as the energy and
 * demand window. The worker reads 12 registers from address 256 with the full response timeout,
 * stores the bytes in Respuesta and reports progress. On the UI thread CargarDatos decodes five
 * 32-bit and two 16-bit values. The delay is zero for the first poll and 1000 ms afterwards.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using static Librerias.Clases.Variables;
using Librerias.Clases;

namespace Aplicacion
{
	public partial class ValoresInstantaneos : Window
	{
		#region VARIABLES
			private MenuPrincipal pantalla_Anterior;
			private Librerias.Clases.Dispositivo disp;
			private BackgroundWorker BGW_Datos;
			public Recursos.Textos Textos;
			/// <summary>
			/// Latest raw response; it is never cleared, so each progress update redraws the most
			/// recent buffer.
			/// </summary>
			private byte[] Respuesta;
		#endregion VARIABLES

		public ValoresInstantaneos(MenuPrincipal pPantalla, Librerias.Clases.Dispositivo pDisp)
		{
			InitializeComponent();
			Textos = pPantalla.Textos;
			this.disp = pDisp;
			this.pantalla_Anterior = pPantalla;
			disp.TIEMPO_DATOS = 0;
			CargarTareasAutomaticas();
		}
		/// <summary>
		/// FUNCION QUE CARGA LOS DATOS ACTUALES DEL MULTIMETRO
		/// </summary>
		void CargarDatos()
		{
			// A buffer shorter than 27 bytes throws while indexing and shows the error alert.
			try
			{
					var DATOS = Respuesta;
					// Twelve registers give 24 bytes at indices 3 to 26: five four-byte values,
					// then two two-byte ones. Voltage and current are in thousandths, e.g. raw
					// 230000 shows as 230 V.
					txtVoltaje.Set((getInt32(DATOS[3], DATOS[4], DATOS[5], DATOS[6])/1000d).ToString(),"V");
					txt_Corriente.Set((getInt32(DATOS[7], DATOS[8], DATOS[9], DATOS[10])/1000d).ToString(), "A");
					// Powers are shown as read, with no scaling.
					txt_PotenciaActiva.Set(getInt32(DATOS[11], DATOS[12], DATOS[13], DATOS[14]).ToString(), "W");
					txt_PotenciaAparente.Set(getInt32(DATOS[15], DATOS[16], DATOS[17], DATOS[18]).ToString(), "VA");
					txt_PotenciaReactiva.Set(getInt32(DATOS[19], DATOS[20], DATOS[21], DATOS[22]).ToString(), "var");
					// Frequency is in tenths, e.g. raw 500 shows as 50 Hz; the power factor is in
					// thousandths.
					txt_Frecuencia.Set((getInt16(DATOS[23], DATOS[24])/10d).ToString(), "Hz");
					txt_PotenciaFactor.Set((getInt16(DATOS[25], DATOS[26]) / 1000d).ToString(), "PF");
			}
			catch (Exception) { new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_ERROR, Textos.Idiomas.Get("No se pudo conectar al dispositivo")).Show(); }
		}

		/// <summary>
		/// FUNCION QUE SALE DE LA PANTALLA
		/// </summary>
		/// <param name="pOpcion">1: CIERRA LA PANTALLA | 2: CAMBIA DE PANTALLA</param>
		void PantallaSalir(int pOpcion = 1)
		{
			BGW_Datos.CancelAsync();
			pantalla_Anterior.Visibility = Visibility.Visible;
			if (pOpcion == 1) { Close(); }
		}

		private void btn_Salir_Click(object sender, RoutedEventArgs e)
		{
			PantallaSalir();
		}

		#region TAREAS PROGRAMADAS

		/// <summary>
		/// FUNCION QUE CARGA LAS TAREAS QUE SE EJECUTAN AUTOMATICAMENTE
		/// (PANTALLAS QUE SE ACTUALIZAN AUTOMATICAMENTE)
		/// </summary>
		void CargarTareasAutomaticas()
		{
			BGW_Datos = new BackgroundWorker();
			BGW_Datos.DoWork += BGW_Datos_DoWork;
			BGW_Datos.ProgressChanged += BGW_Datos_ProgressChanged;
			BGW_Datos.WorkerReportsProgress = true;
			BGW_Datos.WorkerSupportsCancellation = true;
			BGW_Datos.RunWorkerAsync();
		}
		private void BGW_Datos_DoWork(object sender, DoWorkEventArgs e)
		{
			while (!BGW_Datos.CancellationPending)
			{
				var CANTIDAD_REGISTROS = 12;
				var DATOS_MODBUS = new byte[Modbus.CantReg(CANTIDAD_REGISTROS)];
				// Unlike the energy window, this read waits the full RESPUESTA_TIEMPO.
				disp.Lectura(256, CANTIDAD_REGISTROS, ref DATOS_MODBUS, Recursos.VariablesEquipo.RESPUESTA_TIEMPO);
				Respuesta = DATOS_MODBUS;
				Thread.Sleep(disp.TIEMPO_DATOS);
				// ProgressChanged runs on the UI thread, where CargarDatos reads Respuesta.
				BGW_Datos.ReportProgress(0);
				if (BGW_Datos.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
			}
		}
		private void BGW_Datos_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			CargarDatos();
			// From here on the worker sleeps one second between reads.
			disp.TIEMPO_DATOS = 1000;
		}
		#endregion TAREAS PROGRAMADAS


		#region IDIOMAS

		private void Label_Loaded(object sender, RoutedEventArgs e)
		{
			// There is no loaded flag here, so labels are translated every time they load.
			Eventos.Label_Idioma(sender, e, Textos.Idiomas);
		}

		private void Button_Loaded(object sender, EventArgs e)
		{
			Eventos.Button_Idioma(sender, e, Textos.Idiomas);
		}
		#endregion IDIOMAS

		private void Window_Closed(object sender, EventArgs e) { PantallaSalir(0); }

	}
}
