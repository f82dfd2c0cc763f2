using System;
using System.IO;
using System.Net.Sockets;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Threading;

namespace Librerias.Clases
{
    /// <summary>
    /// The constructor used fixes MODO_PROTOCOLO. Transmitir and EstaConectado act only on the
    /// matching port, and the serial port object stays a new, unopened SerialPort in TCP mode.
    /// </summary>
    public class Modbus
    {
        static public int MODO_PROTOCOLO_RTU = 1;
        static public int MODO_PROTOCOLO_TCP = 2;

        static public int TCP_PUERTO = 502;

        static public int PROC_TRANSMITIR_NULO = 0;
        static public int PROC_TRANSMITIR_ENVIAR = 1;
        static public int PROC_TRANSMITIR_RECIBIR = 2;

        public int PROC_TRANSMITIR_ESTADO = Modbus.PROC_TRANSMITIR_NULO;
        private SerialPort s_Puerto = new SerialPort();
        private TcpClient tc_PuertoTCP;
        private NetworkStream ns_Datos;

        // funciones de comandos

        static public int MB_COMANDO_LECTURA_0x01 = 0x01;
        static public int MB_COMANDO_LECTURA_0x03 = 0x03;
        static public int MB_COMANDO_LECTURA_0x04 = 0x04;
        static public int MB_COMANDO_ESCRITURA_0x05 = 0x05;
        static public int MB_COMANDO_ESCRITURA_0x06 = 0x06;
        static public int MB_COMANDO_ESCRITURA_0x10 = 0x10;
        static public int MB_COMANDO_0x0E = 0x0E;
        /// <summary>
        /// Bytes that frame the data in an RTU read reply: id, function, byte count and two CRC
        /// bytes.
        /// </summary>
        static public int VAR_REG_PET_LEC = 5;
        static public int VAR_REG_RES_ESC = 8;
        static public int RES_ERROR = 0;
        static public int RES_OK = 1;
        static public int RES_CRC_ERROR = 2;
        static public int RES_PUERTO_NO_ABRE = 3;
        static public int RES_ERROR_ESCRIBIR = 4;
        static public int RES_ERROR_LECTURA = 5;

        public String modbusStatus;
        public int MODO_PROTOCOLO = 0;
        public int TIMEOUT_RTU = 5000;
        public int TIMEOUT_TCP = 5000;
        public bool PROC_EJECUCION_RETRASO = false;
        public String MSG_ERROR_TIMEOUT = "";

        public String VAR_MODULO = "LIB MODBUS";


        public Modbus(SerialPort ps_Puerto)
        {
            s_Puerto = ps_Puerto;
            MODO_PROTOCOLO = Modbus.MODO_PROTOCOLO_RTU;
        }

        public Modbus(TcpClient ptc_PuertoTCP)
        {
            tc_PuertoTCP = ptc_PuertoTCP;
            ns_Datos = tc_PuertoTCP.GetStream();
            ns_Datos.ReadTimeout = 5000; //lectura
            ns_Datos.WriteTimeout = 5000; //escritura
            MODO_PROTOCOLO = Modbus.MODO_PROTOCOLO_TCP;
        }

        public bool EstaConectado()
        {
            bool b_Retorno = false;
            try
            {
                if(MODO_PROTOCOLO == MODO_PROTOCOLO_RTU)
                {
                    b_Retorno = s_Puerto != null && s_Puerto.IsOpen;
                }

                if(MODO_PROTOCOLO == MODO_PROTOCOLO_TCP)
                {
                    b_Retorno = tc_PuertoTCP != null && tc_PuertoTCP.Connected;
                }
            }catch (Exception) { }
            return b_Retorno;
        }


        /// <summary>
        /// Calcula la cantidad de registros para la encuesta
        /// </summary>
        /// <param name="pCantReg"> Cantidad de registros a encuestar</param>
        /// <returns>Cantidad de registros a encuestar + Numero de registros del comando</returns>
        static public int CantReg(int pCantReg)
        {
            try
            {
                // Expected RTU read-reply length. For example, 10 registers give 5 + 20 = 25
                // bytes. A buffer of this size passed to TransmitirRTU makes it read exactly that
                // many bytes.
                return Modbus.VAR_REG_PET_LEC + 2 * pCantReg;
            }
            catch (Exception) { }
            return (0);
        }

        /// <summary>
        /// Obtiene el CRC para la petición
        /// </summary>
        /// <param name="Mensaje"> Mensaje de petición</param>
        /// <param name="CRC"> Vector con los 2 datos del CRC</param>
        public void ObtenerCRC(byte[] pMessage, ref byte[] pCRC)
        {
            try
            {
                ushort CRCFull = 65535;
                byte CRCHigh = 0xFF, CRCLow = 0xFF;

                for (int i = 0; i < (pMessage.Length) - 2; i++)
                {
                    CRCFull = (ushort)(CRCFull ^ (ushort)pMessage[i]);

                    for (int j = 0; j < 8; j++)
                    {
                        ushort LSB = (ushort)(CRCFull & 0x0001);
                        // Reflected algorithm: shift right and fold in 0xA001 whenever the bit
                        // shifted out was 1.
                        CRCFull = (ushort)((CRCFull >> 1) & 0x7FFF);

                        if (LSB == 1)
                        {
                            CRCFull = (ushort)(CRCFull ^ 0xA001);
                        }
                    }
                }

                pCRC[1] = CRCHigh = (byte)((CRCFull >> 8) & 0xFF);
                pCRC[0] = CRCLow = (byte)(CRCFull & 0xFF);
            }
            catch (Exception)
            {
                pCRC[1] = pCRC[0] = (byte)0;
            }
        }

        /// <summary>
        /// Recomputes the CRC over all but the last two bytes and compares it with them. A null or
        /// too-short reply throws and counts as a mismatch, so this check also rejects truncated
        /// frames.
        /// </summary>
        private bool RespuestaVerificar(byte[] pRespuesta)
        {
            try
            {
                byte[] Respuesta = new byte[2];
                ObtenerCRC(pRespuesta, ref Respuesta);

                if ((Respuesta[0] == pRespuesta[pRespuesta.Length - 2])
                    && (Respuesta[1] == pRespuesta[pRespuesta.Length - 1]))
                {
                    return true;
                }

                return false;
            }
            catch (Exception) { }
            return (false);
        }

        /// <summary>
        /// Obtiene los mensajes de respuesta
        /// </summary>
        /// <param name="Respuesta">Vector de respuesta</param>
        private void ObtenerRespuestaRTU(ref byte[] pRespuesta)
        {
            if (!EstaConectado())    //si el puerto no esta abierto
                return;

            // The elapsed time is checked only after each ReadByte returns, and each read can
            // block for SerialPort.ReadTimeout. The total wait can therefore exceed TIMEOUT_RTU.
            DateTime now = DateTime.Now;
            // With a preallocated buffer exactly that many bytes are awaited. With null, only the
            // bytes already received are taken, so the caller's delay decides how much of the
            // reply is seen.
            if (pRespuesta != null)
            {
                for (int i = 0; i < pRespuesta.Length; i++)
                {
                    pRespuesta[i] = (byte)s_Puerto.ReadByte();
                    if ((DateTime.Now - now).TotalMilliseconds > TIMEOUT_RTU)
                        break;
                }
            }
            else
            {
                int tam = s_Puerto.BytesToRead;

                pRespuesta = new byte[tam];
                for (int i = 0; i < tam; i++)
                {
                    pRespuesta[i] = (byte)s_Puerto.ReadByte();
                    if ((DateTime.Now - now).TotalMilliseconds > TIMEOUT_RTU)
                        break;
                }
            }
        }

        private void ObtenerRespuestaTCP(NetworkStream pns_Datos, ref byte[] pRespuesta)
        {
            if (!EstaConectado() || pns_Datos == null)    //si el puerto no esta abierto
                return;

            try
            {
                DateTime now = DateTime.Now;
                List<byte> respuesta = new List<byte>();

                // DataAvailable turns false as soon as the socket buffer is empty. Only bytes that
                // arrived before this call are read, which is why pRetraso matters in TCP mode. If
                // nothing arrived the result is an empty array, and an exception leaves pRespuesta
                // unchanged.
                while (pns_Datos.DataAvailable)
                {
                    respuesta.Add((byte)pns_Datos.ReadByte());
                    if ((DateTime.Now - now).TotalMilliseconds > TIMEOUT_TCP)
                        break;
                }

                pRespuesta = new byte[respuesta.Count];

                for (int c = 0; c < respuesta.Count; c++)
                    pRespuesta[c] = respuesta[c];
            }
            catch (Exception) { }
        }

        public void TCPIPCerrar()
        {
            try
            {
                if (ns_Datos != null)
                {
                    ns_Datos.Close();
                    ns_Datos.Dispose();
                    ns_Datos = null;
                }

                if (tc_PuertoTCP != null)
                {
                    tc_PuertoTCP.Close();
                    tc_PuertoTCP.Dispose();
                    tc_PuertoTCP = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(VAR_MODULO + "  ******  Error al desconectar: " + ex.Message);
            }
        }

        /// <summary>
        /// Permite la transmisión TCP
        /// </summary>
        /// <param name="Mensaje">Vector con la petición</param>
        /// <param name="Respuesta">Vector con la respuesta</param>
        /// <returns>Estado de la transmisión</returns>
        public int TransmitirTCP(byte[] pMensaje, ref byte[] pRespuesta, int pRetraso = 0)
        {
            if (MODO_PROTOCOLO != Modbus.MODO_PROTOCOLO_TCP)
                return Modbus.RES_PUERTO_NO_ABRE;

            int iRetorno = Modbus.RES_ERROR;

            if (tc_PuertoTCP == null || ! tc_PuertoTCP.Connected )    //si el puerto no esta abierto
                return Modbus.RES_PUERTO_NO_ABRE;

            try
            {
                
                // The limit is 50 s plus the whole seconds of pRetraso, so 2500 ms gives 52 s.
                // Cancellation during the write surfaces as OperationCanceledException, caught
                // below as RES_ERROR.
                using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(50 + (int)(pRetraso / 1000))))
                {
                    
                    // The caller supplies an RTU frame with its two CRC slots. ComandoTCP replaces
                    // the local reference with the framed copy and drops the CRC, leaving the
                    // caller's array untouched.
                    ComandoTCP(ref pMensaje);
                    ns_Datos.WriteAsync(pMensaje, 0, pMensaje.Length).Wait(cts.Token);

                    if (cts.Token.IsCancellationRequested)
                    {
                        throw new TimeoutException(VAR_MODULO + ":  ******  Tiempo de espera alcanzado en la transmisión TCP  ******");
                    }

                    if (pRetraso > 0)
                    {
                        System.Threading.Thread.Sleep(pRetraso);
                    }

                    ObtenerRespuestaTCP(ns_Datos, ref pRespuesta);

                    // Strips the 6-byte header, leaving unit id and PDU with no CRC, so
                    // RespuestaVerificar must not be used here. Reading 2 registers returns 13
                    // bytes and keeps 7. A reply under 6 bytes throws and yields RES_ERROR.
                    byte[] transmitirtcp = new byte[pRespuesta.Length - 6];

                    for (int i = 0; i < transmitirtcp.Length; i++)
                    {
                        transmitirtcp[i] = pRespuesta[i + 6];
                    }

                    pRespuesta = transmitirtcp;

                    iRetorno = Modbus.RES_OK;
                }
            }
            catch (IOException) { iRetorno = Modbus.RES_ERROR; }
            catch (TimeoutException) { iRetorno = Modbus.RES_ERROR; }
            catch (Exception) { iRetorno = Modbus.RES_ERROR; }

            return (iRetorno);
        }

        /// <summary>
        /// Permite la transmisión RTU
        /// </summary>
        /// <param name="Mensaje">Vector con la petición</param>
        /// <param name="Respuesta">Vector con la respuesta</param>
        /// <returns>Estado de la transmisión</returns>
        public int TransmitirRTU(byte[] pMensaje, ref byte[] pRespuesta, int pRetraso = 0)
        {
            int iRetorno = -1;

            try
            {
                if (s_Puerto == null)
                    return (Modbus.RES_PUERTO_NO_ABRE);

                if (s_Puerto != null && !s_Puerto.IsOpen)    //si el puerto no esta abierto
                    return (Modbus.RES_PUERTO_NO_ABRE);

                // Clearing first keeps leftover bytes from an earlier exchange from being read as
                // this reply.
                s_Puerto.DiscardInBuffer();
                s_Puerto.DiscardOutBuffer();

                s_Puerto.Write(pMensaje, 0, pMensaje.Length);

                if (pRetraso > 0)
                {
                    System.Threading.Thread.Sleep(pRetraso);
                }

                //Leer respuesta
                ObtenerRespuestaRTU(ref pRespuesta);

                if (RespuestaVerificar(pRespuesta))
                {
                    iRetorno = Modbus.RES_OK;
                }
                else { iRetorno = Modbus.RES_CRC_ERROR; }
            }
            catch (TimeoutException ex) //Capturar la excepción y almacenarla en el string ex que la identifica
            {
                iRetorno = Modbus.RES_ERROR;
                MSG_ERROR_TIMEOUT = ex.ToString();
                // Returns 0, the value of RES_ERROR. The exception text is kept in
                // MSG_ERROR_TIMEOUT, and the finally block still clears the buffers.
                return (0);
            }
            catch (Exception) { iRetorno = Modbus.RES_ERROR; }
            finally
            {
                //Limpiar buffers
                if (s_Puerto != null && s_Puerto.IsOpen)
                {
                    s_Puerto.DiscardInBuffer();
                    s_Puerto.DiscardOutBuffer();
                }
            }

            return (iRetorno);
        }

        /// <summary>
        /// Metodo de transmisión basado en el protocolo seleccionado RTU o TCP
        /// </summary>
        /// <param name="Mensaje"> Mensaje a enviar</param>
        /// <param name="Respuesta"> Mensaje de respuesta</param>
        /// <returns>Estado del procedimiento</returns>
        public int Transmitir(byte[] pMensaje, ref byte[] pRespuesta, int pRetraso = 0)
        {
            // A MODO_PROTOCOLO that is neither RTU nor TCP returns RES_ERROR.
            int iRetorno = Modbus.RES_ERROR;

            try
            {
                if (MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_RTU)
                {
                    iRetorno = TransmitirRTU(pMensaje, ref pRespuesta, pRetraso);
                }

                if (MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_TCP)
                {
                    iRetorno = TransmitirTCP(pMensaje, ref pRespuesta, pRetraso);
                }
            }
            catch (Exception) { }

            return (iRetorno);
        }

        /// <summary>
        /// Función de transmisión ASCII
        /// </summary>
        /// <param name="Mensaje">Mensaje ASCII a enviar</param>
        /// <param name="Respuesta">MEnsaje ASCII Respuesta</param>
        /// <returns>Estado de la transmisión</returns>
        public int TransmitirASCII(String pMensaje, ref byte[] pRespuesta, int pRetraso = 0)
        {
            // WriteLine appends SerialPort.NewLine. The reply is still checked with the Modbus
            // CRC, so it only passes if the device ends its answer with one. In TCP mode the
            // serial port is never open, so this returns RES_PUERTO_NO_ABRE.
            int iRetorno;

            //Verificar que el puerto este abierto
            if (!s_Puerto.IsOpen)
            {
                iRetorno = Modbus.RES_PUERTO_NO_ABRE;
                return (iRetorno);
            }

            try
            {
                s_Puerto.DiscardInBuffer();
                s_Puerto.DiscardOutBuffer();

                s_Puerto.WriteLine(pMensaje);

                if (pRetraso > 0)
                {
                    System.Threading.Thread.Sleep(pRetraso);
                }

                //Leer respuesta
                ObtenerRespuestaRTU(ref pRespuesta);

                if (RespuestaVerificar(pRespuesta))
                {
                    iRetorno = Modbus.RES_OK;
                }
                else { iRetorno = Modbus.RES_CRC_ERROR; }
            }
            catch (Exception) { iRetorno = Modbus.RES_ERROR_LECTURA; }

            return (iRetorno);
        }

        /// <summary>
        /// Permite crear un comando de lectura
        /// </summary>
        /// <param name="pIdentidad">Id del cliente</param>
        /// <param name="pDireccion"> Dirección destino en el cliente</param>
        /// <param name="pCantReg"> Cantidad de registros a leer</param>
        /// <param name="pMensaje">Cadena resultado para enviar</param>
        /// <param name="pTipoComando">Tipo de comando, por defecto es MB_COMANDO_LECTURA_0x03 - 03</param>
        public void ComandoLectura(int pIdentidad, int pDireccion, int pCantReg, ref byte[] pMensaje, int pTipoComando = 0x03)
        {
            try
            {
                byte[] CRC = new byte[2];
                // On little-endian hosts index [1] is the high byte, so the address goes out
                // big-endian and only its low 16 bits are sent. The same applies to the count.
                byte[] vaddr = BitConverter.GetBytes(pDireccion);
                byte[] vcantReg = BitConverter.GetBytes(pCantReg);

                // pMensaje must be preallocated with 8 bytes, 6 plus CRC. A longer buffer leaves
                // zero bytes that the CRC covers. Any exception leaves a partly built frame with
                // no error signal.
                pMensaje[0] = (byte)pIdentidad; //Id cliente
                pMensaje[1] = (byte)pTipoComando; //Tipo de Comando de lectura
                pMensaje[2] = vaddr[1]; //High dirección inicial
                pMensaje[3] = vaddr[0]; //Low dirección inicial
                pMensaje[4] = vcantReg[1]; //Cantidad de registros High
                pMensaje[5] = vcantReg[0]; //Cantidad de registros Low

                ObtenerCRC(pMensaje, ref CRC);
                pMensaje[pMensaje.Length - 2] = CRC[0];
                pMensaje[pMensaje.Length - 1] = CRC[1];
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Permite crear comandos de escritura múltiples
        /// </summary>
        /// <param name="pIdentidad">ID del cliente</param>
        /// <param name="pDireccion"> Dirección inicial</param>
        /// <param name="pCantReg"> Cantidad de registros a escribir </param>
        /// <param name="pDatos">Datos a enviar</param>
        /// <param name="pMensaje">Cadena resultado para enviar</param>
        /// <param name="pTipoComando">Tipo de comando, por defecto es MB_COMANDO_ESCRITURA_0x10 - 16</param>
        /// <remarks>
        /// Tipos de comado:
        /// MB_COMANDO_ESCRITURA_0x05 - 05, MB_COMANDO_ESCRITURA_0x06 - 06 y MB_COMANDO_ESCRITURA_0x10 - 16
        /// </remarks>
        public void ComandoEscritura(int pIdentidad, int pDireccion, int pCantReg, byte[] pDatos, ref byte[] pMensaje, int pTipoComando = 0x10)
        {
            try
            {
                byte[] CRC = new byte[2];
                byte[] vaddr = BitConverter.GetBytes(pDireccion);
                byte[] vcantReg = BitConverter.GetBytes(pCantReg);

                //Comando 0x06
                if (pTipoComando == Modbus.MB_COMANDO_ESCRITURA_0x06)
                {
                    // Functions 0x05 and 0x06 send a single 2-byte value taken from the first two
                    // bytes of pDatos. pCantReg is ignored, and pDatos shorter than 2 throws and
                    // is swallowed.
                    pMensaje = new byte[8];

                    pMensaje[0] = (byte)pIdentidad; //Id cliente
                    pMensaje[1] = (byte)pTipoComando; //Tipo de Comando de lectura
                    pMensaje[2] = vaddr[1]; //High dirección inicial
                    pMensaje[3] = vaddr[0]; //Low dirección inicial
                    for (int i = 0; i < 2; i++) //Datos a escribir, solo soporta 2 bytes
                        pMensaje[4 + i] = pDatos[i];
                }
                //Comando 0x10
                if (pTipoComando == Modbus.MB_COMANDO_ESCRITURA_0x10)
                {
                    // The frame is 7 header bytes, the data and 2 CRC bytes. For example, 2
                    // registers with 4 data bytes gives 13 bytes. The byte count comes from
                    // pCantReg, so it must equal pDatos.Length.
                    pMensaje = new byte[(9 + pDatos.Length)];

                    pMensaje[0] = (byte)pIdentidad; //Id cliente
                    pMensaje[1] = (byte)pTipoComando; //Tipo de Comando de lectura
                    pMensaje[2] = vaddr[1]; //High dirección inicial
                    pMensaje[3] = vaddr[0]; //Low dirección inicial
                    pMensaje[4] = vcantReg[1]; //Cantidad de registros High
                    pMensaje[5] = vcantReg[0]; //Cantidad de registros Low
                    pMensaje[6] = (byte)(pCantReg * 2); //Cantidad de datos a escribir

                    for (int i = 0; i < pDatos.Length; i++) //Datos a escribir
                        pMensaje[7 + i] = pDatos[i];
                }
                //Comando 0x05
                if (pTipoComando == Modbus.MB_COMANDO_ESCRITURA_0x05)
                {
                    pMensaje = new byte[8];

                    pMensaje[0] = (byte)pIdentidad; //Id cliente
                    pMensaje[1] = (byte)pTipoComando; //Tipo de Comando de lectura
                    pMensaje[2] = vaddr[1]; //High dirección inicial
                    pMensaje[3] = vaddr[0]; //Low dirección inicial
                    for (int i = 0; i < 2; i++) //Datos a escribir, solo soporta 2 bytes
                        pMensaje[4 + i] = pDatos[i];
                }

                // Any other function code leaves the caller's buffer in place, and it still gets a
                // CRC written over its last two bytes.
                if (pMensaje != null)
                {
                    ObtenerCRC(pMensaje, ref CRC);
                    pMensaje[pMensaje.Length - 2] = CRC[0];
                    pMensaje[pMensaje.Length - 1] = CRC[1];
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Comando de escritura para actualización de la fecha y la hora
        /// </summary>
        /// <param name="pIdentidad">ID del cliente</param>
        /// <param name="pAño">Último año</param>
        /// <param name="pMes">Último mes</param>
        /// <param name="pDia">Último dia</param>
        /// <param name="pHor">Última hora</param>
        /// <param name="pMin">Último minuto</param>
        /// <param name="pSeg">Último segundo</param>
        /// <param name="pMensaje">Cadena resultado para enviar</param>
        public void Comando0x0E(int pIdentidad, int pAño, int pMes, int pDia, int pHor, int pMin, int pSeg, ref byte[] pMensaje)
        {
            try
            {
                byte[] CRC = new byte[2];

                // pMensaje must hold 14 bytes: 12 data bytes plus CRC.
                pMensaje[0] = (byte)pIdentidad; //Id cliente
                pMensaje[1] = (byte)Modbus.MB_COMANDO_0x0E; //Tipo de Comando de excritura
                pMensaje[2] = (byte)0xA3; //Parameter Number
                pMensaje[3] = (byte)0x0; //Parameter Number	
                // Only the last two digits of the year are sent.
                pMensaje[4] = (byte)(pAño % 100); //Last years
                pMensaje[5] = (byte)pMes; //Last Month
                pMensaje[6] = (byte)pDia; //Last Day	
                pMensaje[7] = (byte)pHor; //Last hours
                pMensaje[8] = (byte)pMin; //Last Minutes
                pMensaje[9] = (byte)pSeg; //Last Second
                // Two-digit years are read as 2000 + year, and Sunday is 0 as in DayOfWeek. An
                // invalid date throws before the CRC is written, and the partly built frame is
                // returned silently.
                pMensaje[10] = (byte)new DateTime(pAño < 100 ? 2000 + pAño : pAño, pMes, pDia).DayOfWeek; //Last Day week
                pMensaje[11] = (byte)0x0; //params value

                ObtenerCRC(pMensaje, ref CRC);
                pMensaje[pMensaje.Length - 2] = CRC[0];
                pMensaje[pMensaje.Length - 1] = CRC[1];
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Comando de escritura para actualización de la fecha y la hora
        /// </summary>
        /// <param name="pIdentidad">Id del cliente</param>
        /// <param name="pFechaHora">Fecha a escribr</param>
        /// <param name="pMensaje">Cadena resultado para enviar</param>
        public void Comando0x0E(int pIdentidad, DateTime pFechaHora, ref byte[] pMensaje)
        {
            Comando0x0E(pIdentidad, pFechaHora.Year, pFechaHora.Month, pFechaHora.Day,
                pFechaHora.Hour, pFechaHora.Minute, pFechaHora.Second, ref pMensaje);
        }


        /// <summary>
        /// Permite la construcción de un commando TCP
        /// </summary>
        /// <param name="Mensaje">Mensaje RTU que se encapsula</param>
        public void ComandoTCP(ref byte[] pMensaje)
        {
            if (pMensaje == null || pMensaje.Length == 0)
                return;

            try
            {
                byte[] NumOper = BitConverter.GetBytes(1);
                // The length field counts unit id plus PDU, which is the RTU frame minus its CRC.
                // An 8-byte read frame gives 6, and the result is 12 bytes.
                byte[] Length = BitConverter.GetBytes(pMensaje.Length - 2);
                byte[] Protocolo = BitConverter.GetBytes(0);
                byte[] mensaje = new byte[6 + pMensaje.Length - 2];

                // The transaction id is always 1 and the protocol id always 0. Fields are written
                // high byte first on little-endian hosts.
                mensaje[0] = NumOper[1];
                mensaje[1] = NumOper[0];

                mensaje[2] = Protocolo[1];
                mensaje[3] = Protocolo[0];

                mensaje[4] = Length[1];
                mensaje[5] = Length[0];

                for (int i = 0; i < pMensaje.Length - 2; i++)
                    mensaje[6 + i] = pMensaje[i];
                pMensaje = mensaje;
            }
            catch (Exception) { }
        }
    }
}
