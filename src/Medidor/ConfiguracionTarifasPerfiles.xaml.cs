/*
 * Edits a metering device's tariff schedules in a window with three tabs: a working-day profile
 * and a holiday profile of eight time slots each (hour, minute, tariff), and a list of twenty
 * holiday dates. The constructor fills the tariff combos and then reads each block from device
 * registers through disp.Lectura, unless the device is disconnected, in which case the window
 * closes itself right after being shown. Saving packs the active tab's controls into bytes and
 * sends them with disp.Escritura. Closing by any path makes the calling window visible again, and
 * controls are translated through Textos only until the first render.
 */
#pragma warning disable CS8618
#pragma warning disable CS8600
#pragma warning disable CS8602
using System;
using System.Windows;
using System.Windows.Controls;
using Aplicacion.Recursos;
using Librerias.Clases;
using Librerias.Componentes;

namespace Aplicacion
{
    /// <summary>
    /// Lógica de interacción para ConfiguracionTarifasPerfiles.xaml
    /// </summary>
    public partial class ConfiguracionTarifasPerfiles : Window
    {
        /// <summary>
        /// Calling window: PantallaSalir makes it visible again, and it owns the error popups
        /// raised while loading.
        /// </summary>
        private ConfiguracionEquipo pantalla_Anterior;
        private Librerias.Clases.Dispositivo disp;
        public Aplicacion.Recursos.Textos Textos;
        /// <summary>
        /// Starts false and becomes true in Window_ContentRendered; the Loaded handlers translate
        /// their control only while it is false, so only controls loaded before the first render
        /// get translated.
        /// </summary>
        private bool PANTALLA_CARGADA = false;

        public ConfiguracionTarifasPerfiles(ConfiguracionEquipo pPantalla, Librerias.Clases.Dispositivo pDisp)
        {
            InitializeComponent();
            // Textos is assigned before the connection check so that the Loaded handlers still
            // have a dictionary even when the window closes at once.
            Textos = pPantalla.Textos;

            this.disp = pDisp;
            this.pantalla_Anterior = pPantalla;

            if (!pDisp.EstaConectado())
            {
                // On this path the combos stay empty and no registers are read; Window_Closed will
                // also run PantallaSalir(0), so the previous window is made visible twice, which
                // is harmless.
                Dispatcher.BeginInvoke(new Action(() => PantallaSalir(1)));   // se cierra despues de que quien la abre la muestre
                return;
            }

            // The combos must be filled before CargarDatos sets their SelectedIndex from the
            // device values, otherwise there are no items for those indices to select.
            CargarPerfiles();
            CargarDatos();
        }

        #region Funciones - Eventos

        #region Guardar
        /// <summary>
        /// Only the tab currently shown is written; edits on the other tabs are not sent by this
        /// button. Any index other than 0, 1 or 2 does nothing.
        /// </summary>
        private void btn_GuardarTodo_Click(object sender, RoutedEventArgs e)
        {
            if (tc_Contenedor.SelectedIndex == 0)
                btn_GuardarPerfilLaboral_Click(null, null);

            if (tc_Contenedor.SelectedIndex == 1)
                btn_GuardarPerfilFestivo_Click(null, null);

            if (tc_Contenedor.SelectedIndex == 2)
                btn_GuardarFestivosFechas_Click(null, null);
        }
        private void btn_GuardarPerfilLaboral_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sixteen 16-bit registers give 32 bytes, four per slot for eight slots: hour,
                // minute, a zero byte, then the tariff number. The tariff is the combo index plus
                // one, so an empty combo (-1) sends 0. Example: slot 2 at 07:30 with the third
                // tariff selected fills bytes 4 to 7 with 7, 30, 0, 3.
                int count = 16;
                byte[] valores = new byte[count * 2];
                byte[] respuesta = null;

                valores[00] = (byte)(tp_Tipo1_Hora_1.Hora);
                valores[01] = (byte)(tp_Tipo1_Hora_1.Minuto);
                valores[02] = 0;
                valores[03] = (byte)(cb_Tipo1_Tarifa_1.SelectedIndex + 1);

                valores[04] = (byte)(tp_Tipo1_Hora_2.Hora);
                valores[05] = (byte)(tp_Tipo1_Hora_2.Minuto);
                valores[06] = 0;
                valores[07] = (byte)(cb_Tipo1_Tarifa_2.SelectedIndex + 1);

                valores[08] = (byte)(tp_Tipo1_Hora_3.Hora);
                valores[09] = (byte)(tp_Tipo1_Hora_3.Minuto);
                valores[10] = 0;
                valores[11] = (byte)(cb_Tipo1_Tarifa_3.SelectedIndex + 1);

                valores[12] = (byte)(tp_Tipo1_Hora_4.Hora);
                valores[13] = (byte)(tp_Tipo1_Hora_4.Minuto);
                valores[14] = 0;
                valores[15] = (byte)(cb_Tipo1_Tarifa_4.SelectedIndex + 1);

                valores[16] = (byte)(tp_Tipo1_Hora_5.Hora);
                valores[17] = (byte)(tp_Tipo1_Hora_5.Minuto);
                valores[18] = 0;
                valores[19] = (byte)(cb_Tipo1_Tarifa_5.SelectedIndex + 1);

                valores[20] = (byte)(tp_Tipo1_Hora_6.Hora);
                valores[21] = (byte)(tp_Tipo1_Hora_6.Minuto);
                valores[22] = 0;
                valores[23] = (byte)(cb_Tipo1_Tarifa_6.SelectedIndex + 1);

                valores[24] = (byte)(tp_Tipo1_Hora_7.Hora);
                valores[25] = (byte)(tp_Tipo1_Hora_7.Minuto);
                valores[26] = 0;
                valores[27] = (byte)(cb_Tipo1_Tarifa_7.SelectedIndex + 1);

                valores[28] = (byte)(tp_Tipo1_Hora_8.Hora);
                valores[29] = (byte)(tp_Tipo1_Hora_8.Minuto);
                valores[30] = 0;
                valores[31] = (byte)(cb_Tipo1_Tarifa_8.SelectedIndex + 1);


                // Writes the block at 0x8100 with a timeout of 1.75 times RESPUESTA_TIEMPO,
                // truncated to int. Success means a result equal to Modbus.RES_OK; any other
                // result shows the failure alert. The alert is non-modal (Show), so the window
                // stays usable.
                if (disp.Escritura(0x8100, count, valores, ref respuesta, ((int)(VariablesEquipo.RESPUESTA_TIEMPO * 1.75)), Modbus.MB_COMANDO_ESCRITURA_0x10) == Modbus.RES_OK)
                {
                    new Librerias.Componentes.Alerta(this, Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS")).Show();
                }
                else new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
            catch (Exception ex)
            {
                // An exception while building or sending the block shows the same message as a
                // rejected write, so the two cases look identical to the user.
                new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
        }
        private void btn_GuardarPerfilFestivo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same four-bytes-per-slot layout as the working-day profile, taken from the Tipo2
                // controls.
                int count = 16;
                byte[] valores = new byte[count * 2];
                byte[] respuesta = null;

                valores[00] = (byte)(tp_Tipo2_Hora_1.Hora);
                valores[01] = (byte)(tp_Tipo2_Hora_1.Minuto);
                valores[02] = 0;
                valores[03] = (byte)(cb_Tipo2_Tarifa_1.SelectedIndex + 1);

                valores[04] = (byte)(tp_Tipo2_Hora_2.Hora);
                valores[05] = (byte)(tp_Tipo2_Hora_2.Minuto);
                valores[06] = 0;
                valores[07] = (byte)(cb_Tipo2_Tarifa_2.SelectedIndex + 1);

                valores[08] = (byte)(tp_Tipo2_Hora_3.Hora);
                valores[09] = (byte)(tp_Tipo2_Hora_3.Minuto);
                valores[10] = 0;
                valores[11] = (byte)(cb_Tipo2_Tarifa_3.SelectedIndex + 1);

                valores[12] = (byte)(tp_Tipo2_Hora_4.Hora);
                valores[13] = (byte)(tp_Tipo2_Hora_4.Minuto);
                valores[14] = 0;
                valores[15] = (byte)(cb_Tipo2_Tarifa_4.SelectedIndex + 1);

                valores[16] = (byte)(tp_Tipo2_Hora_5.Hora);
                valores[17] = (byte)(tp_Tipo2_Hora_5.Minuto);
                valores[18] = 0;
                valores[19] = (byte)(cb_Tipo2_Tarifa_5.SelectedIndex + 1);

                valores[20] = (byte)(tp_Tipo2_Hora_6.Hora);
                valores[21] = (byte)(tp_Tipo2_Hora_6.Minuto);
                valores[22] = 0;
                valores[23] = (byte)(cb_Tipo2_Tarifa_6.SelectedIndex + 1);

                valores[24] = (byte)(tp_Tipo2_Hora_7.Hora);
                valores[25] = (byte)(tp_Tipo2_Hora_7.Minuto);
                valores[26] = 0;
                valores[27] = (byte)(cb_Tipo2_Tarifa_7.SelectedIndex + 1);

                valores[28] = (byte)(tp_Tipo2_Hora_8.Hora);
                valores[29] = (byte)(tp_Tipo2_Hora_8.Minuto);
                valores[30] = 0;
                valores[31] = (byte)(cb_Tipo2_Tarifa_8.SelectedIndex + 1);

                // The same 32 bytes go to two register blocks, 0x8130 first and then 0x8110. The
                // first result is stored before the second write, so the second write is attempted
                // even if the first failed.
                bool guardado = disp.Escritura(0x8130, count, valores, ref respuesta, ((int)(VariablesEquipo.RESPUESTA_TIEMPO * 1.75)), Modbus.MB_COMANDO_ESCRITURA_0x10) == Modbus.RES_OK;

                // The success alert appears only when both writes returned RES_OK. CargarTab2
                // reads back only the 0x8110 block.
                if (disp.Escritura(0x8110, count, valores, ref respuesta, ((int)(VariablesEquipo.RESPUESTA_TIEMPO * 1.75)), Modbus.MB_COMANDO_ESCRITURA_0x10) == Modbus.RES_OK && guardado)
                {
                    new Librerias.Componentes.Alerta(this, Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS")).Show();
                }
                else new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
            catch (Exception ex)
            {
                new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
        }
        private void btn_GuardarFestivosFechas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Twenty registers give 40 bytes, two per holiday: month, then day. A picker with
                // no selection sends 0 for both. Example: dp_Festivos_3 set to 25 December puts 12
                // and 25 in bytes 4 and 5.
                int count = 10 * 2;
                byte[] valores = new byte[count * 2];
                byte[] respuesta = null;


                valores[00] = (byte)(dp_Festivos_1.HaySeleccion == false ? 0 : dp_Festivos_1.Mes);
                valores[01] = (byte)(dp_Festivos_1.HaySeleccion == false ? 0 : dp_Festivos_1.Dia);

                valores[02] = (byte)(dp_Festivos_2.HaySeleccion == false ? 0 : dp_Festivos_2.Mes);
                valores[03] = (byte)(dp_Festivos_2.HaySeleccion == false ? 0 : dp_Festivos_2.Dia);

                valores[04] = (byte)(dp_Festivos_3.HaySeleccion == false ? 0 : dp_Festivos_3.Mes);
                valores[05] = (byte)(dp_Festivos_3.HaySeleccion == false ? 0 : dp_Festivos_3.Dia);

                valores[06] = (byte)(dp_Festivos_4.HaySeleccion == false ? 0 : dp_Festivos_4.Mes);
                valores[07] = (byte)(dp_Festivos_4.HaySeleccion == false ? 0 : dp_Festivos_4.Dia);

                valores[08] = (byte)(dp_Festivos_5.HaySeleccion == false ? 0 : dp_Festivos_5.Mes);
                valores[09] = (byte)(dp_Festivos_5.HaySeleccion == false ? 0 : dp_Festivos_5.Dia);

                valores[10] = (byte)(dp_Festivos_6.HaySeleccion == false ? 0 : dp_Festivos_6.Mes);
                valores[11] = (byte)(dp_Festivos_6.HaySeleccion == false ? 0 : dp_Festivos_6.Dia);

                valores[12] = (byte)(dp_Festivos_7.HaySeleccion == false ? 0 : dp_Festivos_7.Mes);
                valores[13] = (byte)(dp_Festivos_7.HaySeleccion == false ? 0 : dp_Festivos_7.Dia);

                valores[14] = (byte)(dp_Festivos_8.HaySeleccion == false ? 0 : dp_Festivos_8.Mes);
                valores[15] = (byte)(dp_Festivos_8.HaySeleccion == false ? 0 : dp_Festivos_8.Dia);

                valores[16] = (byte)(dp_Festivos_9.HaySeleccion == false ? 0 : dp_Festivos_9.Mes);
                valores[17] = (byte)(dp_Festivos_9.HaySeleccion == false ? 0 : dp_Festivos_9.Dia);

                valores[18] = (byte)(dp_Festivos_10.HaySeleccion == false ? 0 : dp_Festivos_10.Mes);
                valores[19] = (byte)(dp_Festivos_10.HaySeleccion == false ? 0 : dp_Festivos_10.Dia);

                valores[20] = (byte)(dp_Festivos_11.HaySeleccion == false ? 0 : dp_Festivos_11.Mes);
                valores[21] = (byte)(dp_Festivos_11.HaySeleccion == false ? 0 : dp_Festivos_11.Dia);

                valores[22] = (byte)(dp_Festivos_12.HaySeleccion == false ? 0 : dp_Festivos_12.Mes);
                valores[23] = (byte)(dp_Festivos_12.HaySeleccion == false ? 0 : dp_Festivos_12.Dia);

                valores[24] = (byte)(dp_Festivos_13.HaySeleccion == false ? 0 : dp_Festivos_13.Mes);
                valores[25] = (byte)(dp_Festivos_13.HaySeleccion == false ? 0 : dp_Festivos_13.Dia);

                valores[26] = (byte)(dp_Festivos_14.HaySeleccion == false ? 0 : dp_Festivos_14.Mes);
                valores[27] = (byte)(dp_Festivos_14.HaySeleccion == false ? 0 : dp_Festivos_14.Dia);

                valores[28] = (byte)(dp_Festivos_15.HaySeleccion == false ? 0 : dp_Festivos_15.Mes);
                valores[29] = (byte)(dp_Festivos_15.HaySeleccion == false ? 0 : dp_Festivos_15.Dia);

                valores[30] = (byte)(dp_Festivos_16.HaySeleccion == false ? 0 : dp_Festivos_16.Mes);
                valores[31] = (byte)(dp_Festivos_16.HaySeleccion == false ? 0 : dp_Festivos_16.Dia);

                valores[32] = (byte)(dp_Festivos_17.HaySeleccion == false ? 0 : dp_Festivos_17.Mes);
                valores[33] = (byte)(dp_Festivos_17.HaySeleccion == false ? 0 : dp_Festivos_17.Dia);

                valores[34] = (byte)(dp_Festivos_18.HaySeleccion == false ? 0 : dp_Festivos_18.Mes);
                valores[35] = (byte)(dp_Festivos_18.HaySeleccion == false ? 0 : dp_Festivos_18.Dia);

                valores[36] = (byte)(dp_Festivos_19.HaySeleccion == false ? 0 : dp_Festivos_19.Mes);
                valores[37] = (byte)(dp_Festivos_19.HaySeleccion == false ? 0 : dp_Festivos_19.Dia);

                valores[38] = (byte)(dp_Festivos_20.HaySeleccion == false ? 0 : dp_Festivos_20.Mes);
                valores[39] = (byte)(dp_Festivos_20.HaySeleccion == false ? 0 : dp_Festivos_20.Dia);

                // Writes the whole date list at 0x8140 in one call, with the same timeout and
                // function code as the profile writes.
                if (disp.Escritura(0x8140, count, valores, ref respuesta, ((int)(VariablesEquipo.RESPUESTA_TIEMPO * 1.75)), Modbus.MB_COMANDO_ESCRITURA_0x10) == Modbus.RES_OK)
                {
                    new Librerias.Componentes.Alerta(this, Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS")).Show();
                }
                else new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
            catch (Exception ex)
            {
                new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
        }
        #endregion

        #region Eventos
        private void btn_Salir_Click(object sender, RoutedEventArgs e)
        {
            PantallaSalir();
        }
        /// <summary>
        /// Always makes the calling window visible again. The window is closed only when pOpcion is
        /// 1; Window_Closed passes 0 because the window is already closing.
        /// </summary>
        private void PantallaSalir(int pOpcion = 1)
        {
            pantalla_Anterior.Visibility = Visibility.Visible;
            if (pOpcion == 1)
                this.Close();
        }
        #endregion

        #region Cargar Datos 
        /// <summary>
        /// Reads the 16 registers written by btn_GuardarPerfilLaboral_Click. Data bytes start at
        /// index 3 of the response, so slot n sits at 3 + 4*(n-1): hour, minute, the zero byte
        /// (skipped), then the tariff. The result of Lectura is not checked; if respuesta stays
        /// null or comes back short, the indexing throws and the catch shows the popup.
        /// </summary>
        private void CargarTab1()
        {
            try
            {
                int count = 16;
                byte[] respuesta = null;

                disp.Lectura(0x8100, count, ref respuesta, ((int)(VariablesEquipo.RESPUESTA_TIEMPO * 2)));

                tp_Tipo1_Hora_1.SetValores(Convert.ToInt32(respuesta[3]), Convert.ToInt32(respuesta[4]), -1);
                // The device stores tariffs counting from 1 and the combo from 0: a stored 3
                // selects index 2, and a stored 0 gives -1, which leaves the combo empty.
                cb_Tipo1_Tarifa_1.SelectedIndex = Convert.ToInt32(respuesta[6]) - 1;

                tp_Tipo1_Hora_2.SetValores(Convert.ToInt32(respuesta[7]), Convert.ToInt32(respuesta[8]), -1);
                cb_Tipo1_Tarifa_2.SelectedIndex = Convert.ToInt32(respuesta[10]) - 1;

                tp_Tipo1_Hora_3.SetValores(Convert.ToInt32(respuesta[11]), Convert.ToInt32(respuesta[12]), -1);
                cb_Tipo1_Tarifa_3.SelectedIndex = Convert.ToInt32(respuesta[14]) - 1;

                tp_Tipo1_Hora_4.SetValores(Convert.ToInt32(respuesta[15]), Convert.ToInt32(respuesta[16]), -1);
                cb_Tipo1_Tarifa_4.SelectedIndex = Convert.ToInt32(respuesta[18]) - 1;

                tp_Tipo1_Hora_5.SetValores(Convert.ToInt32(respuesta[19]), Convert.ToInt32(respuesta[20]), -1);
                cb_Tipo1_Tarifa_5.SelectedIndex = Convert.ToInt32(respuesta[22]) - 1;

                tp_Tipo1_Hora_6.SetValores(Convert.ToInt32(respuesta[23]), Convert.ToInt32(respuesta[24]), -1);
                cb_Tipo1_Tarifa_6.SelectedIndex = Convert.ToInt32(respuesta[26]) - 1;

                tp_Tipo1_Hora_7.SetValores(Convert.ToInt32(respuesta[27]), Convert.ToInt32(respuesta[28]), -1);
                cb_Tipo1_Tarifa_7.SelectedIndex = Convert.ToInt32(respuesta[30]) - 1;

                tp_Tipo1_Hora_8.SetValores(Convert.ToInt32(respuesta[31]), Convert.ToInt32(respuesta[32]), -1);
                cb_Tipo1_Tarifa_8.SelectedIndex = Convert.ToInt32(respuesta[34]) - 1;

            }
            catch (Exception ex)
            {
                // Runs while the constructor is still executing, so this modal popup appears
                // before the window itself, owned by the previous window. Each tab loader has its
                // own catch, so up to three popups can appear in a row.
                new Popup(pantalla_Anterior, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
            }
        }
        /// <summary>
        /// Same layout and offsets as CargarTab1, applied to the Tipo2 controls.
        /// </summary>
        private void CargarTab2()
        {
            try
            {
                int count = 16;
                byte[] respuesta = null;

                // Reads only the 0x8110 copy of the holiday profile, not the 0x8130 copy.
                disp.Lectura(0x8110, count, ref respuesta, ((int)(VariablesEquipo.RESPUESTA_TIEMPO * 2)));

                tp_Tipo2_Hora_1.SetValores(Convert.ToInt32(respuesta[3]), Convert.ToInt32(respuesta[4]), -1);
                cb_Tipo2_Tarifa_1.SelectedIndex = Convert.ToInt32(respuesta[6]) - 1;

                tp_Tipo2_Hora_2.SetValores(Convert.ToInt32(respuesta[7]), Convert.ToInt32(respuesta[8]), -1);
                cb_Tipo2_Tarifa_2.SelectedIndex = Convert.ToInt32(respuesta[10]) - 1;

                tp_Tipo2_Hora_3.SetValores(Convert.ToInt32(respuesta[11]), Convert.ToInt32(respuesta[12]), -1);
                cb_Tipo2_Tarifa_3.SelectedIndex = Convert.ToInt32(respuesta[14]) - 1;

                tp_Tipo2_Hora_4.SetValores(Convert.ToInt32(respuesta[15]), Convert.ToInt32(respuesta[16]), -1);
                cb_Tipo2_Tarifa_4.SelectedIndex = Convert.ToInt32(respuesta[18]) - 1;

                tp_Tipo2_Hora_5.SetValores(Convert.ToInt32(respuesta[19]), Convert.ToInt32(respuesta[20]), -1);
                cb_Tipo2_Tarifa_5.SelectedIndex = Convert.ToInt32(respuesta[22]) - 1;

                tp_Tipo2_Hora_6.SetValores(Convert.ToInt32(respuesta[23]), Convert.ToInt32(respuesta[24]), -1);
                cb_Tipo2_Tarifa_6.SelectedIndex = Convert.ToInt32(respuesta[26]) - 1;

                tp_Tipo2_Hora_7.SetValores(Convert.ToInt32(respuesta[27]), Convert.ToInt32(respuesta[28]), -1);
                cb_Tipo2_Tarifa_7.SelectedIndex = Convert.ToInt32(respuesta[30]) - 1;

                tp_Tipo2_Hora_8.SetValores(Convert.ToInt32(respuesta[31]), Convert.ToInt32(respuesta[32]), -1);
                cb_Tipo2_Tarifa_8.SelectedIndex = Convert.ToInt32(respuesta[34]) - 1;

            }
            catch (Exception ex)
            {
                new Popup(pantalla_Anterior, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
            }
        }
        private void CargarTab3()
        {
            try
            {
                // Twenty registers return 40 data bytes at indices 3 to 42, two per date, with the
                // month first and the day second, as written by btn_GuardarFestivosFechas_Click.
                int count = 20;
                byte[] respuesta = null;

                disp.Lectura(0x8140, count, ref respuesta, ((int)(VariablesEquipo.RESPUESTA_TIEMPO * 2)));

                // SetValores receives the day byte first and the month byte second. Example:
                // respuesta[3] = 12 and respuesta[4] = 25 give SetValores(25, 12, -1) for the
                // first holiday.
                dp_Festivos_1.SetValores(respuesta[4], respuesta[3], -1);
                dp_Festivos_2.SetValores(respuesta[6], respuesta[5], -1);
                dp_Festivos_3.SetValores(respuesta[8], respuesta[7], -1);
                dp_Festivos_4.SetValores(respuesta[10], respuesta[9], -1);
                dp_Festivos_5.SetValores(respuesta[12], respuesta[11], -1);

                dp_Festivos_6.SetValores(respuesta[14], respuesta[13], -1);
                dp_Festivos_7.SetValores(respuesta[16], respuesta[15], -1);
                dp_Festivos_8.SetValores(respuesta[18], respuesta[17], -1);
                dp_Festivos_9.SetValores(respuesta[20], respuesta[19], -1);
                dp_Festivos_10.SetValores(respuesta[22], respuesta[21], -1);

                dp_Festivos_11.SetValores(respuesta[24], respuesta[23], -1);
                dp_Festivos_12.SetValores(respuesta[26], respuesta[25], -1);
                dp_Festivos_13.SetValores(respuesta[28], respuesta[27], -1);
                dp_Festivos_14.SetValores(respuesta[30], respuesta[29], -1);
                dp_Festivos_15.SetValores(respuesta[32], respuesta[31], -1);

                dp_Festivos_16.SetValores(respuesta[34], respuesta[33], -1);
                dp_Festivos_17.SetValores(respuesta[36], respuesta[35], -1);
                dp_Festivos_18.SetValores(respuesta[38], respuesta[37], -1);
                dp_Festivos_19.SetValores(respuesta[40], respuesta[39], -1);
                dp_Festivos_20.SetValores(respuesta[42], respuesta[41], -1);

            }
            catch (Exception ex)
            {
                new Popup(pantalla_Anterior, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
            }
        }


        /// <summary>
        /// The three tabs load in order, and each loader catches its own errors, so a failure in
        /// one still lets the next one read.
        /// </summary>
        private void CargarDatos()
        {
            CargarTab1();
            CargarTab2();
            CargarTab3();
        }
        #endregion

        #region Cargar - Textos
        /// <summary>
        /// All sixteen combos get the same TARIFAS list, so in every slot combo index i stands for
        /// device tariff i + 1 when reading and writing.
        /// </summary>
        private void CargarPerfiles()
        {
            Librerias.Clases.Variables.CargarCombo(cb_Tipo1_Tarifa_1, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo1_Tarifa_2, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo1_Tarifa_3, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo1_Tarifa_4, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo1_Tarifa_5, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo1_Tarifa_6, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo1_Tarifa_7, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo1_Tarifa_8, VariablesEquipo.TARIFAS);

            Librerias.Clases.Variables.CargarCombo(cb_Tipo2_Tarifa_1, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo2_Tarifa_2, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo2_Tarifa_3, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo2_Tarifa_4, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo2_Tarifa_5, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo2_Tarifa_6, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo2_Tarifa_7, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo2_Tarifa_8, VariablesEquipo.TARIFAS);
        }



        /// <summary>
        /// Label_Loaded, Button_Loaded and TabItem_Loaded hand their control to the library helpers
        /// together with the language dictionary taken from the calling window.
        /// </summary>
        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
            if (!PANTALLA_CARGADA)
                Librerias.Clases.Eventos.Label_Idioma(sender, e, Textos.Idiomas);
        }

        private void Button_Loaded(object sender, EventArgs e)
        {
            if (!PANTALLA_CARGADA)
                Librerias.Clases.Eventos.Button_Idioma(sender, e, Textos.Idiomas);
        }
        private void TabItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (!PANTALLA_CARGADA)
                Librerias.Clases.Eventos.TabItem_Idioma(sender, e, Textos.Idiomas);
        }
        /// <summary>
        /// Raised after the first render; from then on the Loaded handlers stop translating.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            PANTALLA_CARGADA = true;
        }

        /// <summary>
        /// Covers every way the window can close, including the title-bar button and the delayed
        /// close for a disconnected device, so the calling window never stays hidden.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            PantallaSalir(0);
        }
        #endregion
        #endregion
    }
}
