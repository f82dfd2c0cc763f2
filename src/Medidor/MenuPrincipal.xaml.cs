/*
 * Main menu window that opens the meter's data screens over one shared device connection handed
 * over by the Inicio screen. On construction it leaves at once if the device is not connected,
 * then reads a register block to pick the application name from the reply length. Each button
 * builds a new screen, passes it this menu and the device, and hides the menu. That screen shows
 * the menu again when it exits. Leaving the menu, by button or by closing the window, disconnects
 * the device and shows Inicio again.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Librerias.Clases;
using Aplicacion.Recursos;
using Librerias.Controles;
using System.Windows.Threading;

namespace Aplicacion
{ 
    public partial class MenuPrincipal : Window
    {
        public int MODELO_EQUIPO = -1;
        private Inicio pantalla_Inicio;
        private ConfiguracionEquipo pantalla_configuracion;
        private ValoresEnergia pantalla_valoresEnergia;
        private ValoresInstantaneos pantalla_valoresInstantaneos;
        private ValoresEnergiaCuadrantes pantalla_valoresEnergiaCuadrantes;
        private ValoresEnergiaDemanda pantalla_valoresEnergiaDemanda;
        private Librerias.Clases.Dispositivo disp;
        /// <summary>
        /// Language texts taken from Inicio; the screens opened from here copy this same reference
        /// in their constructors.
        /// </summary>
        public Recursos.Textos Textos; // Idioma


        #region Eventos
        //=====================================================
        // Constructor
        //=====================================================
        public MenuPrincipal(Inicio pPantalla, Dispositivo pDisp)
        {
            InitializeComponent();

            this.Textos = pPantalla.Textos; // Idioma

            this.disp = pDisp;

            pantalla_Inicio = pPantalla;

            // PantallaSalir(1) disconnects, shows Inicio and closes this window, yet the
            // constructor still goes on to the model read below.
            if (!pDisp.EstaConectado())
            {
                PantallaSalir(1);
            }

            this.ModeloEquipoObtener();
        }

        /// <summary>
        /// The name key depends only on the reply length. A null or other-length reply selects the
        /// non-T name. Any exception leaves the name as it was, since the catch does nothing.
        /// </summary>
        public void ModeloEquipoObtener()
        {
            try
            {
                byte[] Respuesta_1 = null;
                disp.Lectura(0x8100, 4, ref Respuesta_1, VariablesEquipo.RESPUESTA_TIEMPO);
                // The expected length depends on the protocol mode. Under TCP an 11-byte reply
                // selects the T name, while a 13-byte reply under TCP selects the other one.
                if (Respuesta_1 != null && Respuesta_1.Length == (disp.modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_TCP ? 11 : 13))
                {                    
                    Librerias.Clases.Configuracion.SetAplicacionNombre(this, "AppNombreM1DL3T-MID");                    
                }
                else
                {
                    Librerias.Clases.Configuracion.SetAplicacionNombre(this, "AppNombreM1DL3-MID");
                }
            }
            catch (Exception ex)
            {

            }
        }

        //=====================================================
        // Botones
        //=====================================================

        private void btn_ValoresInstantaneos_Click(object sender, RoutedEventArgs e)
        {
            // A fresh screen is built on every click, replacing the previous field value. The menu
            // is hidden, not closed, so the screen can make it visible again when it exits.
            pantalla_valoresInstantaneos = new ValoresInstantaneos(this, disp);
            this.Visibility = Visibility.Hidden;
            pantalla_valoresInstantaneos.Show();
        }

        private void btn_ValoresEnergia_Click(object sender, RoutedEventArgs e)
        {
            pantalla_valoresEnergia = new ValoresEnergia(this, disp);
            this.Visibility = Visibility.Hidden;
            pantalla_valoresEnergia.Show();
        }

        private void btn_ValoresEnergiaCuadrantes_Click(object sender, RoutedEventArgs e)
        {
            pantalla_valoresEnergiaCuadrantes = new ValoresEnergiaCuadrantes(this, disp);
            this.Visibility = Visibility.Hidden;
            pantalla_valoresEnergiaCuadrantes.Show();
        }

        private void btn_ValoresEnergiaDemanda_Click(object sender, RoutedEventArgs e)
        {
            pantalla_valoresEnergiaDemanda = new ValoresEnergiaDemanda(this, disp);
            this.Visibility = Visibility.Hidden;
            pantalla_valoresEnergiaDemanda.Show();
        }

        private void btn_Configuracion_Click(object sender, RoutedEventArgs e)
        {
            pantalla_configuracion = new ConfiguracionEquipo(this, disp);
            this.Visibility = Visibility.Hidden;
            pantalla_configuracion.Show();            
        }

        private void btn_Salir_Click(object sender, RoutedEventArgs e)
        {
            PantallaSalir(1);
        }
        #endregion

        /// <summary>
        /// pOpcion 1 also closes the window. Close raises Closed, which calls this again with 0, so
        /// the disconnect steps run once more from there.
        /// </summary>
        private void PantallaSalir(int pOpcion = 1)
        {
            disp.Desconectar();
            pantalla_Inicio.Visibility = Visibility.Visible;
            pantalla_Inicio.Desconectar();

            if (pOpcion == 1)
            {                
                this.Close(); 
            }
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
            // Translates each label through the shared language texts as it loads.
            Librerias.Clases.Eventos.Label_Idioma(sender, e, Textos.Idiomas);
        }

        private void Boton_Loaded(object sender, RoutedEventArgs e)
        {
            Librerias.Clases.Eventos.Boton_Idioma(sender, e, Textos.Idiomas);
        }

        /// <summary>
        /// Any way of closing, including the title bar, disconnects the device and returns to
        /// Inicio.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            PantallaSalir(0);
        }
    }
}
