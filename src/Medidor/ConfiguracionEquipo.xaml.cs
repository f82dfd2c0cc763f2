/*
 * A WPF window that reads a block of device settings over Modbus, shows them for editing, and
 * writes some of them back. The constructor needs a connected device. If there is none, closing is
 * queued and nothing is loaded; otherwise CargarDatos fills the choice lists and decodes a single
 * register read into the controls. GuardarDatos writes five registers one at a time and counts how
 * many succeed, updating the device object's identity and connection after the ID and baud-rate
 * writes. PantallaSalir shows the previous screen again, both on exit and when the window closes.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Aplicacion;
using Aplicacion.Recursos;
using Librerias.Clases;
using Librerias.Componentes;


namespace Aplicacion
{
    /// <summary>
    /// Lógica de interacción para ConfiguracionEquipo.xaml
    /// </summary>
    public partial class ConfiguracionEquipo : Window
    {
        /// <summary>
        /// Window that opened this one. It is shown again on exit and owns the popups raised while
        /// loading.
        /// </summary>
        MenuPrincipal pantalla_Anterior;
        ConfiguracionTiempo pantalla_configuracionTiempo;
        ConfiguracionTarifasPerfiles pantalla_configuracionTarifasPerfiles;
        /// <summary>
        /// Device link shared with the child screens, which receive this same object.
        /// </summary>
        Librerias.Clases.Dispositivo disp;

        public Recursos.Textos Textos;

        public ConfiguracionEquipo(MenuPrincipal pPantalla, Librerias.Clases.Dispositivo pDisp)
        {
            InitializeComponent();
            Textos = pPantalla.Textos;
            disp = pDisp;
            pantalla_Anterior = pPantalla;

            // Returning here skips CargarDatos, so no Modbus read is made on a disconnected
            // device.
            if (pDisp.EstaConectado() == false)
            {
                Dispatcher.BeginInvoke(new Action(() => PantallaSalir()));   // se cierra despues de que quien la abre la muestre
                return;
            }

            CargarDatos();
        }

        public void CargarCampos()
        {
            // Entries of -1 are skipped. CargarDatos selects item (stored code − 1), so a stored
            // baud code of 1 selects the first rate added here.
            foreach (int b in disp.VAR_BAUDIOS)
                if (b != -1) cb_Baudios.Items.Add(b);

            foreach (string m in Dispositivo.VAR_MODO)
                cb_Modo.Items.Add(m);

            // The order matters: index 0 is Intervalo and 1 is Deslizante, matching the register
            // value loaded into SelectedIndex and written back as the index.
            cb_ModoDemanda.Items.Add("Intervalo");
            cb_ModoDemanda.Items.Add("Deslizante");
        }

        void CargarDatos()
        {
            CargarCampos();

            try
            {
                // Reads 31 registers from address 4096 with four times the normal response
                // timeout. The buffer size comes from Modbus.CantReg.
                int reg_ini = 31;
                byte[] dato = new byte[Modbus.CantReg(reg_ini)];
                if (disp.Lectura(4096, reg_ini, ref dato, VariablesEquipo.RESPUESTA_TIEMPO * 4) != Modbus.RES_OK)
                {
                    new Popup(pantalla_Anterior, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
                    return;
                }

                // Register 4096+k sits in bytes 3+2k and 4+2k. For example, bytes 9–10 give k=3,
                // address 4099, the register GuardarDatos writes the ID to. The serial number
                // joins six bytes as decimal text with no separator, so bytes 1, 23, 4 start
                // "1234".
                txt_SerieNumero.Text = dato[3].ToString() + dato[4].ToString() + dato[5].ToString() + dato[6].ToString() + dato[7].ToString() + dato[8].ToString();
                txt_IDModbus.Text = Variables.getInt16(dato[9], dato[10]).ToString();
                cb_Baudios.SelectedIndex = Variables.getInt16(dato[27], dato[28]) - 1;
                // Mode comes from registers 4109 and 4110 (bytes 29–32) and is used directly as
                // the combo index.
                cb_Modo.SelectedIndex = (int)Librerias.Clases.Dispositivo.ObtenerModo(8, Variables.getInt16(dato[29], dato[30]), Variables.getInt16(dato[31], dato[32]));
                txt_DisplayTiempo.Text = Variables.getInt16(dato[25], dato[26]).ToString();
                cb_ModoDemanda.SelectedIndex = Variables.getInt16(dato[35], dato[36]);
                txt_CicloDemanda.Text = Variables.getInt16(dato[37], dato[38]).ToString();

                // Firmware and hardware versions come from registers 4100 and 4101.
                txt_VersionFirmware.Text = Variables.getInt16(dato[11], dato[12]).ToString();
                txt_VersionHardware.Text = Variables.getInt16(dato[13], dato[14]).ToString();
            }
            catch (Exception)
            {
                // Any exception, including a bad index or conversion, ends in the same connection
                // popup.
                new Popup(pantalla_Anterior, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("No se pudo conectar al dispositivo")).ShowDialog();
            }
        }

        /// <summary>
        /// Option 1 also closes this window. Window_Closed passes 0 because the window is already
        /// closing and only the previous screen needs showing.
        /// </summary>
        void PantallaSalir(int pOpcion = 1)
        {
            pantalla_Anterior.Visibility = Visibility.Visible;
            if (pOpcion == 1) { this.Close(); }
        }

        void GuardarDatos()
        {
            try
            {
                // Display time must be 0–10. Empty or non-numeric text throws and is reported by
                // the catch as a failed save.
                if (Convert.ToInt32(txt_DisplayTiempo.Text) < 0 || Convert.ToInt32(txt_DisplayTiempo.Text) > 10)
                {
                    new Popup(this, Textos.Idiomas.Get("Alerta"), Textos.Idiomas.Get("Campo Tiempo Visualización no cumple rango de 0 a 10 segundos")).ShowDialog();
                    return;
                }

                // All five writes are attempted even if earlier ones fail. Only a count of five
                // shows the success alert.
                int valores_guardados = 0;

                int max_reg = 1;
                byte[] dato = null;
                byte[] res = null;

                // Each value is sent as one register with a zero high byte. The byte cast keeps
                // only the low 8 bits, so 300 would be sent as 44.
                dato = new byte[2];
                dato[0] = 0x00;
                dato[1] = (byte)Convert.ToInt16(txt_DisplayTiempo.Text);
                res = new byte[Modbus.VAR_REG_RES_ESC];
                if (disp.Escritura(4107, max_reg, dato, ref res, VariablesEquipo.RESPUESTA_TIEMPO, Modbus.MB_COMANDO_ESCRITURA_0x10) == Modbus.RES_OK)
                    valores_guardados++;

                dato = new byte[2];
                dato[0] = 0x00;
                dato[1] = (byte)cb_ModoDemanda.SelectedIndex;
                res = new byte[Modbus.VAR_REG_RES_ESC];
                if (disp.Escritura(4112, max_reg, dato, ref res, VariablesEquipo.RESPUESTA_TIEMPO, Modbus.MB_COMANDO_ESCRITURA_0x10) == Modbus.RES_OK)
                    valores_guardados++;

                dato = new byte[2];
                dato[0] = 0x00;
                dato[1] = (byte)Convert.ToInt16(txt_CicloDemanda.Text);
                res = new byte[Modbus.VAR_REG_RES_ESC];
                if (disp.Escritura(4113, max_reg, dato, ref res, VariablesEquipo.RESPUESTA_TIEMPO, Modbus.MB_COMANDO_ESCRITURA_0x10) == Modbus.RES_OK)
                    valores_guardados++;

                dato = new byte[2];
                dato[0] = 0x00;
                dato[1] = (byte)Convert.ToInt16(txt_IDModbus.Text);
                res = new byte[Modbus.VAR_REG_RES_ESC];
                // The ID write gets 2.5 times the timeout. On success SetIdentidad is called, so
                // later requests use the new address.
                if (disp.Escritura(4099, max_reg, dato, ref res, (int)(VariablesEquipo.RESPUESTA_TIEMPO * 2.5), Modbus.MB_COMANDO_ESCRITURA_0x10) == Modbus.RES_OK)
                {
                    valores_guardados++;
                    // Actualizar Identidad
                    disp.SetIdentidad(Convert.ToInt32(txt_IDModbus.Text));
                }


                dato = new byte[2];
                dato[0] = 0x00;
                // The selected rate is turned back into the device's index with getBaudiosIndice
                // before writing.
                dato[1] = (byte)disp.getBaudiosIndice(Convert.ToInt32(cb_Baudios.Text));
                res = new byte[Modbus.VAR_REG_RES_ESC];
                // This write comes last, so every earlier write still goes out at the old rate. On
                // success the link reconnects on the same port at the new rate.
                if (disp.Escritura(4108, max_reg, dato, ref res, (int)(VariablesEquipo.RESPUESTA_TIEMPO * 2.5), Modbus.MB_COMANDO_ESCRITURA_0x10) == Modbus.RES_OK)
                {
                    valores_guardados++;
                    // Actualizar Conexion
                    disp.Conectar(disp.getPuerto(), Convert.ToInt32(cb_Baudios.Text), -1);
                }

                if (valores_guardados == 5)
                    new Alerta(this, Alerta.ICO_OK, Textos.Idiomas.Get("DATOS ACTUALIZADOS")).Show();
                else
                    new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
            catch (Exception)
            {
                new Alerta(this, Alerta.ICO_ERROR, Textos.Idiomas.Get("NO SE PUDO GUARDAR")).Show();
            }
        }

        private void btn_Guardar_Click(object sender, RoutedEventArgs e)
        {
            GuardarDatos();
        }

        private void btn_Salir_Click(object sender, RoutedEventArgs e)
        {
            PantallaSalir();
        }

        private void btn_ConfigurarTarifas_Click(object sender, RoutedEventArgs e)
        {
            // The child screen gets this window as its previous screen while this one is hidden.
            pantalla_configuracionTarifasPerfiles = new ConfiguracionTarifasPerfiles(this, disp);
            this.Visibility = Visibility.Hidden;
            pantalla_configuracionTarifasPerfiles.Show();
        }

        private void btn_SincronizarTiempo_Click(object sender, RoutedEventArgs e)
        {
            pantalla_configuracionTiempo = new ConfiguracionTiempo(this, disp);
            this.Visibility = Visibility.Hidden;
            pantalla_configuracionTiempo.Show();
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }

        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
            Eventos.Label_Idioma(sender, e, Textos.Idiomas);
        }
        private void Button_Loaded(object sender, EventArgs e)
        {
            Eventos.Button_Idioma(sender, e, Textos.Idiomas);
        }
        private void Boton_Loaded(object sender, RoutedEventArgs e)
        {
            Eventos.Boton_Idioma(sender, e, Textos.Idiomas);
        }

        /// <summary>
        /// Closing by any means, not just the exit button, shows the previous screen again.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            PantallaSalir(0);
        }

        /// <summary>
        /// Clears the box when any non-digit is typed or Variables.Rango rejects the value against
        /// 0–99. For example, "1a" clears the box.
        /// </summary>
        private void txt_DisplayTiempo_ValorRango(object sender, TextChangedEventArgs e)
        {
            const int valor_minimo = 0;
            const int valor_maximo = 99;

            string texto_ingreso = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+");
            if (regex.IsMatch(texto_ingreso) || Variables.Rango(texto_ingreso, valor_minimo, valor_maximo) == false)
            {
                ((TextBox)sender).Text = "";
            }
        }
        private void txt_CicloDemanda_ValorRango(object sender, TextChangedEventArgs e)
        {
            // Same filter, with a demand-cycle range of 1–30.
            const int valor_minimo = 1;
            const int valor_maximo = 30;

            string texto_ingreso = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+");
            if (regex.IsMatch(texto_ingreso) || Variables.Rango(texto_ingreso, valor_minimo, valor_maximo) == false)
            {
                ((TextBox)sender).Text = "";
            }
        }
        /// <summary>
        /// Same filter, with a range of 0–9999.
        /// </summary>
        private void txt_ContraseñaPantalla_ValorRango(object sender, TextChangedEventArgs e)
        {
            const int valor_minimo = 0;
            const int valor_maximo = 9999;

            string texto_ingreso = ((TextBox)sender).Text;
            Regex regex = new Regex("[^0-9]+");
            if (regex.IsMatch(texto_ingreso) || Variables.Rango(texto_ingreso, valor_minimo, valor_maximo) == false)
            {
                ((TextBox)sender).Text = "";
            }
        }
    }
}
