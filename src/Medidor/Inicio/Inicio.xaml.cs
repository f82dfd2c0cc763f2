/*
 * Start screen that collects serial (RTU) or TCP connection settings and connects a Dispositivo.
 * Once the device answers an identity read, it opens MenuPrincipal with that device and hides
 * itself. IniciarPantalla builds the texts and a new Dispositivo and fills the selectors. The COM
 * and TCP/IP buttons set the protocol mode that Conectar and CambiarTipoConexion branch on. The
 * screen also opens the language dialog, which may replace it with a new instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Librerias.Componentes;
using Librerias.Clases;
using Aplicacion.Recursos;

namespace Aplicacion
{
  /// <summary>
  /// Lógica de interacción para Inicio.xaml
  /// </summary>
  public partial class Inicio : Window
  {
    #region Variables Generales
    Dispositivo disp;
    public Textos Textos;
    #endregion

    #region Constructor
    /// <summary>
    /// A call to new Inicio() binds to this constructor rather than the one with a default
    /// argument, so it uses the saved language, first storing Español when none is saved.
    /// </summary>
    public Inicio()
    {
      InitializeComponent();

      if(Configuracion.GetAplicacionIdioma().Length == 0)
        Configuracion.SetAplicacionIdioma("Español");

      IniciarPantalla(Configuracion.GetAplicacionIdioma());
    }

    public Inicio(String pIdioma = "Español")
    {
      InitializeComponent();
      IniciarPantalla(pIdioma);
    }
    #endregion

    #region Métodos Generales
    private void IniciarPantalla(String pIdioma = "Español")
    {
      Textos = new Textos(pIdioma);
      disp = new Dispositivo();

      CargarDatos();
      Configuracion.SetAplicacionNombre(this, "AppNombre");
    }

    private void ActualizarPuertos()
    {
      cb_Puerto.Items.Clear();
      disp.VAR_PUERTOS_COM = Dispositivo.getAllPuertos();
      
      foreach (String p in disp.VAR_PUERTOS_COM)
      cb_Puerto.Items.Add(p);
    }

    private void CargarDatos()
    {
      ActualizarPuertos();
      
      // -1 is kept in VAR_BAUDIOS but left out of the combo; the last combo entry, 115200, is
      // selected by default.
      disp.VAR_BAUDIOS = new int[] { -1, 300, 600, 1200, 2400, 4800, 9600, 19200, 38400, 115200};
      
      foreach (int b in disp.VAR_BAUDIOS)
      if(b != -1) cb_Baudios.Items.Add(b);
      
      foreach (String m in Dispositivo.VAR_MODO)
      cb_Modo.Items.Add(m);
      
      if(cb_Puerto.Items.Count != 0)
      cb_Puerto.SelectedIndex = 0;
      cb_Baudios.SelectedIndex = cb_Baudios.Items.Count-1;
      cb_Modo.SelectedIndex = 0;
      
      txt_Identidad.Text = "1";
    }

    private void btn_Conectar_Click(object sender, RoutedEventArgs e)
    {
      Conectar();
    }

    /// <summary>
    /// Reads the identity registers with 1.5 times the usual response-time value. When the reply
    /// has at least five bytes, bytes 3 and 4 are combined into the identity; any exception or
    /// shorter reply gives false.
    /// </summary>
    public bool ConexionValidar()
    {
      try{
        byte[] res = null;
        disp.Lectura(VariablesEquipo.ID_DIR, VariablesEquipo.ID_CANT_REG, ref res, (int)(VariablesEquipo.RESPUESTA_TIEMPO*1.5));
        if(res != null && res.Length >= 5){
          disp.SetIdentidad(Variables.getInt16(res[3], res[4]));
          return true;
        }
      }catch(Exception)
      {}
      return false;
    }

    public void Conectar()
    {
      try{
        int con = 0;
        disp.PARAM_CONEXION = new int[]{4099, 1, 4108, 1, -1, -1};
        
        if(disp.modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_TCP)
        {
          if (txt_DireccionTCPIP.Text == "" || txt_Puerto.Text == "" )
          {
            new Alerta(this, Alerta.ICO_ALERTA, Textos.Idiomas.Get("Campos vacíos")).Show();
            return;
          }
        }

        // Convert.ToInt32 throws on an empty or non-numeric identity, baud or port field; the
        // catch below then disconnects and shows the failure popup.
        disp.SetIdentidad(Convert.ToInt32(txt_Identidad.Text));
        
        if(disp.modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_RTU)
        { 
	        con = disp.Conectar(cb_Puerto.Text, Convert.ToInt32(cb_Baudios.Text), cb_Modo.SelectedIndex);
	      }

        if(disp.modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_TCP)
        {
	      con = disp.ConectarTCP(txt_DireccionTCPIP.Text, Convert.ToInt32(txt_Puerto.Text));
	      }

        // A zero from either connect call, or a failed identity read, counts as failure;
        // ConexionValidar runs only when con is non-zero.
        if(con == 0 || !ConexionValidar()){
          disp.Desconectar();
          new Popup(this, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
        }else{
          // On success this window is only hidden, not closed, and MenuPrincipal receives it
          // together with disp.
          new MenuPrincipal(this, disp).Show();
          Visibility = Visibility.Hidden;
        }
      }catch(Exception){
        disp.Desconectar();
        new Popup(this, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
      }
    }

    public void Desconectar()
    {
      if(disp != null) disp.Desconectar();
    }
    #endregion

    #region Controles Generales
    private void btn_PuertoActualizar_Click(object sender, RoutedEventArgs e)
    {
      ActualizarPuertos();
    }
    #endregion

    #region Eventos Generales
    private void btn_ConfigInfoInicial_Click(object sender, RoutedEventArgs e)
    {
      // Hidden before the modal dialog opens; IdiomaInformacion shows it again on close unless a
      // new Inicio has replaced it.
      Visibility = Visibility.Hidden; 
      var configuracion = new IdiomaInformacion(this);
      configuracion.ShowDialog();
    }
    #endregion

    #region Eventos Automáticos
    private void Label_Loaded(object sender, RoutedEventArgs e)
    {
      Eventos.Label_Idioma(sender, e, Textos.Idiomas);
    }

    private void Button_Loaded(object sender, EventArgs e)
    {
      Eventos.Button_Idioma(sender, e, Textos.Idiomas);
    }
    #endregion

    private void btnCOM_Click(object sender, RoutedEventArgs e)
    {
      disp.modbus.MODO_PROTOCOLO = Modbus.MODO_PROTOCOLO_RTU;
      CambiarTipoConexion();
    }

    private void btnTCPIP_Click(object sender, RoutedEventArgs e)
    {
      disp.modbus.MODO_PROTOCOLO = Modbus.MODO_PROTOCOLO_TCP;
      CambiarTipoConexion();
    }

    private void CambiarTipoConexion()
    {
      // The active mode's button gets the Boton style and the other gets Boton_1, and only the
      // matching settings panel stays visible.
      if(disp.modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_RTU)
      {
        btnCOM.Style = FindResource("Boton") as Style;
        btnTCPIP.Style = FindResource("Boton_1") as Style;
        p_COM.Visibility = Visibility.Visible;
        p_TCPIP.Visibility = Visibility.Hidden;
      }
      if(disp.modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_TCP)
      {
        btnCOM.Style = FindResource("Boton_1") as Style;
        btnTCPIP.Style = FindResource("Boton") as Style;
        p_COM.Visibility = Visibility.Hidden;
        p_TCPIP.Visibility = Visibility.Visible;
      }
    }
  }
}
