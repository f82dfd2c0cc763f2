/*
 * Reads a device's tariff schedule, twelve holiday dates and the weekend and holiday start entries
 * through the device's Lectura calls, shows them in time pickers, date pickers and tariff combo
 * boxes, and writes edited values back through Escritura with the Modbus write command constant.
 * The constructor first fills every tariff combo with the TARIFAS list and then loads the three
 * tabs in order, each from its own register block: 33024 for the schedule, 33088 for the dates,
 * and 33040 plus 33072 for the start entries. Saving works one tab at a time. The general save
 * button picks the handler for the selected tab, which packs the controls into a byte buffer,
 * writes it and reports the outcome in an Alerta. Every exit path makes the previous screen
 * visible again. Labels, buttons and tab headers are translated as they load, but only until the
 * first render completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Aplicacion.Recursos;

namespace Aplicacion
{
    public partial class ConfiguracionTarifas : Window
    {
        #region Variables Locales
        /// <summary>
        /// Besides being shown again by PantallaSalir, it owns the modal error popups that the
        /// loaders open when a read fails.
        /// </summary>
        private ConfiguracionEquipo pantalla_Anterior; //Pantalla anterior para volver atrás. Pasada como parámetro.
        /// <summary>
        /// Assigned only after the connection check in the constructor. When the device was not
        /// connected it stays unset, no load runs, and the window is closed right after it is
        /// shown.
        /// </summary>
        private Librerias.Clases.Dispositivo disp;     //Dispositivo conectado
        /// <summary>
        /// Taken from the previous screen in the constructor. Its Idiomas supplies every alert and
        /// popup message and is handed to the Loaded translation helpers.
        /// </summary>
        public Recursos.Textos Textos; //Variable para la traduccion de textos
        #endregion

        //
        // CONSTRUCTORES
        //
        #region Constructores
        public ConfiguracionTarifas(ConfiguracionEquipo pPantalla, Librerias.Clases.Dispositivo pDisp)
        {
            // Must run first: it creates the named controls that CargarPerfiles and the three
            // loaders write into.
            InitializeComponent();
            // Textos and the previous screen are stored before the connection check because the
            // early exit path still needs them: PantallaSalir uses pantalla_Anterior.
            this.Textos = pPantalla.Textos;
            this.pantalla_Anterior = pPantalla;

            // Without a connection, neither the combo lists nor the register loads run. The window
            // is only shown and then closed by the queued PantallaSalir(1), which also makes the
            // previous screen visible again.
            if (!pDisp.EstaConectado())
            {
                Dispatcher.BeginInvoke(new Action(() => PantallaSalir(1)));   // se cierra despues de que quien la abre la muestre
                return;
            }

            this.disp = pDisp;

            // The combos are filled before any load, so the SelectedIndex values derived from
            // device bytes point at items that already exist in each list.
            CargarPerfiles();
            // Loads the three tabs one after another on the UI thread. Each read waits up to its
            // own timeout before the window can finish constructing.
            CargarDatos();
        }
        #endregion

        //
        // EVENTOS
        //
        #region EVENTOS
        private void btn_GuardarTodo_Click(object sender, RoutedEventArgs e)
        {
            // Only the selected tab is saved, and an index outside 0 to 2 saves nothing. The
            // handlers are called with null sender and arguments, which none of them reads.
            if (tc_Contenedor.SelectedIndex == 0) btn_GuardarTarifas_Click(null, null);
            if (tc_Contenedor.SelectedIndex == 1) btn_GuardarFestivosFechas_Click(null, null);
            if (tc_Contenedor.SelectedIndex == 2) btn_GuardarFestivosHoras_Click(null, null);
        }
        /// <summary>
        /// Packs the eight Tipo1 rows of the first tab into 16 registers (32 bytes, four per row)
        /// and writes them starting at 33024. The Tipo2 to Tipo8 rows that CargarTab1 loads are not
        /// part of this buffer.
        /// </summary>
        private void btn_GuardarTarifas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each row takes two registers: hour, minute, a zero byte and the tariff code.
                // Eight rows therefore need 16 words, which is 32 bytes.
                int nWord = 16;
                byte[] data = new byte[nWord * 2];
                byte[] response = null;

                // The tariff code is the combo index plus one. The first TARIFAS entry (index 0)
                // is sent as 1, and an empty combo (index -1) is sent as 0. For example, 07:30 on
                // the third tariff gives the bytes 7, 30, 0, 3.
                data[0] = (byte)tp_Tipo1_Hora_1.Hora;
                data[1] = (byte)tp_Tipo1_Hora_1.Minuto;
                // The third byte of every row is written as 0 here, and CargarTab1 skips it when
                // reading the row back.
                data[2] = 0;
                data[3] = (byte)(cb_Tipo1_Tarifa_1.SelectedIndex + 1);
                data[4] = (byte)tp_Tipo1_Hora_2.Hora;
                data[5] = (byte)tp_Tipo1_Hora_2.Minuto;
                data[6] = 0;
                data[7] = (byte)(cb_Tipo1_Tarifa_2.SelectedIndex + 1);
                data[8] = (byte)tp_Tipo1_Hora_3.Hora;
                data[9] = (byte)tp_Tipo1_Hora_3.Minuto;
                data[10] = 0;
                data[11] = (byte)(cb_Tipo1_Tarifa_3.SelectedIndex + 1);
                data[12] = (byte)tp_Tipo1_Hora_4.Hora;
                data[13] = (byte)tp_Tipo1_Hora_4.Minuto;
                data[14] = 0;
                data[15] = (byte)(cb_Tipo1_Tarifa_4.SelectedIndex + 1);
                data[16] = (byte)tp_Tipo1_Hora_5.Hora;
                data[17] = (byte)tp_Tipo1_Hora_5.Minuto;
                data[18] = 0;
                data[19] = (byte)(cb_Tipo1_Tarifa_5.SelectedIndex + 1);
                data[20] = (byte)tp_Tipo1_Hora_6.Hora;
                data[21] = (byte)tp_Tipo1_Hora_6.Minuto;
                data[22] = 0;
                data[23] = (byte)(cb_Tipo1_Tarifa_6.SelectedIndex + 1);
                data[24] = (byte)tp_Tipo1_Hora_7.Hora;
                data[25] = (byte)tp_Tipo1_Hora_7.Minuto;
                data[26] = 0;
                data[27] = (byte)(cb_Tipo1_Tarifa_7.SelectedIndex + 1);
                data[28] = (byte)tp_Tipo1_Hora_8.Hora;
                data[29] = (byte)tp_Tipo1_Hora_8.Minuto;
                data[30] = 0;
                data[31] = (byte)(cb_Tipo1_Tarifa_8.SelectedIndex + 1);

                // Only a result equal to RES_OK counts as success; any other code shows the error
                // alert. The timeout is five times RESPUESTA_TIEMPO, the same factor CargarTab1
                // uses for its 128-register read, while the smaller writes use 1.25.
                if (disp.Escritura(33024, nWord, data, ref response, Recursos.VariablesEquipo.RESPUESTA_TIEMPO * 5, Librerias.Clases.Modbus.MB_COMANDO_ESCRITURA_0x10) == Librerias.Clases.Modbus.RES_OK)
                {
                    // The same two localized messages are used by every save handler, so the user
                    // is never told which register block failed.
                    var alerta = new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS"));
                    alerta.Show();
                }
                else new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
            catch (Exception) { new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show(); }
        }
        /// <summary>
        /// Writes the twelve holiday dates of the second tab as 12 registers starting at 33088, one
        /// register per date, with the month byte first and the day byte second.
        /// </summary>
        private void btn_GuardarFestivosFechas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int nWord = 12;
                byte[] data = new byte[nWord * 2];
                byte[] response = null;

                // A picker with nothing selected is sent as month 0, day 0. For example, a
                // selected date of the 6th of January gives the bytes 1, 6 at data[0] and data[1].
                data[0] = (byte)(this.dp_Festivos_1.HaySeleccion ? dp_Festivos_1.Mes : 0);
                data[1] = (byte)(this.dp_Festivos_1.HaySeleccion ? dp_Festivos_1.Dia : 0);
                data[2] = (byte)(this.dp_Festivos_2.HaySeleccion ? dp_Festivos_2.Mes : 0);
                data[3] = (byte)(this.dp_Festivos_2.HaySeleccion ? dp_Festivos_2.Dia : 0);
                data[4] = (byte)(this.dp_Festivos_3.HaySeleccion ? dp_Festivos_3.Mes : 0);
                data[5] = (byte)(this.dp_Festivos_3.HaySeleccion ? dp_Festivos_3.Dia : 0);
                data[6] = (byte)(this.dp_Festivos_4.HaySeleccion ? dp_Festivos_4.Mes : 0);
                data[7] = (byte)(this.dp_Festivos_4.HaySeleccion ? dp_Festivos_4.Dia : 0);
                data[8] = (byte)(this.dp_Festivos_5.HaySeleccion ? dp_Festivos_5.Mes : 0);
                data[9] = (byte)(this.dp_Festivos_5.HaySeleccion ? dp_Festivos_5.Dia : 0);
                data[10] = (byte)(this.dp_Festivos_6.HaySeleccion ? dp_Festivos_6.Mes : 0);
                data[11] = (byte)(this.dp_Festivos_6.HaySeleccion ? dp_Festivos_6.Dia : 0);
                data[12] = (byte)(this.dp_Festivos_7.HaySeleccion ? dp_Festivos_7.Mes : 0);
                data[13] = (byte)(this.dp_Festivos_7.HaySeleccion ? dp_Festivos_7.Dia : 0);
                data[14] = (byte)(this.dp_Festivos_8.HaySeleccion ? dp_Festivos_8.Mes : 0);
                data[15] = (byte)(this.dp_Festivos_8.HaySeleccion ? dp_Festivos_8.Dia : 0);
                data[16] = (byte)(this.dp_Festivos_9.HaySeleccion ? dp_Festivos_9.Mes : 0);
                data[17] = (byte)(this.dp_Festivos_9.HaySeleccion ? dp_Festivos_9.Dia : 0);
                data[18] = (byte)(this.dp_Festivos_10.HaySeleccion ? dp_Festivos_10.Mes : 0);
                data[19] = (byte)(this.dp_Festivos_10.HaySeleccion ? dp_Festivos_10.Dia : 0);
                data[20] = (byte)(this.dp_Festivos_11.HaySeleccion ? dp_Festivos_11.Mes : 0);
                data[21] = (byte)(this.dp_Festivos_11.HaySeleccion ? dp_Festivos_11.Dia : 0);
                data[22] = (byte)(this.dp_Festivos_12.HaySeleccion ? dp_Festivos_12.Mes : 0);
                data[23] = (byte)(this.dp_Festivos_12.HaySeleccion ? dp_Festivos_12.Dia : 0);

                // The timeout is RESPUESTA_TIEMPO times 1.25, truncated to int by the cast. A
                // value of 201 gives 251.25, which becomes 251.
                if (disp.Escritura(33088, nWord, data, ref response, (int)(Recursos.VariablesEquipo.RESPUESTA_TIEMPO * 1.25), Librerias.Clases.Modbus.MB_COMANDO_ESCRITURA_0x10) == Librerias.Clases.Modbus.RES_OK)
                {
                    var alerta = new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS"));
                    alerta.Show();
                }
                else new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
            catch (Exception) { new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show(); }
        }
        /// <summary>
        /// Saves the third tab with two separate 2-register writes: the weekend start entry at
        /// 33040 and the holiday start entry at 33072. Each uses the same hour, minute, 0,
        /// tariff-code layout as a row of the first tab.
        /// </summary>
        private void btn_GuardarFestivosHoras_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int nWord = 2;
                // Counts successful writes. Success is reported only when both return RES_OK. The
                // second write is still attempted when the first fails, so a failure can leave one
                // entry updated and the other not.
                int cOk = 0;
                byte[] data = new byte[nWord * 2];
                byte[] response = null;

                // The same four-byte buffer is reused for both writes, and all four bytes are
                // overwritten before the second call.
                data[0] = (byte)tp_HoraInicioFinSemana.Hora;
                data[1] = (byte)tp_HoraInicioFinSemana.Minuto;
                data[2] = (byte)0;
                // Plus one, as on the first tab. CargarTab3 reads this code through getInt16 and
                // subtracts one.
                data[3] = (byte)(cb_Tarifa_hifs.SelectedIndex + 1);

                if (disp.Escritura(33040, nWord, data, ref response, (int)(Recursos.VariablesEquipo.RESPUESTA_TIEMPO * 1.25), Librerias.Clases.Modbus.MB_COMANDO_ESCRITURA_0x10) == Librerias.Clases.Modbus.RES_OK) cOk++;

                // response is reset so the second Escritura starts from a null buffer, just like
                // the first.
                response = null;

                data[0] = (byte)tp_HoraInicioFestivos.Hora;
                data[1] = (byte)tp_HoraInicioFestivos.Minuto;
                data[2] = (byte)0;
                data[3] = (byte)(cb_Tarifa_hif.SelectedIndex + 1);

                if (disp.Escritura(33072, nWord, data, ref response, (int)(Recursos.VariablesEquipo.RESPUESTA_TIEMPO * 1.25), Librerias.Clases.Modbus.MB_COMANDO_ESCRITURA_0x10) == Librerias.Clases.Modbus.RES_OK) cOk++;

                // A count of 0 or 1 shows the same error alert, without saying which of the two
                // entries failed.
                if (cOk == 2)
                {
                    var alerta = new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS"));
                    alerta.Show();
                }
                else new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
            catch (Exception) { new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show(); }
        }
        private void btn_Salir_Click(object sender, RoutedEventArgs e)
        {
            // Passes 1 so the window closes. The Closed event then calls PantallaSalir again with
            // 0.
            PantallaSalir(1);
        }
        /// <summary>
        /// Makes the previous screen visible. pOpcion 1 also closes this window, while 0 only
        /// restores visibility and is used from Window_Closed, where the window is already closing.
        /// A close via the button therefore runs this twice: once with 1, then once with 0 from the
        /// Closed event.
        /// </summary>
        private void PantallaSalir(int pOpcion = 1)
        {
            pantalla_Anterior.Visibility = Visibility.Visible;
            if (pOpcion == 1) this.Close();
        }
        #endregion

        //
        // FUNCIONES
        //
        #region Funciones

        private void CargarTab1()
        {
            // Reads 128 registers from 33024 with five times RESPUESTA_TIEMPO as the timeout, and
            // spreads them over the eight Tipo groups of eight rows each, four bytes per row. Any
            // exception, including indexing a null or short buffer, opens one popup over the
            // previous screen and leaves in place the controls already set.
            try
            {
                // 128 words are 256 bytes, exactly 8 groups × 8 rows × 4 bytes. With the payload
                // starting at data[3], the last row's tariff byte is data[258].
                int nWord = 128;
                byte[] data = null;
                // Lectura's return value is not checked. A failed read shows up only as an
                // exception when data is indexed below.
                disp.Lectura(33024, nWord, ref data, Recursos.VariablesEquipo.RESPUESTA_TIEMPO * 5);

                // Row n of group g begins at data[3 + 32*(g-1) + 4*(n-1)] and holds hour, minute,
                // a skipped byte and the tariff code. For example, Tipo2 row 1 starts at 3 + 32 =
                // 35, and its code is at 38.
                tp_Tipo1_Hora_1.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                // Subtracting one reverses the +1 applied on saving. Code 1 selects the first
                // TARIFAS entry, and code 0 gives -1, which a WPF ComboBox shows as no selection.
                cb_Tipo1_Tarifa_1.SelectedIndex = Convert.ToInt32(data[6]) - 1;
                tp_Tipo1_Hora_2.SetValores(Convert.ToInt32(data[7]), Convert.ToInt32(data[8]));
                cb_Tipo1_Tarifa_2.SelectedIndex = Convert.ToInt32(data[10]) - 1;
                tp_Tipo1_Hora_3.SetValores(Convert.ToInt32(data[11]), Convert.ToInt32(data[12]));
                cb_Tipo1_Tarifa_3.SelectedIndex = Convert.ToInt32(data[14]) - 1;
                tp_Tipo1_Hora_4.SetValores(Convert.ToInt32(data[15]), Convert.ToInt32(data[16]));
                cb_Tipo1_Tarifa_4.SelectedIndex = Convert.ToInt32(data[18]) - 1;
                tp_Tipo1_Hora_5.SetValores(Convert.ToInt32(data[19]), Convert.ToInt32(data[20]));
                cb_Tipo1_Tarifa_5.SelectedIndex = Convert.ToInt32(data[22]) - 1;
                tp_Tipo1_Hora_6.SetValores(Convert.ToInt32(data[23]), Convert.ToInt32(data[24]));
                cb_Tipo1_Tarifa_6.SelectedIndex = Convert.ToInt32(data[26]) - 1;
                tp_Tipo1_Hora_7.SetValores(Convert.ToInt32(data[27]), Convert.ToInt32(data[28]));
                cb_Tipo1_Tarifa_7.SelectedIndex = Convert.ToInt32(data[30]) - 1;
                tp_Tipo1_Hora_8.SetValores(Convert.ToInt32(data[31]), Convert.ToInt32(data[32]));
                cb_Tipo1_Tarifa_8.SelectedIndex = Convert.ToInt32(data[34]) - 1;

                // Groups 2 to 8 continue the same 32-byte stride. Group g covers register offsets
                // 16*(g-1) to 16*g-1 counted from 33024, so Tipo2 spans offsets 16 to 31.
                tp_Tipo2_Hora_1.SetValores(Convert.ToInt32(data[35]), Convert.ToInt32(data[36]));
                cb_Tipo2_Tarifa_1.SelectedIndex = Convert.ToInt32(data[38]) - 1;
                tp_Tipo2_Hora_2.SetValores(Convert.ToInt32(data[39]), Convert.ToInt32(data[40]));
                cb_Tipo2_Tarifa_2.SelectedIndex = Convert.ToInt32(data[42]) - 1;
                tp_Tipo2_Hora_3.SetValores(Convert.ToInt32(data[43]), Convert.ToInt32(data[44]));
                cb_Tipo2_Tarifa_3.SelectedIndex = Convert.ToInt32(data[46]) - 1;
                tp_Tipo2_Hora_4.SetValores(Convert.ToInt32(data[47]), Convert.ToInt32(data[48]));
                cb_Tipo2_Tarifa_4.SelectedIndex = Convert.ToInt32(data[50]) - 1;
                tp_Tipo2_Hora_5.SetValores(Convert.ToInt32(data[51]), Convert.ToInt32(data[52]));
                cb_Tipo2_Tarifa_5.SelectedIndex = Convert.ToInt32(data[54]) - 1;
                tp_Tipo2_Hora_6.SetValores(Convert.ToInt32(data[55]), Convert.ToInt32(data[56]));
                cb_Tipo2_Tarifa_6.SelectedIndex = Convert.ToInt32(data[58]) - 1;
                tp_Tipo2_Hora_7.SetValores(Convert.ToInt32(data[59]), Convert.ToInt32(data[60]));
                cb_Tipo2_Tarifa_7.SelectedIndex = Convert.ToInt32(data[62]) - 1;
                tp_Tipo2_Hora_8.SetValores(Convert.ToInt32(data[63]), Convert.ToInt32(data[64]));
                cb_Tipo2_Tarifa_8.SelectedIndex = Convert.ToInt32(data[66]) - 1;

                tp_Tipo3_Hora_1.SetValores(Convert.ToInt32(data[67]), Convert.ToInt32(data[68]));
                cb_Tipo3_Tarifa_1.SelectedIndex = Convert.ToInt32(data[70]) - 1;
                tp_Tipo3_Hora_2.SetValores(Convert.ToInt32(data[71]), Convert.ToInt32(data[72]));
                cb_Tipo3_Tarifa_2.SelectedIndex = Convert.ToInt32(data[74]) - 1;
                tp_Tipo3_Hora_3.SetValores(Convert.ToInt32(data[75]), Convert.ToInt32(data[76]));
                cb_Tipo3_Tarifa_3.SelectedIndex = Convert.ToInt32(data[78]) - 1;
                tp_Tipo3_Hora_4.SetValores(Convert.ToInt32(data[79]), Convert.ToInt32(data[80]));
                cb_Tipo3_Tarifa_4.SelectedIndex = Convert.ToInt32(data[82]) - 1;
                tp_Tipo3_Hora_5.SetValores(Convert.ToInt32(data[83]), Convert.ToInt32(data[84]));
                cb_Tipo3_Tarifa_5.SelectedIndex = Convert.ToInt32(data[86]) - 1;
                tp_Tipo3_Hora_6.SetValores(Convert.ToInt32(data[87]), Convert.ToInt32(data[88]));
                cb_Tipo3_Tarifa_6.SelectedIndex = Convert.ToInt32(data[90]) - 1;
                tp_Tipo3_Hora_7.SetValores(Convert.ToInt32(data[91]), Convert.ToInt32(data[92]));
                cb_Tipo3_Tarifa_7.SelectedIndex = Convert.ToInt32(data[94]) - 1;
                tp_Tipo3_Hora_8.SetValores(Convert.ToInt32(data[95]), Convert.ToInt32(data[96]));
                cb_Tipo3_Tarifa_8.SelectedIndex = Convert.ToInt32(data[98]) - 1;

                tp_Tipo4_Hora_1.SetValores(Convert.ToInt32(data[99]), Convert.ToInt32(data[100]));
                cb_Tipo4_Tarifa_1.SelectedIndex = Convert.ToInt32(data[102]) - 1;
                tp_Tipo4_Hora_2.SetValores(Convert.ToInt32(data[103]), Convert.ToInt32(data[104]));
                cb_Tipo4_Tarifa_2.SelectedIndex = Convert.ToInt32(data[106]) - 1;
                tp_Tipo4_Hora_3.SetValores(Convert.ToInt32(data[107]), Convert.ToInt32(data[108]));
                cb_Tipo4_Tarifa_3.SelectedIndex = Convert.ToInt32(data[110]) - 1;
                tp_Tipo4_Hora_4.SetValores(Convert.ToInt32(data[111]), Convert.ToInt32(data[112]));
                cb_Tipo4_Tarifa_4.SelectedIndex = Convert.ToInt32(data[114]) - 1;
                tp_Tipo4_Hora_5.SetValores(Convert.ToInt32(data[115]), Convert.ToInt32(data[116]));
                cb_Tipo4_Tarifa_5.SelectedIndex = Convert.ToInt32(data[118]) - 1;
                tp_Tipo4_Hora_6.SetValores(Convert.ToInt32(data[119]), Convert.ToInt32(data[120]));
                cb_Tipo4_Tarifa_6.SelectedIndex = Convert.ToInt32(data[122]) - 1;
                tp_Tipo4_Hora_7.SetValores(Convert.ToInt32(data[123]), Convert.ToInt32(data[124]));
                cb_Tipo4_Tarifa_7.SelectedIndex = Convert.ToInt32(data[126]) - 1;
                tp_Tipo4_Hora_8.SetValores(Convert.ToInt32(data[127]), Convert.ToInt32(data[128]));
                cb_Tipo4_Tarifa_8.SelectedIndex = Convert.ToInt32(data[130]) - 1;

                tp_Tipo5_Hora_1.SetValores(Convert.ToInt32(data[131]), Convert.ToInt32(data[132]));
                cb_Tipo5_Tarifa_1.SelectedIndex = Convert.ToInt32(data[134]) - 1;
                tp_Tipo5_Hora_2.SetValores(Convert.ToInt32(data[135]), Convert.ToInt32(data[136]));
                cb_Tipo5_Tarifa_2.SelectedIndex = Convert.ToInt32(data[138]) - 1;
                tp_Tipo5_Hora_3.SetValores(Convert.ToInt32(data[139]), Convert.ToInt32(data[140]));
                cb_Tipo5_Tarifa_3.SelectedIndex = Convert.ToInt32(data[142]) - 1;
                tp_Tipo5_Hora_4.SetValores(Convert.ToInt32(data[143]), Convert.ToInt32(data[144]));
                cb_Tipo5_Tarifa_4.SelectedIndex = Convert.ToInt32(data[146]) - 1;
                tp_Tipo5_Hora_5.SetValores(Convert.ToInt32(data[147]), Convert.ToInt32(data[148]));
                cb_Tipo5_Tarifa_5.SelectedIndex = Convert.ToInt32(data[150]) - 1;
                tp_Tipo5_Hora_6.SetValores(Convert.ToInt32(data[151]), Convert.ToInt32(data[152]));
                cb_Tipo5_Tarifa_6.SelectedIndex = Convert.ToInt32(data[154]) - 1;
                tp_Tipo5_Hora_7.SetValores(Convert.ToInt32(data[155]), Convert.ToInt32(data[156]));
                cb_Tipo5_Tarifa_7.SelectedIndex = Convert.ToInt32(data[158]) - 1;
                tp_Tipo5_Hora_8.SetValores(Convert.ToInt32(data[159]), Convert.ToInt32(data[160]));
                cb_Tipo5_Tarifa_8.SelectedIndex = Convert.ToInt32(data[162]) - 1;

                tp_Tipo6_Hora_1.SetValores(Convert.ToInt32(data[163]), Convert.ToInt32(data[164]));
                cb_Tipo6_Tarifa_1.SelectedIndex = Convert.ToInt32(data[166]) - 1;
                tp_Tipo6_Hora_2.SetValores(Convert.ToInt32(data[167]), Convert.ToInt32(data[168]));
                cb_Tipo6_Tarifa_2.SelectedIndex = Convert.ToInt32(data[170]) - 1;
                tp_Tipo6_Hora_3.SetValores(Convert.ToInt32(data[171]), Convert.ToInt32(data[172]));
                cb_Tipo6_Tarifa_3.SelectedIndex = Convert.ToInt32(data[174]) - 1;
                tp_Tipo6_Hora_4.SetValores(Convert.ToInt32(data[175]), Convert.ToInt32(data[176]));
                cb_Tipo6_Tarifa_4.SelectedIndex = Convert.ToInt32(data[178]) - 1;
                tp_Tipo6_Hora_5.SetValores(Convert.ToInt32(data[179]), Convert.ToInt32(data[180]));
                cb_Tipo6_Tarifa_5.SelectedIndex = Convert.ToInt32(data[182]) - 1;
                tp_Tipo6_Hora_6.SetValores(Convert.ToInt32(data[183]), Convert.ToInt32(data[184]));
                cb_Tipo6_Tarifa_6.SelectedIndex = Convert.ToInt32(data[186]) - 1;
                tp_Tipo6_Hora_7.SetValores(Convert.ToInt32(data[187]), Convert.ToInt32(data[188]));
                cb_Tipo6_Tarifa_7.SelectedIndex = Convert.ToInt32(data[190]) - 1;
                tp_Tipo6_Hora_8.SetValores(Convert.ToInt32(data[191]), Convert.ToInt32(data[192]));
                cb_Tipo6_Tarifa_8.SelectedIndex = Convert.ToInt32(data[194]) - 1;

                tp_Tipo7_Hora_1.SetValores(Convert.ToInt32(data[195]), Convert.ToInt32(data[196]));
                cb_Tipo7_Tarifa_1.SelectedIndex = Convert.ToInt32(data[198]) - 1;
                tp_Tipo7_Hora_2.SetValores(Convert.ToInt32(data[199]), Convert.ToInt32(data[200]));
                cb_Tipo7_Tarifa_2.SelectedIndex = Convert.ToInt32(data[202]) - 1;
                tp_Tipo7_Hora_3.SetValores(Convert.ToInt32(data[203]), Convert.ToInt32(data[204]));
                cb_Tipo7_Tarifa_3.SelectedIndex = Convert.ToInt32(data[206]) - 1;
                tp_Tipo7_Hora_4.SetValores(Convert.ToInt32(data[207]), Convert.ToInt32(data[208]));
                cb_Tipo7_Tarifa_4.SelectedIndex = Convert.ToInt32(data[210]) - 1;
                tp_Tipo7_Hora_5.SetValores(Convert.ToInt32(data[211]), Convert.ToInt32(data[212]));
                cb_Tipo7_Tarifa_5.SelectedIndex = Convert.ToInt32(data[214]) - 1;
                tp_Tipo7_Hora_6.SetValores(Convert.ToInt32(data[215]), Convert.ToInt32(data[216]));
                cb_Tipo7_Tarifa_6.SelectedIndex = Convert.ToInt32(data[218]) - 1;
                tp_Tipo7_Hora_7.SetValores(Convert.ToInt32(data[219]), Convert.ToInt32(data[220]));
                cb_Tipo7_Tarifa_7.SelectedIndex = Convert.ToInt32(data[222]) - 1;
                tp_Tipo7_Hora_8.SetValores(Convert.ToInt32(data[223]), Convert.ToInt32(data[224]));
                cb_Tipo7_Tarifa_8.SelectedIndex = Convert.ToInt32(data[226]) - 1;

                tp_Tipo8_Hora_1.SetValores(Convert.ToInt32(data[227]), Convert.ToInt32(data[228]));
                cb_Tipo8_Tarifa_1.SelectedIndex = Convert.ToInt32(data[230]) - 1;
                tp_Tipo8_Hora_2.SetValores(Convert.ToInt32(data[231]), Convert.ToInt32(data[232]));
                cb_Tipo8_Tarifa_2.SelectedIndex = Convert.ToInt32(data[234]) - 1;
                tp_Tipo8_Hora_3.SetValores(Convert.ToInt32(data[235]), Convert.ToInt32(data[236]));
                cb_Tipo8_Tarifa_3.SelectedIndex = Convert.ToInt32(data[238]) - 1;
                tp_Tipo8_Hora_4.SetValores(Convert.ToInt32(data[239]), Convert.ToInt32(data[240]));
                cb_Tipo8_Tarifa_4.SelectedIndex = Convert.ToInt32(data[242]) - 1;
                tp_Tipo8_Hora_5.SetValores(Convert.ToInt32(data[243]), Convert.ToInt32(data[244]));
                cb_Tipo8_Tarifa_5.SelectedIndex = Convert.ToInt32(data[246]) - 1;
                tp_Tipo8_Hora_6.SetValores(Convert.ToInt32(data[247]), Convert.ToInt32(data[248]));
                cb_Tipo8_Tarifa_6.SelectedIndex = Convert.ToInt32(data[250]) - 1;
                tp_Tipo8_Hora_7.SetValores(Convert.ToInt32(data[251]), Convert.ToInt32(data[252]));
                cb_Tipo8_Tarifa_7.SelectedIndex = Convert.ToInt32(data[254]) - 1;
                tp_Tipo8_Hora_8.SetValores(Convert.ToInt32(data[255]), Convert.ToInt32(data[256]));
                // The last row of Tipo8 reads the final payload byte, so a response shorter than
                // 259 bytes throws before this line and lands in the catch below.
                cb_Tipo8_Tarifa_8.SelectedIndex = Convert.ToInt32(data[258]) - 1;
            }
            catch (Exception)
            {
                // The popup is modal and owned by the previous screen. Each loader catches
                // separately, so up to three popups can appear in a row when the device stops
                // answering.
                new Librerias.Componentes.Popup(pantalla_Anterior, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
            }
        }
        /// <summary>
        /// Reads the twelve holiday registers at 33088 with the plain RESPUESTA_TIEMPO timeout.
        /// Each date occupies two payload bytes, starting at data[3].
        /// </summary>
        private void CargarTab2()
        {
            try
            {
                int nWord = 12;
                byte[] data = null;
                disp.Lectura(33088, nWord, ref data, Recursos.VariablesEquipo.RESPUESTA_TIEMPO);

                // SetValores receives the second byte of each pair first and the first byte
                // second, the reverse of the month-then-day order that
                // btn_GuardarFestivosFechas_Click writes. For example, the bytes 1, 6 at data[3]
                // and data[4] are passed as (6, 1). The raw bytes are passed without conversion,
                // so a date saved as 0, 0 comes back as (0, 0).
                dp_Festivos_1.SetValores(data[4], data[3]);
                dp_Festivos_2.SetValores(data[6], data[5]);
                dp_Festivos_3.SetValores(data[8], data[7]);
                dp_Festivos_4.SetValores(data[10], data[9]);
                dp_Festivos_5.SetValores(data[12], data[11]);
                dp_Festivos_6.SetValores(data[14], data[13]);
                dp_Festivos_7.SetValores(data[16], data[15]);
                dp_Festivos_8.SetValores(data[18], data[17]);
                dp_Festivos_9.SetValores(data[20], data[19]);
                dp_Festivos_10.SetValores(data[22], data[21]);
                dp_Festivos_11.SetValores(data[24], data[23]);
                dp_Festivos_12.SetValores(data[26], data[25]);
            }
            catch (Exception)
            {
                new Librerias.Componentes.Popup(pantalla_Anterior, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
            }
        }
        /// <summary>
        /// Loads the third tab with two 2-register reads, 33040 first and then 33072. Unlike the
        /// first tab, the tariff comes from both bytes of the second register through getInt16,
        /// where the save writes 0 followed by the code.
        /// </summary>
        private void CargarTab3()
        {
            try
            {
                int nWord = 2;
                byte[] data = null;
                disp.Lectura(33040, nWord, ref data, Recursos.VariablesEquipo.RESPUESTA_TIEMPO);

                // Hour and minute are the first two payload bytes, matching data[0] and data[1] of
                // the save buffer.
                tp_HoraInicioFinSemana.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                // The minus one mirrors the +1 applied in btn_GuardarFestivosHoras_Click, so a
                // stored code of 2 selects index 1.
                cb_Tarifa_hifs.SelectedIndex = Convert.ToInt32(Librerias.Clases.Variables.getInt16(data[5], data[6])) - 1;

                // data is cleared so the second Lectura starts from null, like the first. If that
                // read leaves it null, indexing throws and the catch shows the popup after the
                // weekend entry has already been set.
                data = null;
                disp.Lectura(33072, nWord, ref data, Recursos.VariablesEquipo.RESPUESTA_TIEMPO);

                tp_HoraInicioFestivos.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                cb_Tarifa_hif.SelectedIndex = Convert.ToInt32(Librerias.Clases.Variables.getInt16(data[5], data[6])) - 1;
            }
            catch (Exception)
            {
                new Librerias.Componentes.Popup(pantalla_Anterior, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
            }
        }
        private void CargarDatos()
        {
            // Each loader catches its own exceptions, so a failing tab does not stop the ones
            // after it. All three need disp set and the combos already filled by CargarPerfiles.
            CargarTab1();
            CargarTab2();
            CargarTab3();
        }
        /// <summary>
        /// Fills all 64 tariff combos of the first tab (eight groups of eight) and the two combos
        /// of the third tab with the same TARIFAS list. The loads and saves rely on each combo
        /// index equalling the tariff code minus one.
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
            Librerias.Clases.Variables.CargarCombo(cb_Tipo3_Tarifa_1, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo3_Tarifa_2, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo3_Tarifa_3, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo3_Tarifa_4, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo3_Tarifa_5, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo3_Tarifa_6, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo3_Tarifa_7, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo3_Tarifa_8, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo4_Tarifa_1, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo4_Tarifa_2, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo4_Tarifa_3, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo4_Tarifa_4, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo4_Tarifa_5, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo4_Tarifa_6, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo4_Tarifa_7, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo4_Tarifa_8, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo5_Tarifa_1, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo5_Tarifa_2, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo5_Tarifa_3, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo5_Tarifa_4, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo5_Tarifa_5, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo5_Tarifa_6, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo5_Tarifa_7, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo5_Tarifa_8, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo6_Tarifa_1, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo6_Tarifa_2, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo6_Tarifa_3, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo6_Tarifa_4, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo6_Tarifa_5, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo6_Tarifa_6, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo6_Tarifa_7, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo6_Tarifa_8, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo7_Tarifa_1, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo7_Tarifa_2, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo7_Tarifa_3, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo7_Tarifa_4, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo7_Tarifa_5, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo7_Tarifa_6, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo7_Tarifa_7, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo7_Tarifa_8, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo8_Tarifa_1, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo8_Tarifa_2, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo8_Tarifa_3, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo8_Tarifa_4, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo8_Tarifa_5, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo8_Tarifa_6, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo8_Tarifa_7, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tipo8_Tarifa_8, VariablesEquipo.TARIFAS);

            // The third tab's two combos use the same list, so their indexes map to codes exactly
            // as on the first tab.
            Librerias.Clases.Variables.CargarCombo(cb_Tarifa_hifs, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tarifa_hif, VariablesEquipo.TARIFAS);
        }

        #endregion

        //
        // IDIOMA
        //
        #region Idioma
        private bool PANTALLA_CARGADA;
        /// <summary>
        /// Passes each label to Label_Idioma as it loads, but only until Window_ContentRendered
        /// sets PANTALLA_CARGADA. A label loaded again later, as happens when it re-enters the
        /// visual tree, is not passed a second time.
        /// </summary>
        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
            if (!PANTALLA_CARGADA) Librerias.Clases.Eventos.Label_Idioma(sender, e, this.Textos.Idiomas);
        }
        /// <summary>
        /// Same rule as Label_Loaded. This handler takes plain EventArgs and forwards them
        /// unchanged to Button_Idioma.
        /// </summary>
        private void Button_Loaded(object sender, EventArgs e)
        {
            if (!PANTALLA_CARGADA) Librerias.Clases.Eventos.Button_Idioma(sender, e, this.Textos.Idiomas);
        }
        /// <summary>
        /// Tab headers follow the same rule, so a tab's header text is handled once during the
        /// first layout and not again when the user switches tabs.
        /// </summary>
        private void TabItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (!PANTALLA_CARGADA) Librerias.Clases.Eventos.TabItem_Idioma(sender, e, this.Textos.Idiomas);
        }
        #endregion

        /// <summary>
        /// Fires once the first render has finished. From then on, the three Loaded handlers above
        /// do nothing.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.PANTALLA_CARGADA = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Runs on every close, whether it comes from the exit button, the queued close in the
            // constructor or the window frame, so the previous screen is always made visible
            // again. Passing 0 avoids calling Close from inside the close that is already
            // happening.
            PantallaSalir(0);
        }
    }
}
