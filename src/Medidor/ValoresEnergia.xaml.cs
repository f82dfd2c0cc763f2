/*
 * Shows the meter's active and reactive energy counters, each as a total plus four tariffs,
 * imported and exported, and refreshes them from the device. The constructor first reads the
 * tariff configuration once and synchronously, to decide whether the tariff-4 fields are visible.
 * Only then does it start a BackgroundWorker that loops over three register reads and passes the
 * replies to the UI thread through ReportProgress. There the reply fields are stored and decoded
 * into the display controls. The device's TIEMPO_DATOS is set to 0 so the first refresh comes at
 * once, then raised after the first update to space later passes. Exiting cancels the worker and
 * shows the menu again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;

using Librerias.Clases;
using Aplicacion.Recursos;
using Librerias.Controles;

namespace Aplicacion
{
    /// <summary>
    /// Interaction logic for ValoresEnergia.xaml
    /// </summary>
    public partial class ValoresEnergia : Window
    {
        //=====================================================
        // Variables
        //=====================================================
        private MenuPrincipal pantalla_Anterior;
        /// <summary>
        /// Same device object as the menu. Its TIEMPO_DATOS is changed here and stays changed after
        /// this screen closes.
        /// </summary>
        private Librerias.Clases.Dispositivo disp;        
        /// <summary>
        /// Created and started in CargarTareasAutomaticas; cancellation is requested in
        /// PantallaSalir.
        /// </summary>
        private BackgroundWorker BGW_Datos;
        public Recursos.Textos Textos; // Idioma
        /// <summary>
        /// Set in ContentRendered. After that, the Loaded handlers skip translation, so elements
        /// that load again are not translated a second time.
        /// </summary>
        private bool PANTALLA_CARGADA = false;
        /// <summary>
        /// Only ever set to true, in CargaCamposTarifas.
        /// </summary>
        private bool TIENE_TARIFA_4 = false;

        //=====================================================
        // Respuestas
        //=====================================================
        private byte[] Respuesta_1 = null;
        /// <summary>
        /// Written only on the UI thread in ProgressChanged, holding the blocks read at 0x0140,
        /// 0x010E and 0x012C. A field is null when its read did not return RES_OK.
        /// </summary>
        private byte[] Respuesta_2 = null;
        private byte[] Respuesta_3 = null;
        private byte[] Respuesta_4 = null;        

        //=====================================================
        // Constructor
        //=====================================================
        public ValoresEnergia(MenuPrincipal pPantalla, Dispositivo pDisp)
        {
            InitializeComponent();

            this.Textos = pPantalla.Textos; // Idioma

            this.disp = pDisp;            

            this.pantalla_Anterior = pPantalla;

            // With 0 the worker's first pass does not sleep before reporting; ProgressChanged
            // raises it to 3000 ms.
            disp.TIEMPO_DATOS = 0;

            // This read finishes before the worker starts, so its read and the worker's reads do
            // not overlap on the device.
            this.CargaCamposTarifas();

            this.CargarTareasAutomaticas();
        }

        //=====================================================
        // Impleemntaciones
        //=====================================================
        private void CargarDatos()
        {
            // If any block is missing, an alert is shown and the controls keep their previous
            // values. Respuesta_2 is required here but none of its bytes are displayed.
            try
            {
                if (Respuesta_2 == null || Respuesta_3 == null || Respuesta_4 == null)
                {
                    new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_ERROR, Textos.Idiomas.Get("No se pudo conectar al dispositivo")).Show();
                    return;
                }

                byte[] Respuesta;

                // Each counter is 4 bytes. The first starts at index 3, and the counters run
                // total, 1, 2, 3, 4 imported, then the same order exported, so the last one uses
                // bytes 39 to 42 and the reply needs at least 43 bytes. A raw value of 123456 is
                // shown as 1234.56 kWh.
                Respuesta = Respuesta_3;
                    txt_EnergiaActivaImportadaTotal.Set(((double)Variables.getInt32(Respuesta[3], Respuesta[4], Respuesta[5], Respuesta[6]) / 100).ToString(), "kWh");
                    txt_EnergiaActivaImportada1.Set(((double)Variables.getInt32(Respuesta[7], Respuesta[8], Respuesta[9], Respuesta[10]) / 100).ToString(), "kWh");
                    txt_EnergiaActivaImportada2.Set(((double)Variables.getInt32(Respuesta[11], Respuesta[12], Respuesta[13], Respuesta[14]) / 100).ToString(), "kWh");
                    txt_EnergiaActivaImportada3.Set(((double)Variables.getInt32(Respuesta[15], Respuesta[16], Respuesta[17], Respuesta[18]) / 100).ToString(), "kWh");
                    txt_EnergiaActivaImportada4.Set(((double)Variables.getInt32(Respuesta[19], Respuesta[20], Respuesta[21], Respuesta[22]) / 100).ToString(), "kWh");

                    txt_EnergiaActivaExportadaTotal.Set(((double)Variables.getInt32(Respuesta[23], Respuesta[24], Respuesta[25], Respuesta[26]) / 100).ToString(), "kWh");
                    txt_EnergiaActivaExportada1.Set(((double)Variables.getInt32(Respuesta[27], Respuesta[28], Respuesta[29], Respuesta[30]) / 100).ToString(), "kWh");
                    txt_EnergiaActivaExportada2.Set(((double)Variables.getInt32(Respuesta[31], Respuesta[32], Respuesta[33], Respuesta[34]) / 100).ToString(), "kWh");
                    txt_EnergiaActivaExportada3.Set(((double)Variables.getInt32(Respuesta[35], Respuesta[36], Respuesta[37], Respuesta[38]) / 100).ToString(), "kWh");
                    txt_EnergiaActivaExportada4.Set(((double)Variables.getInt32(Respuesta[39], Respuesta[40], Respuesta[41], Respuesta[42]) / 100).ToString(), "kWh");

                // Same byte layout and scaling as the active block, shown in kvarh.
                Respuesta = Respuesta_4;
                    txt_EnergiaReactivaImportadaTotal.Set(((double)Variables.getInt32(Respuesta[3], Respuesta[4], Respuesta[5], Respuesta[6]) / 100).ToString(), "kvarh");
                    txt_EnergiaReactivaImportada1.Set(((double)Variables.getInt32(Respuesta[7], Respuesta[8], Respuesta[9], Respuesta[10]) / 100).ToString(), "kvarh");
                    txt_EnergiaReactivaImportada2.Set(((double)Variables.getInt32(Respuesta[11], Respuesta[12], Respuesta[13], Respuesta[14]) / 100).ToString(), "kvarh");
                    txt_EnergiaReactivaImportada3.Set(((double)Variables.getInt32(Respuesta[15], Respuesta[16], Respuesta[17], Respuesta[18]) / 100).ToString(), "kvarh");
                    txt_EnergiaReactivaImportada4.Set(((double)Variables.getInt32(Respuesta[19], Respuesta[20], Respuesta[21], Respuesta[22]) / 100).ToString(), "kvarh");

                    txt_EnergiaReactivaExportadaTotal.Set(((double)Variables.getInt32(Respuesta[23], Respuesta[24], Respuesta[25], Respuesta[26]) / 100).ToString(), "kvarh");
                    txt_EnergiaReactivaExportada1.Set(((double)Variables.getInt32(Respuesta[27], Respuesta[28], Respuesta[29], Respuesta[30]) / 100).ToString(), "kvarh");
                    txt_EnergiaReactivaExportada2.Set(((double)Variables.getInt32(Respuesta[31], Respuesta[32], Respuesta[33], Respuesta[34]) / 100).ToString(), "kvarh");
                    txt_EnergiaReactivaExportada3.Set(((double)Variables.getInt32(Respuesta[35], Respuesta[36], Respuesta[37], Respuesta[38]) / 100).ToString(), "kvarh");
                    txt_EnergiaReactivaExportada4.Set(((double)Variables.getInt32(Respuesta[39], Respuesta[40], Respuesta[41], Respuesta[42]) / 100).ToString(), "kvarh");

                // Clearing every reply means a later call shows the alert unless a new report has
                // filled the fields again.
                Respuesta_1 = Respuesta_2 = Respuesta_3 = Respuesta_4 = null;
            }
            catch (Exception ex)
            {
                // A reply shorter than 43 bytes throws on indexing and ends up here with the same
                // alert.
                new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_ERROR, Textos.Idiomas.Get("No se pudo conectar al dispositivo")).Show();
            }
        }

        /// <summary>
        /// Reads 16 registers at half the normal timeout and checks 8 entries, the bytes at 6 + 4·i
        /// for i from 0 to 7 (indices 6, 10, … 34). For example, a value of 4 at index 14 (i = 2)
        /// makes the tariff-4 fields visible. A null reply throws, the popup is shown and the
        /// visibility assignment is skipped.
        /// </summary>
        private void CargaCamposTarifas()
        {
            try
            {
                int Modbus_CantReg;
                byte[] Respuesta;

                Modbus_CantReg = 16;                
                Respuesta = null;
                disp.Lectura(Convert.ToUInt16(0x8100), Modbus_CantReg, ref Respuesta, VariablesEquipo.RESPUESTA_TIEMPO / 2);

                for (int i = 0; i < (Modbus_CantReg / 2); i++)
                {
                    if (Convert.ToInt32(Respuesta[6 + (i * 4)]) == 4)
                    {
                        this.TIENE_TARIFA_4 = true;
                    }
                }

                // Hidden, unlike Collapsed, keeps the space of these fields in the layout.
                lbl_EnergiaActivaImportada4.Visibility = 
                txt_EnergiaActivaImportada4.Visibility =
                lbl_EnergiaActivaExportada4.Visibility =
                txt_EnergiaActivaExportada4.Visibility =
                lbl_EnergiaReactivaImportada4.Visibility =
                txt_EnergiaReactivaImportada4.Visibility =
                lbl_EnergiaReactivaExportada4.Visibility =
                txt_EnergiaReactivaExportada4.Visibility = this.TIENE_TARIFA_4 ? Visibility.Visible : Visibility.Hidden;
            }
            catch (Exception ex)
            {
                new Librerias.Componentes.Popup(pantalla_Anterior, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
            }
        }

        /// <summary>
        /// CancelAsync only requests a stop, and the loop ends at its next check of
        /// CancellationPending. pOpcion 0 comes from Window_Closed, where the window is already
        /// closing.
        /// </summary>
        private void PantallaSalir(int pOpcion = 1)
        {
            this.BGW_Datos.CancelAsync();
            pantalla_Anterior.Visibility = Visibility.Visible;            

            if (pOpcion == 1)
            {                
                this.Close();                

            }
            
        }

        //=====================================================
        // Botones
        //===================================================== 
        private void btn_Salir_Click(object sender, RoutedEventArgs e)
        {
            PantallaSalir(1);
        }
        
        //=====================================================
        // Tareas automaticas
        //===================================================== 
        private void CargarTareasAutomaticas()
        {
            // WorkerReportsProgress and WorkerSupportsCancellation must be true, or ReportProgress
            // and CancelAsync throw InvalidOperationException.
            this.BGW_Datos = new BackgroundWorker();
            this.BGW_Datos.DoWork += new DoWorkEventHandler(BGW_Datos_DoWork);
            this.BGW_Datos.ProgressChanged += new ProgressChangedEventHandler(BGW_Datos_ProgressChanged);
            this.BGW_Datos.WorkerReportsProgress = true;
            this.BGW_Datos.WorkerSupportsCancellation = true;
            this.BGW_Datos.RunWorkerAsync();
        }

        /// <summary>
        /// Runs off the UI thread and touches no controls; every pass reads three blocks and
        /// reports them together, with null for each failed read.
        /// </summary>
        private void BGW_Datos_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!BGW_Datos.CancellationPending)
            {
                int Modbus_CantReg;
                byte[] Respuesta, Respuesta2, Respuesta3;

                //=====================================================
                Modbus_CantReg = 10;                
                Respuesta = new byte[Modbus.CantReg(Modbus_CantReg)];
                Modbus_CantReg = 10;                
                Respuesta = new byte[Modbus.CantReg(Modbus_CantReg)];                
                // A new buffer before each read keeps the array kept in Respuesta2 from being
                // reused as the next read's buffer.
                Respuesta2 = disp.Lectura(0x0140, Modbus_CantReg, ref Respuesta, VariablesEquipo.RESPUESTA_TIEMPO / 2) == Modbus.RES_OK ? Respuesta : null;
                Modbus_CantReg = 20;
                Respuesta = new byte[Modbus.CantReg(Modbus_CantReg)];
                // The 20-register blocks get twice the normal timeout, and the 10-register block
                // gets half of it.
                Respuesta3 = disp.Lectura(0x010E, Modbus_CantReg, ref Respuesta, VariablesEquipo.RESPUESTA_TIEMPO * 2) == Modbus.RES_OK ? Respuesta : null;
                Modbus_CantReg = 20;
                Respuesta = new byte[Modbus.CantReg(Modbus_CantReg)];
                if (disp.Lectura(0x012C, Modbus_CantReg, ref Respuesta, VariablesEquipo.RESPUESTA_TIEMPO * 2) != Modbus.RES_OK) Respuesta = null;

                // Suspender mientras reciba datos
                System.Threading.Thread.Sleep(disp.TIEMPO_DATOS);  

                //=====================================================
                BGW_Datos.ReportProgress(0, new byte[][] { Respuesta2, Respuesta3, Respuesta });   // las respuestas pasan al hilo de la pantalla

                // Checking again right after the report ends the loop without starting another
                // round of reads; e.Cancel marks the run as cancelled.
                if (BGW_Datos.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread because the worker was started from it. Array positions match the
        /// report: [0] is the 0x0140 block, [1] is the 0x010E block for active energy and [2] is
        /// the 0x012C block for reactive energy.
        /// </summary>
        private void BGW_Datos_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            byte[][] respuestas = (byte[][])e.UserState;
            Respuesta_2 = respuestas[0];
            Respuesta_3 = respuestas[1];
            Respuesta_4 = respuestas[2];
            CargarDatos();
            // Later passes sleep 3 s between their reads and their report; the next time the
            // screen opens, its constructor sets this back to 0.
            disp.TIEMPO_DATOS = 3000;
        }
        #region Eventos
        /// <summary>
        /// Translates each label as it loads, but only until the window has first rendered.
        /// </summary>
        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
            if (!PANTALLA_CARGADA)
            {
                Librerias.Clases.Eventos.Label_Idioma(sender, e, Textos.Idiomas);
            }
        }

        private void Button_Loaded(object sender, EventArgs e)
        {
            if (!PANTALLA_CARGADA)
            {
                Librerias.Clases.Eventos.Button_Idioma(sender, e, Textos.Idiomas);
            }
        }

        private void TabItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (!PANTALLA_CARGADA)
            {
                Librerias.Clases.Eventos.TabItem_Idioma(sender, e, Textos.Idiomas);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            PANTALLA_CARGADA = true;           
        }

        #endregion

        /// <summary>
        /// Closing by any route cancels the worker and shows the menu; a button exit reaches this
        /// again through Close.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            PantallaSalir(0);
        }

        
    }
}
