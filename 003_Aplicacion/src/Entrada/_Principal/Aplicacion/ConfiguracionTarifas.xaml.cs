using System;
using System.Windows;
using System.Windows.Controls;
using Aplicacion.Recursos;

namespace Aplicacion
{
    public partial class ConfiguracionTarifas : Window
    {
        #region Variables Locales
        private ConfiguracionEquipo pantalla_Anterior; //Pantalla anterior para volver atrás. Pasada como parámetro.
        private Librerias.Clases.Dispositivo disp;     //Dispositivo conectado
        public Recursos.Textos Textos; //Variable para la traduccion de textos
        #endregion

        //
        // CONSTRUCTORES
        //
        #region Constructores
        public ConfiguracionTarifas(ConfiguracionEquipo pPantalla, Librerias.Clases.Dispositivo pDisp)
        {
            InitializeComponent();
            this.Textos = pPantalla.Textos;
            this.pantalla_Anterior = pPantalla;

            if (!pDisp.EstaConectado())
            {
                PantallaSalir(1);
            }

            this.disp = pDisp;

            CargarPerfiles();
            CargarDatos();
        }
        #endregion

        //
        // EVENTOS
        //
        #region EVENTOS
        private void btn_GuardarTodo_Click(object sender, RoutedEventArgs e)
        {
            if (tc_Contenedor.SelectedIndex == 0) btn_GuardarTarifas_Click(null, null);
            if (tc_Contenedor.SelectedIndex == 1) btn_GuardarFestivosFechas_Click(null, null);
            if (tc_Contenedor.SelectedIndex == 2) btn_GuardarFestivosHoras_Click(null, null);
        }
        private void btn_GuardarTarifas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int nWord = 16;
                byte[] data = new byte[nWord * 2];
                byte[] response = null;

                data[0] = (byte)tp_Tipo1_Hora_1.Hora;
                data[1] = (byte)tp_Tipo1_Hora_1.Minuto;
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

                if (disp.Escritura(33024, nWord, data, ref response, Recursos.VariablesEquipo.RESPUESTA_TIEMPO * 5, 16) == Librerias.Clases.Modbus.RES_OK)
                {
                    var alerta = new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS"));
                    alerta.Show();
                }
            }
            catch (Exception) { }
        }
        private void btn_GuardarFestivosFechas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int nWord = 12;
                byte[] data = new byte[nWord * 2];
                byte[] response = null;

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

                if (disp.Escritura(33088, nWord, data, ref response, (int)(Recursos.VariablesEquipo.RESPUESTA_TIEMPO * 1.25), 16) == Librerias.Clases.Modbus.RES_OK)
                {
                    var alerta = new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS"));
                    alerta.Show();
                }
            }
            catch (Exception) { }
        }
        private void btn_GuardarFestivosHoras_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int nWord = 2;
                int cOk = 0;
                byte[] data = new byte[nWord * 2];
                byte[] response = null;

                data[0] = (byte)tp_HoraInicioFinSemana.Hora;
                data[1] = (byte)tp_HoraInicioFinSemana.Minuto;
                data[2] = (byte)0;
                data[3] = (byte)(cb_Tarifa_hifs.SelectedIndex + 1);

                if (disp.Escritura(33040, nWord, data, ref response, (int)(Recursos.VariablesEquipo.RESPUESTA_TIEMPO * 1.25), 16) == Librerias.Clases.Modbus.RES_OK) cOk++;

                response = null;

                data[0] = (byte)tp_HoraInicioFestivos.Hora;
                data[1] = (byte)tp_HoraInicioFestivos.Minuto;
                data[2] = (byte)0;
                data[3] = (byte)(cb_Tarifa_hif.SelectedIndex + 1);

                if (disp.Escritura(33072, nWord, data, ref response, (int)(Recursos.VariablesEquipo.RESPUESTA_TIEMPO * 1.25), 16) == Librerias.Clases.Modbus.RES_OK) cOk++;

                if (cOk == 2)
                {
                    var alerta = new Librerias.Componentes.Alerta(this, Librerias.Componentes.Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS"));
                    alerta.Show();
                }
            }
            catch (Exception) { }
        }
        private void btn_Salir_Click(object sender, RoutedEventArgs e)
        {
            PantallaSalir(1);
        }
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
            try
            {
                int nWord = 128;
                byte[] data = null;
                disp.Lectura(33024, nWord, ref data, Recursos.VariablesEquipo.RESPUESTA_TIEMPO * 5);

                tp_Tipo1_Hora_1.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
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

                tp_Tipo2_Hora_1.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                cb_Tipo2_Tarifa_1.SelectedIndex = Convert.ToInt32(data[5]) - 1;
                tp_Tipo2_Hora_2.SetValores(Convert.ToInt32(data[6]), Convert.ToInt32(data[7]));
                cb_Tipo2_Tarifa_2.SelectedIndex = Convert.ToInt32(data[8]) - 1;
                tp_Tipo2_Hora_3.SetValores(Convert.ToInt32(data[9]), Convert.ToInt32(data[10]));
                cb_Tipo2_Tarifa_3.SelectedIndex = Convert.ToInt32(data[11]) - 1;
                tp_Tipo2_Hora_4.SetValores(Convert.ToInt32(data[12]), Convert.ToInt32(data[13]));
                cb_Tipo2_Tarifa_4.SelectedIndex = Convert.ToInt32(data[14]) - 1;
                tp_Tipo2_Hora_5.SetValores(Convert.ToInt32(data[15]), Convert.ToInt32(data[16]));
                cb_Tipo2_Tarifa_5.SelectedIndex = Convert.ToInt32(data[17]) - 1;
                tp_Tipo2_Hora_6.SetValores(Convert.ToInt32(data[18]), Convert.ToInt32(data[19]));
                cb_Tipo2_Tarifa_6.SelectedIndex = Convert.ToInt32(data[20]) - 1;
                tp_Tipo2_Hora_7.SetValores(Convert.ToInt32(data[21]), Convert.ToInt32(data[22]));
                cb_Tipo2_Tarifa_7.SelectedIndex = Convert.ToInt32(data[23]) - 1;
                tp_Tipo2_Hora_8.SetValores(Convert.ToInt32(data[24]), Convert.ToInt32(data[25]));
                cb_Tipo2_Tarifa_8.SelectedIndex = Convert.ToInt32(data[26]) - 1;

                tp_Tipo3_Hora_1.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                cb_Tipo3_Tarifa_1.SelectedIndex = Convert.ToInt32(data[5]) - 1;
                tp_Tipo3_Hora_2.SetValores(Convert.ToInt32(data[6]), Convert.ToInt32(data[7]));
                cb_Tipo3_Tarifa_2.SelectedIndex = Convert.ToInt32(data[8]) - 1;
                tp_Tipo3_Hora_3.SetValores(Convert.ToInt32(data[9]), Convert.ToInt32(data[10]));
                cb_Tipo3_Tarifa_3.SelectedIndex = Convert.ToInt32(data[11]) - 1;
                tp_Tipo3_Hora_4.SetValores(Convert.ToInt32(data[12]), Convert.ToInt32(data[13]));
                cb_Tipo3_Tarifa_4.SelectedIndex = Convert.ToInt32(data[14]) - 1;
                tp_Tipo3_Hora_5.SetValores(Convert.ToInt32(data[15]), Convert.ToInt32(data[16]));
                cb_Tipo3_Tarifa_5.SelectedIndex = Convert.ToInt32(data[17]) - 1;
                tp_Tipo3_Hora_6.SetValores(Convert.ToInt32(data[18]), Convert.ToInt32(data[19]));
                cb_Tipo3_Tarifa_6.SelectedIndex = Convert.ToInt32(data[20]) - 1;
                tp_Tipo3_Hora_7.SetValores(Convert.ToInt32(data[21]), Convert.ToInt32(data[22]));
                cb_Tipo3_Tarifa_7.SelectedIndex = Convert.ToInt32(data[23]) - 1;
                tp_Tipo3_Hora_8.SetValores(Convert.ToInt32(data[24]), Convert.ToInt32(data[25]));
                cb_Tipo3_Tarifa_8.SelectedIndex = Convert.ToInt32(data[26]) - 1;

                tp_Tipo4_Hora_1.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                cb_Tipo4_Tarifa_1.SelectedIndex = Convert.ToInt32(data[5]) - 1;
                tp_Tipo4_Hora_2.SetValores(Convert.ToInt32(data[6]), Convert.ToInt32(data[7]));
                cb_Tipo4_Tarifa_2.SelectedIndex = Convert.ToInt32(data[8]) - 1;
                tp_Tipo4_Hora_3.SetValores(Convert.ToInt32(data[9]), Convert.ToInt32(data[10]));
                cb_Tipo4_Tarifa_3.SelectedIndex = Convert.ToInt32(data[11]) - 1;
                tp_Tipo4_Hora_4.SetValores(Convert.ToInt32(data[12]), Convert.ToInt32(data[13]));
                cb_Tipo4_Tarifa_4.SelectedIndex = Convert.ToInt32(data[14]) - 1;
                tp_Tipo4_Hora_5.SetValores(Convert.ToInt32(data[15]), Convert.ToInt32(data[16]));
                cb_Tipo4_Tarifa_5.SelectedIndex = Convert.ToInt32(data[17]) - 1;
                tp_Tipo4_Hora_6.SetValores(Convert.ToInt32(data[18]), Convert.ToInt32(data[19]));
                cb_Tipo4_Tarifa_6.SelectedIndex = Convert.ToInt32(data[20]) - 1;
                tp_Tipo4_Hora_7.SetValores(Convert.ToInt32(data[21]), Convert.ToInt32(data[22]));
                cb_Tipo4_Tarifa_7.SelectedIndex = Convert.ToInt32(data[23]) - 1;
                tp_Tipo4_Hora_8.SetValores(Convert.ToInt32(data[24]), Convert.ToInt32(data[25]));
                cb_Tipo4_Tarifa_8.SelectedIndex = Convert.ToInt32(data[26]) - 1;

                tp_Tipo5_Hora_1.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                cb_Tipo5_Tarifa_1.SelectedIndex = Convert.ToInt32(data[5]) - 1;
                tp_Tipo5_Hora_2.SetValores(Convert.ToInt32(data[6]), Convert.ToInt32(data[7]));
                cb_Tipo5_Tarifa_2.SelectedIndex = Convert.ToInt32(data[8]) - 1;
                tp_Tipo5_Hora_3.SetValores(Convert.ToInt32(data[9]), Convert.ToInt32(data[10]));
                cb_Tipo5_Tarifa_3.SelectedIndex = Convert.ToInt32(data[11]) - 1;
                tp_Tipo5_Hora_4.SetValores(Convert.ToInt32(data[12]), Convert.ToInt32(data[13]));
                cb_Tipo5_Tarifa_4.SelectedIndex = Convert.ToInt32(data[14]) - 1;
                tp_Tipo5_Hora_5.SetValores(Convert.ToInt32(data[15]), Convert.ToInt32(data[16]));
                cb_Tipo5_Tarifa_5.SelectedIndex = Convert.ToInt32(data[17]) - 1;
                tp_Tipo5_Hora_6.SetValores(Convert.ToInt32(data[18]), Convert.ToInt32(data[19]));
                cb_Tipo5_Tarifa_6.SelectedIndex = Convert.ToInt32(data[20]) - 1;
                tp_Tipo5_Hora_7.SetValores(Convert.ToInt32(data[21]), Convert.ToInt32(data[22]));
                cb_Tipo5_Tarifa_7.SelectedIndex = Convert.ToInt32(data[23]) - 1;
                tp_Tipo5_Hora_8.SetValores(Convert.ToInt32(data[24]), Convert.ToInt32(data[25]));
                cb_Tipo5_Tarifa_8.SelectedIndex = Convert.ToInt32(data[26]) - 1;

                tp_Tipo6_Hora_1.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                cb_Tipo6_Tarifa_1.SelectedIndex = Convert.ToInt32(data[5]) - 1;
                tp_Tipo6_Hora_2.SetValores(Convert.ToInt32(data[6]), Convert.ToInt32(data[7]));
                cb_Tipo6_Tarifa_2.SelectedIndex = Convert.ToInt32(data[8]) - 1;
                tp_Tipo6_Hora_3.SetValores(Convert.ToInt32(data[9]), Convert.ToInt32(data[10]));
                cb_Tipo6_Tarifa_3.SelectedIndex = Convert.ToInt32(data[11]) - 1;
                tp_Tipo6_Hora_4.SetValores(Convert.ToInt32(data[12]), Convert.ToInt32(data[13]));
                cb_Tipo6_Tarifa_4.SelectedIndex = Convert.ToInt32(data[14]) - 1;
                tp_Tipo6_Hora_5.SetValores(Convert.ToInt32(data[15]), Convert.ToInt32(data[16]));
                cb_Tipo6_Tarifa_5.SelectedIndex = Convert.ToInt32(data[17]) - 1;
                tp_Tipo6_Hora_6.SetValores(Convert.ToInt32(data[18]), Convert.ToInt32(data[19]));
                cb_Tipo6_Tarifa_6.SelectedIndex = Convert.ToInt32(data[20]) - 1;
                tp_Tipo6_Hora_7.SetValores(Convert.ToInt32(data[21]), Convert.ToInt32(data[22]));
                cb_Tipo6_Tarifa_7.SelectedIndex = Convert.ToInt32(data[23]) - 1;
                tp_Tipo6_Hora_8.SetValores(Convert.ToInt32(data[24]), Convert.ToInt32(data[25]));
                cb_Tipo6_Tarifa_8.SelectedIndex = Convert.ToInt32(data[26]) - 1;

                tp_Tipo7_Hora_1.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                cb_Tipo7_Tarifa_1.SelectedIndex = Convert.ToInt32(data[5]) - 1;
                tp_Tipo7_Hora_2.SetValores(Convert.ToInt32(data[6]), Convert.ToInt32(data[7]));
                cb_Tipo7_Tarifa_2.SelectedIndex = Convert.ToInt32(data[8]) - 1;
                tp_Tipo7_Hora_3.SetValores(Convert.ToInt32(data[9]), Convert.ToInt32(data[10]));
                cb_Tipo7_Tarifa_3.SelectedIndex = Convert.ToInt32(data[11]) - 1;
                tp_Tipo7_Hora_4.SetValores(Convert.ToInt32(data[12]), Convert.ToInt32(data[13]));
                cb_Tipo7_Tarifa_4.SelectedIndex = Convert.ToInt32(data[14]) - 1;
                tp_Tipo7_Hora_5.SetValores(Convert.ToInt32(data[15]), Convert.ToInt32(data[16]));
                cb_Tipo7_Tarifa_5.SelectedIndex = Convert.ToInt32(data[17]) - 1;
                tp_Tipo7_Hora_6.SetValores(Convert.ToInt32(data[18]), Convert.ToInt32(data[19]));
                cb_Tipo7_Tarifa_6.SelectedIndex = Convert.ToInt32(data[20]) - 1;
                tp_Tipo7_Hora_7.SetValores(Convert.ToInt32(data[21]), Convert.ToInt32(data[22]));
                cb_Tipo7_Tarifa_7.SelectedIndex = Convert.ToInt32(data[23]) - 1;
                tp_Tipo7_Hora_8.SetValores(Convert.ToInt32(data[24]), Convert.ToInt32(data[25]));
                cb_Tipo7_Tarifa_8.SelectedIndex = Convert.ToInt32(data[26]) - 1;

                tp_Tipo8_Hora_1.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                cb_Tipo8_Tarifa_1.SelectedIndex = Convert.ToInt32(data[5]) - 1;
                tp_Tipo8_Hora_2.SetValores(Convert.ToInt32(data[6]), Convert.ToInt32(data[7]));
                cb_Tipo8_Tarifa_2.SelectedIndex = Convert.ToInt32(data[8]) - 1;
                tp_Tipo8_Hora_3.SetValores(Convert.ToInt32(data[9]), Convert.ToInt32(data[10]));
                cb_Tipo8_Tarifa_3.SelectedIndex = Convert.ToInt32(data[11]) - 1;
                tp_Tipo8_Hora_4.SetValores(Convert.ToInt32(data[12]), Convert.ToInt32(data[13]));
                cb_Tipo8_Tarifa_4.SelectedIndex = Convert.ToInt32(data[14]) - 1;
                tp_Tipo8_Hora_5.SetValores(Convert.ToInt32(data[15]), Convert.ToInt32(data[16]));
                cb_Tipo8_Tarifa_5.SelectedIndex = Convert.ToInt32(data[17]) - 1;
                tp_Tipo8_Hora_6.SetValores(Convert.ToInt32(data[18]), Convert.ToInt32(data[19]));
                cb_Tipo8_Tarifa_6.SelectedIndex = Convert.ToInt32(data[20]) - 1;
                tp_Tipo8_Hora_7.SetValores(Convert.ToInt32(data[21]), Convert.ToInt32(data[22]));
                cb_Tipo8_Tarifa_7.SelectedIndex = Convert.ToInt32(data[23]) - 1;
                tp_Tipo8_Hora_8.SetValores(Convert.ToInt32(data[24]), Convert.ToInt32(data[25]));
                cb_Tipo8_Tarifa_8.SelectedIndex = Convert.ToInt32(data[26]) - 1;
            }
            catch (Exception)
            {
            }
        }
        private void CargarTab2()
        {
            try
            {
                int nWord = 12;
                byte[] data = null;
                disp.Lectura(33088, nWord, ref data, Recursos.VariablesEquipo.RESPUESTA_TIEMPO);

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
            }
        }
        private void CargarTab3()
        {
            try
            {
                int nWord = 2;
                byte[] data = null;
                disp.Lectura(33040, nWord, ref data, Recursos.VariablesEquipo.RESPUESTA_TIEMPO);

                tp_HoraInicioFinSemana.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                cb_Tarifa_hifs.SelectedIndex = Convert.ToInt32(Librerias.Clases.Variables.getInt16(data[5], data[6])) - 1;

                data = null;
                disp.Lectura(33072, nWord, ref data, Recursos.VariablesEquipo.RESPUESTA_TIEMPO);

                tp_HoraInicioFestivos.SetValores(Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                cb_Tarifa_hif.SelectedIndex = Convert.ToInt32(Librerias.Clases.Variables.getInt16(data[5], data[6])) - 1;
            }
            catch (Exception)
            {
            }
        }
        private void CargarDatos()
        {
            CargarTab1();
            CargarTab2();
            CargarTab3();
        }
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

            Librerias.Clases.Variables.CargarCombo(cb_Tarifa_hifs, VariablesEquipo.TARIFAS);
            Librerias.Clases.Variables.CargarCombo(cb_Tarifa_hif, VariablesEquipo.TARIFAS);
        }

        #endregion

        //
        // IDIOMA
        //
        #region Idioma
        private bool PANTALLA_CARGADA;
        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
            if (!PANTALLA_CARGADA) Librerias.Clases.Eventos.Label_Idioma(sender, e, this.Textos.Idiomas);
        }
        private void Button_Loaded(object sender, EventArgs e)
        {
            if (!PANTALLA_CARGADA) Librerias.Clases.Eventos.Button_Idioma(sender, e, this.Textos.Idiomas);
        }
        private void TabItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (!PANTALLA_CARGADA) Librerias.Clases.Eventos.TabItem_Idioma(sender, e, this.Textos.Idiomas);
        }
        #endregion

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.PANTALLA_CARGADA = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            PantallaSalir(0);
        }
    }
}
