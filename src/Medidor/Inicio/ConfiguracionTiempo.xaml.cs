/*
 * Shows the date and time read from a connected device once per second, and writes a date and time
 * picked by the user back to it. A BackgroundWorker polls the device, stores the raw reply in
 * Respuesta and reports progress, so CargarFechaHora decodes that reply on the UI thread.
 * GuardarFechaHora sends the values from the date and time pickers. Whenever this window exits,
 * the worker is cancelled and the caller's window is made visible again.
 */
using System;
using System.Windows;
using Librerias.Componentes;
using Aplicacion.Recursos;
using Librerias.Clases;
using System.ComponentModel;

namespace Aplicacion
{
  /// <summary>
  /// Lógica de interacción para ConfiguracionTiempo.xaml
  /// </summary>
  public partial class ConfiguracionTiempo : Window
  {
    #region Variables Generales
    ConfiguracionEquipo pantalla_Anterior;
    Dispositivo disp;
    private BackgroundWorker BGW_FechaHora;
    public Textos Textos;
    byte[] Respuesta;
    #endregion

    /// <summary>
    /// If the device is not connected, closing is queued on the dispatcher so it runs after the
    /// caller has shown this window, and no worker is started.
    /// </summary>
    public ConfiguracionTiempo(ConfiguracionEquipo pPantalla, Dispositivo pDisp)
    {
      InitializeComponent();
      Textos = pPantalla.Textos;

      disp = pDisp;
      pantalla_Anterior = pPantalla;

      if(!pDisp.EstaConectado())
      {
        Dispatcher.BeginInvoke(new Action(() => PantallaSalir()));   // se cierra despues de que quien la abre la muestre
        return;
      }

      CargarDatos();
      CargarTareasAutomaticas();
    }

    /// <summary>
    /// pOpcion 1 also closes the window; Window_Closed passes 0 because the window is already
    /// closing by then.
    /// </summary>
    private void PantallaSalir(int pOpcion = 1)
    {
      BGW_FechaHora?.CancelAsync();
      pantalla_Anterior.Visibility = Visibility.Visible;

      if(pOpcion == 1)
        Close();
    }

    private void CargarDatos()
    {
      dp_Fecha.Fecha = DateTime.Now;
      tp_Hora.Tiempo = DateTime.Now;
    }

    private void CargarFechaHora()
    {
      try
      {
        byte[] d = Respuesta;
        // Each byte is decoded as BCD: printing it in hex and parsing those digits as decimal
        // turns 0x25 into 25. The year joins the first two digits of the current year with that
        // value, so in 2024 a byte 0x25 shows as 2025. The month value minus one indexes
        // VAL_MESES, and index 7 of the reply is not read.
        lbl_FechaYYYY.Content = (DateTime.Now.Year.ToString().Substring(0, 2) + Convert.ToInt32(d[4].ToString("X")).ToString("00"));
        lbl_FechaMM.Content = Textos.Idiomas.Get(Variables.VAL_MESES[Convert.ToInt32(d[5].ToString("X")) - 1]);
        lbl_FechaDD.Content = Convert.ToInt32(d[6].ToString("X")).ToString("00");
        lbl_HoraHH.Content = Convert.ToInt32(d[8].ToString("X")).ToString("00");
        lbl_HoraMM.Content = Convert.ToInt32(d[9].ToString("X")).ToString("00");
        lbl_HoraSS.Content = Convert.ToInt32(d[10].ToString("X")).ToString("00");
      }
      catch (Exception)
      { 
        new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("No se pudo conectar al dispositivo")).Show();
      }
    }

    private void GuardarFechaHora()
    {
      try
      {
        DateTime fecha = new DateTime(dp_Fecha.Año, dp_Fecha.Mes, dp_Fecha.Dia, tp_Hora.Hora, tp_Hora.Minuto, tp_Hora.Segundo);
        // Eight bytes fill four 16-bit Modbus registers starting at 4103, written with function
        // 0x10. The order is a zero byte, then the two-digit year, month, day, day of week (Sunday
        // is 0), hour, minute and second.
        byte[] DATOS = new byte[8], res = null;
        DATOS[0] = 0x00;
        DATOS[1] = (byte)(Variables.EnteroAHex(dp_Fecha.Año_AA));
        DATOS[2] = (byte)(Variables.EnteroAHex(dp_Fecha.Mes));
        DATOS[3] = (byte)(Variables.EnteroAHex(dp_Fecha.Dia));
        DATOS[4] = (byte)(Variables.EnteroAHex(Convert.ToInt32(dp_Fecha.Fecha.DayOfWeek)));
        DATOS[5] = (byte)(Variables.EnteroAHex(tp_Hora.Hora));
        DATOS[6] = (byte)(Variables.EnteroAHex(tp_Hora.Minuto));
        DATOS[7] = (byte)(Variables.EnteroAHex(tp_Hora.Segundo));
        if(disp.Escritura(4103, 4, DATOS, ref res, VariablesEquipo.RESPUESTA_TIEMPO, Modbus.MB_COMANDO_ESCRITURA_0x10) == Modbus.RES_OK)
          new Alerta(this, Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS")).Show();
        else
          new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
      }
      catch (Exception)
      {
        new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
      }
    }

    private void CargarTareasAutomaticas()
    {
      BGW_FechaHora = new BackgroundWorker();
      BGW_FechaHora.DoWork += new DoWorkEventHandler(BGW_FechaHora_DoWork);
      BGW_FechaHora.ProgressChanged += new ProgressChangedEventHandler(BGW_FechaHora_ProgressChanged);
      BGW_FechaHora.WorkerReportsProgress = true;
      BGW_FechaHora.WorkerSupportsCancellation = true;
      BGW_FechaHora.RunWorkerAsync();
    }

    private void btn_Guardar_Click(object sender, RoutedEventArgs e)
    {
      GuardarFechaHora();
    }

    private void btn_Salir_Click(object sender, RoutedEventArgs e)
    {
      PantallaSalir();
    }

    private void BGW_FechaHora_DoWork(object sender, DoWorkEventArgs e)
    {
      // Runs on the worker thread. Each pass reads four registers at 4103 into a fresh buffer,
      // publishes it through Respuesta, waits one second and then requests a UI update;
      // cancellation is checked before each pass and after the wait.
      while(!BGW_FechaHora.CancellationPending)
      {
        int cant_byte = 4;
        byte[] res = new byte[Modbus.CantReg(cant_byte)];
        disp.Lectura(4103, cant_byte, ref res, VariablesEquipo.RESPUESTA_TIEMPO);
        Respuesta = res;
        System.Threading.Thread.Sleep(1000);
        BGW_FechaHora.ReportProgress(0);

        if(BGW_FechaHora.CancellationPending)
        {
          e.Cancel = true;
          break;
        }
      }
    }

    private void BGW_FechaHora_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      CargarFechaHora();
    }

    private void Label_Loaded(object sender, RoutedEventArgs e)
    {
      Eventos.Label_Idioma(sender, e, Textos.Idiomas);
    }

    private void Button_Loaded(object sender, EventArgs e)
    {
      Eventos.Button_Idioma(sender, e, Textos.Idiomas);
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      PantallaSalir(0);
    }
  }
}
