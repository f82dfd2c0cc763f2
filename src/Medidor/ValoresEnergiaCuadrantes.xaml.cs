/*
 * Shows a meter's reactive energy in four quadrants, each as a total plus tariffs 1 to 4, and
 * keeps it refreshed from the device. The constructor reads the tariff setup once to decide
 * whether the tariff-4 fields show, then starts a BackgroundWorker. The worker repeatedly reads a
 * register block into the shared Respuesta field and reports progress, so CargarDatos decodes and
 * displays it on the UI thread. Leaving by the exit button or by closing the window cancels the
 * worker and shows the previous menu again.
 */
namespace Aplicacion {
    using Aplicacion.Recursos;
    using Librerias.Clases;
    using MaterialDesignThemes.Wpf;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public partial class ValoresEnergiaCuadrantes : Window {
        /// <summary>
        /// Menu that opened this window: it supplies Textos, owns the tariff-error popup and is
        /// made visible again on exit.
        /// </summary>
        private MenuPrincipal pantalla_Anterior;
        private Librerias.Clases.Dispositivo disp;
        private BackgroundWorker BGW_Datos;
        public Textos Textos;
        /// <summary>
        /// Set by Window_ContentRendered; until then Loaded handlers translate control text.
        /// </summary>
        private bool PANTALLA_CARGADA;
        private bool TIENE_TARIFA_4;
        /// <summary>
        /// Latest raw reply passed from the worker thread to CargarDatos; null means there is
        /// nothing new to show.
        /// </summary>
        private byte[] Respuesta;

        public ValoresEnergiaCuadrantes(MenuPrincipal pPantalla, Librerias.Clases.Dispositivo pDisp) {
            InitializeComponent();
            this.Textos = pPantalla.Textos;
            this.disp = pDisp;
            this.pantalla_Anterior = pPantalla;
            // Zero lets the first poll report without waiting; BGW_Datos_ProgressChanged raises
            // the interval to 3000 ms after the first display.
            this.disp.TIEMPO_DATOS = 0;

            // Runs synchronously on the UI thread before polling starts, so construction waits for
            // this read.
            CargaCamposTarifas();
            CargarTareasAutomaticas();
        }

        private void CargarDatos() {
            try {
                // Cleared after each display, so a progress report with no new reply does nothing.
                if (this.Respuesta == null) {
                    return;
                }
                byte[] datos = this.Respuesta;
                // Values start at offset 3 and take 4 bytes each, five per quadrant (total, then
                // tariffs 1 to 4), so quadrant q, slot k begins at 3 + 20*(q-1) + 4*k; for example
                // quadrant 3, tariff 2 gives 3 + 40 + 8 = 51. Each integer is divided by 100, so
                // 12345 shows as 123.45 kvarh.
                this.txt_EnergiaReactivaTotalCuadrante1.Set((Librerias.Clases.Variables.getInt32(datos[3], datos[4], datos[5], datos[6]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal1Cuadrante1.Set((Librerias.Clases.Variables.getInt32(datos[7], datos[8], datos[9], datos[10]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal2Cuadrante1.Set((Librerias.Clases.Variables.getInt32(datos[11], datos[12], datos[13], datos[14]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal3Cuadrante1.Set((Librerias.Clases.Variables.getInt32(datos[15], datos[16], datos[17], datos[18]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal4Cuadrante1.Set((Librerias.Clases.Variables.getInt32(datos[19], datos[20], datos[21], datos[22]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotalCuadrante2.Set((Librerias.Clases.Variables.getInt32(datos[23], datos[24], datos[25], datos[26]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal1Cuadrante2.Set((Librerias.Clases.Variables.getInt32(datos[27], datos[28], datos[29], datos[30]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal2Cuadrante2.Set((Librerias.Clases.Variables.getInt32(datos[31], datos[32], datos[33], datos[34]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal3Cuadrante2.Set((Librerias.Clases.Variables.getInt32(datos[35], datos[36], datos[37], datos[38]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal4Cuadrante2.Set((Librerias.Clases.Variables.getInt32(datos[39], datos[40], datos[41], datos[42]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotalCuadrante3.Set((Librerias.Clases.Variables.getInt32(datos[43], datos[44], datos[45], datos[46]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal1Cuadrante3.Set((Librerias.Clases.Variables.getInt32(datos[47], datos[48], datos[49], datos[50]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal2Cuadrante3.Set((Librerias.Clases.Variables.getInt32(datos[51], datos[52], datos[53], datos[54]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal3Cuadrante3.Set((Librerias.Clases.Variables.getInt32(datos[55], datos[56], datos[57], datos[58]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal4Cuadrante3.Set((Librerias.Clases.Variables.getInt32(datos[59], datos[60], datos[61], datos[62]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotalCuadrante4.Set((Librerias.Clases.Variables.getInt32(datos[63], datos[64], datos[65], datos[66]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal1Cuadrante4.Set((Librerias.Clases.Variables.getInt32(datos[67], datos[68], datos[69], datos[70]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal2Cuadrante4.Set((Librerias.Clases.Variables.getInt32(datos[71], datos[72], datos[73], datos[74]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal3Cuadrante4.Set((Librerias.Clases.Variables.getInt32(datos[75], datos[76], datos[77], datos[78]) / 100d).ToString(), "kvarh");
                this.txt_EnergiaReactivaTotal4Cuadrante4.Set((Librerias.Clases.Variables.getInt32(datos[79], datos[80], datos[81], datos[82]) / 100d).ToString(), "kvarh");
                // Only reached when all twenty values were decoded; after an exception the reply
                // is kept.
                this.Respuesta = null;
            } catch (Exception) {
                // Any failure, such as a reply shorter than 83 bytes, ends decoding at that field
                // and shows a non-blocking alert.
                new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_ERROR, Textos.Idiomas.Get("No se pudo conectar al dispositivo")).Show();
            }
        }

        private void CargaCamposTarifas() {
            try {
                int cant = 16;
                byte[] respuesta = null;
                // Reads 16 registers from 0x8100, allowing three quarters of the usual response
                // time.
                this.disp.Lectura(0x8100, cant, ref respuesta, (int)(VariablesEquipo.RESPUESTA_TIEMPO * 0.75));
                int i = 0;
                // Checks the eight bytes at 6, 10, 14, up to 34; a single 4 among them is enough
                // to enable tariff 4.
                for (i = 0; i < cant / 2; i++) {
                    if (Convert.ToInt32(respuesta[6 + (i * 4)]) == 4) {
                        this.TIENE_TARIFA_4 = true;
                    }
                }

                // Hidden rather than Collapsed, so the layout keeps the space of the tariff-4
                // rows.
                this.lbl_EnergiaReactivaTotal4Cuadrante1.Visibility = this.txt_EnergiaReactivaTotal4Cuadrante1.Visibility = this.lbl_EnergiaReactivaTotal4Cuadrante2.Visibility = this.txt_EnergiaReactivaTotal4Cuadrante2.Visibility = this.lbl_EnergiaReactivaTotal4Cuadrante3.Visibility = this.txt_EnergiaReactivaTotal4Cuadrante3.Visibility = this.lbl_EnergiaReactivaTotal4Cuadrante4.Visibility = this.txt_EnergiaReactivaTotal4Cuadrante4.Visibility = this.TIENE_TARIFA_4 ? Visibility.Visible : Visibility.Hidden;
            } catch (Exception) {
                // ShowDialog blocks construction until the popup is closed; the tariff-4 fields
                // then keep their markup visibility.
                new Librerias.Componentes.Popup(this.pantalla_Anterior, this.Textos.Idiomas.Get("Alerta"), this.Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
            }
        }

        private void PantallaSalir(int pOpcion = 1) {
            this.BGW_Datos.CancelAsync();
            this.pantalla_Anterior.Visibility = Visibility.Visible;
            // Option 0 comes from Window_Closed, where the window is already closing and must not
            // be closed again.
            if (pOpcion == 1) {
                this.Close();
            }
        }

        private void btn_Salir_Click(object sender, RoutedEventArgs e) {
            // Close then raises Window_Closed, so the cancel and menu restore run a second time
            // with option 0.
            PantallaSalir(1);
        }

        private void CargarTareasAutomaticas() {
            this.BGW_Datos = new BackgroundWorker();
            this.BGW_Datos.DoWork += new DoWorkEventHandler(BGW_Datos_DoWork);
            this.BGW_Datos.ProgressChanged += new ProgressChangedEventHandler(BGW_Datos_ProgressChanged);
            // Both flags are required: ReportProgress and CancelAsync throw
            // InvalidOperationException when their flag is off.
            this.BGW_Datos.WorkerReportsProgress = true;
            this.BGW_Datos.WorkerSupportsCancellation = true;
            // Started from the UI thread, so ProgressChanged handlers run back on that thread and
            // may touch controls.
            this.BGW_Datos.RunWorkerAsync();
        }

        private void BGW_Datos_DoWork(object sender, DoWorkEventArgs e) {
            while (!BGW_Datos.CancellationPending) {
                int cantidad = 40;
                byte[] bytes = new byte[Librerias.Clases.Modbus.CantReg(cantidad)];
                // Reads 40 registers from 0x014A, which covers the 80 bytes of the twenty values
                // CargarDatos decodes.
                this.disp.Lectura(0x014A, cantidad, ref bytes, VariablesEquipo.RESPUESTA_TIEMPO);
                this.Respuesta = bytes;
                // The wait comes before the report, so after the first cycle each reading is
                // displayed about three seconds after it was taken.
                Thread.Sleep(this.disp.TIEMPO_DATOS);
                BGW_Datos.ReportProgress(0);
                // Cancellation is checked again after reporting, so a cancel during the sleep ends
                // the loop without another read.
                if (BGW_Datos.CancellationPending) {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void BGW_Datos_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            CargarDatos();
            // Every report after the first makes the worker wait three seconds between reads.
            this.disp.TIEMPO_DATOS = 3000;
        }

        private void Label_Loaded(object sender, RoutedEventArgs e) {
            // Loaded can fire again later, for example when tab content reloads; the flag keeps
            // text from being translated a second time.
            if (!this.PANTALLA_CARGADA) {
                Librerias.Clases.Eventos.Label_Idioma(sender, e, Textos.Idiomas);
            }
        }

        private void Button_Loaded(object sender, EventArgs e) {
            if (!this.PANTALLA_CARGADA) {
                Librerias.Clases.Eventos.Button_Idioma(sender, e, Textos.Idiomas);
            }
        }

        private void TabItem_Loaded(object sender, RoutedEventArgs e) {
            if (!this.PANTALLA_CARGADA) {
                Librerias.Clases.Eventos.TabItem_Idioma(sender, e, Textos.Idiomas);
            }
        }

        private void Window_ContentRendered(object sender, System.EventArgs e) {
            // Marks the first full render, after which the Loaded handlers stop translating.
            this.PANTALLA_CARGADA = true;
        }

        private void Window_Closed(object sender, EventArgs e) {
            // Ensures closing by any means stops polling and brings back the menu.
            PantallaSalir(0);
        }
    }
}
