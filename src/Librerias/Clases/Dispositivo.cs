/*
 * Connects to a Modbus device over a serial port or TCP and wraps read, write, date-time and
 * raw-frame requests on it. Connection methods open the SerialPort or TcpClient and then create a
 * new Modbus object bound to it; every later call goes through that modbus field and checks its
 * MODO_PROTOCOLO to know which transport is active. Each request builds a frame with Modbus, sets
 * PROC_ESTADO while the transfer runs, and resets it to PROC_NULO afterwards. Failures return 0,
 * false, null or Modbus.RES_ERROR with the text stored in MSG_ERROR, and any timeout message from
 * Modbus is copied to MSG_ERROR_TIMEOUT.
 */
using System;
using System.IO.Ports;
using System.Net.Sockets;

namespace Librerias.Clases
{
    public class Dispositivo
    {
        /// <summary>
        /// Created by Iniciar; the TCP constructor does not call Iniciar, so on that path it stays
        /// null until something else assigns it.
        /// </summary>
        private SerialPort SerialPuerto;
        private TcpClient TcpCliente;
        /// <summary>
        /// Index in this array is the same code that ConfigModo and ObtenerModo take: 0 is N-8-1, 1
        /// E-8-1, 2 O-8-1, 3 N-8-2.
        /// </summary>
        public static string[] VAR_MODO = { "N-8-1", "E-8-1", "O-8-1", "N-8-2" };
        public string[] VAR_PUERTOS_COM;
        /// <summary>
        /// BAUDIOS stores an index into this array, not a rate; for example 9600 is kept as 3.
        /// </summary>
        public int[] VAR_BAUDIOS = { 1200, 2400, 4800, 9600, 19200 };

        //  N8 1, E8 1, O8 1, N8 2
        //  [8] db, [0]N-E-O, [1]1-2

        public int BITS;
        /// <summary>
        /// 0 none, 1 even, 2 odd, as mapped to Parity in Conectar.
        /// </summary>
        public int PARIDAD;
        /// <summary>
        /// Turned into a StopBits value by parsing its text, so 1 gives StopBits.One and 2 gives
        /// StopBits.Two.
        /// </summary>
        public int STOP;

        /// <summary>
        /// Slave address put into every command; in ConexionEstado the value 0 accepts whatever
        /// identity the device reports.
        /// </summary>
        private int IDENTIDAD;
        /// <summary>
        /// Index into VAR_BAUDIOS, compared against the baud value read back in ConexionEstado.
        /// </summary>
        private int BAUDIOS;
        /// <summary>
        /// Mode code as passed to ConfigModo, also compared against the device in ConexionEstado.
        /// </summary>
        private int MODO;
        private string PUERTO;

        public Modbus modbus;
        /// <summary>
        /// Three pairs of register address and byte offset, in the order identity, baud index,
        /// mode, read by ConexionEstado; a -1 register for baud or mode skips that check.
        /// </summary>
        public int[] PARAM_CONEXION = new int[6];

        /// <summary>
        /// Byte offsets for the pBitAB argument of ConexionId: 0 picks the first data byte of a
        /// register, 1 the second.
        /// </summary>
        public static int BIT_ALTO = 0;
        public static int BIT_BAJO = 1;

        private string DIRECCION_TCPIP = "";
        private int PUERTO_TCPIP = -1;

        /// <summary>
        /// Holds PROC_LECTURA, PROC_ESCRIBIR or PROC_TRANSMITIR only while a transfer runs; while
        /// it is not PROC_NULO, ConexionEstado and ConexionId return true without touching the
        /// line.
        /// </summary>
        public int PROC_ESTADO = PROC_NULO;
        public int TIEMPO_CONEXION = 500;  // en ms
        public int TIEMPO_DATOS = 500;     // en ms

        /// <summary>
        /// Copied into SerialPort.ReadTimeout and WriteTimeout only when a serial Conectar runs, so
        /// a change takes effect on the next connection.
        /// </summary>
        public int TIMEOUT_LECTURA = 5000;
        public int TIMEOUT_ESCRITURA = 5000;

        public string VAR_MODULO = "LIB MODBUS DISP";
        public string MSG_ERROR = "";
        public string MSG_ERROR_TIMEOUT = "";
        /// <summary>
        /// Static fields are set before any instance exists, so PROC_ESTADO's initializer above
        /// already sees -1.
        /// </summary>
        public static int PROC_NULO = -1;
        public static int PROC_ESCRIBIR = 1;
        public static int PROC_LECTURA = 2;
        public static int PROC_TRANSMITIR = 3;


        #region INIT

        /// <summary>
        /// Builds a serial device that is not yet open; the port is opened later by Conectar.
        /// </summary>
        public Dispositivo() { Iniciar(); }
        public Dispositivo(int pIdentidad)
        {
            Iniciar();
            IDENTIDAD = pIdentidad;
        }

        /// <summary>
        /// Opens the serial port at once; a failure is only reported through MSG_ERROR, the
        /// constructor itself does not throw.
        /// </summary>
        public Dispositivo(string pPuerto, int pBaudios, int pModo)
        {
            Iniciar();
            Conectar(pPuerto, pBaudios, pModo);
        }

        /// <summary>
        /// A port of -1 means Modbus.TCP_PUERTO is used; the connect error text goes to MSG_ERROR
        /// instead of being thrown.
        /// </summary>
        public Dispositivo(string pDireccionTCPIP, int pPuertoTCPIP = -1)
        {
            try
            {
                this.DIRECCION_TCPIP = pDireccionTCPIP;
                this.PUERTO_TCPIP = pPuertoTCPIP;

                this.TcpCliente = new System.Net.Sockets.TcpClient(DIRECCION_TCPIP, pPuertoTCPIP == -1 ? Modbus.TCP_PUERTO : pPuertoTCPIP);
                this.modbus = new Modbus(TcpCliente);
            }
            catch(Exception e)
            {
                MSG_ERROR = e.ToString();
            }
        }


        public void Iniciar()
        {
            // The Modbus object must be bound to this SerialPort, so both are replaced together.
            SerialPuerto = new SerialPort();
            modbus = new Modbus(SerialPuerto);
        }

        public void SetIdentidad(int pIdentidad)
        {
            IDENTIDAD = pIdentidad;
        }

        public int GetIdentidad()
        {
            return IDENTIDAD;
        }

        /// <summary>
        /// Decides by the protocol of the current modbus object; any exception, such as a null
        /// modbus, gives false.
        /// </summary>
        public bool EstaConectado()
        {
            bool conectado = false;

            try
            {
                if (modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_RTU) conectado = SerialPuerto != null ? SerialPuerto.IsOpen : false;

                if (modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_TCP) conectado = TcpCliente != null ? TcpCliente.Connected : false;
            }
            catch (Exception) { }

            return conectado;
        }

        #endregion


        #region CONFIG_COMUNICACION

        /// <summary>
        /// Reconnects with the settings stored by the last Conectar or ConectarTCP; for serial,
        /// VAR_BAUDIOS[BAUDIOS] turns the stored index back into a rate, e.g. 3 gives 9600.
        /// </summary>
        public int Conectar()
        {
            MSG_ERROR = "";
            int ret_val = 0;
            try
            {

                if (modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_RTU)
                {
                    ret_val = Conectar(PUERTO, VAR_BAUDIOS[BAUDIOS], MODO);
                }

                if (modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_TCP)
                {
                    ret_val = ConectarTCP(DIRECCION_TCPIP, PUERTO_TCPIP);
                }

                return ret_val;
            }
            catch (Exception) { }

            return ret_val;
        }

        /// <summary>
        /// Closes any previous client before opening a new one and rebinds modbus to it; returns 1
        /// on success and 0 with MSG_ERROR set on failure.
        /// </summary>
        public int ConectarTCP(string pDireccionTCPIP, int pPuertoTCPIP = -1)
        {
            try
            {
                this.DIRECCION_TCPIP = pDireccionTCPIP;
                this.PUERTO_TCPIP = pPuertoTCPIP;

                this.TcpCliente?.Close();
                this.TcpCliente = new System.Net.Sockets.TcpClient(DIRECCION_TCPIP, pPuertoTCPIP == -1 ? Modbus.TCP_PUERTO : pPuertoTCPIP);
                this.modbus = new Modbus(TcpCliente);

                return 1;
            }
            catch (Exception e)
            {
                MSG_ERROR = e.ToString();
                return 0;
            }
        }

        /// <summary>
        /// Returns 1 when the port opens and 0 with the exception text in MSG_ERROR otherwise.
        /// </summary>
        public int Conectar(string pPuerto, int pBaudios, int pModo = -1)
        {

            try
            {
                MSG_ERROR = "";

                // Keeps the last matching index; a rate not in VAR_BAUDIOS leaves index 0, so for
                // 38400 the port opens at 38400 but BAUDIOS records 1200 for later reconnects and
                // checks.
                int index = 0;
                for (int i = 0; i < VAR_BAUDIOS.Length; i++)
                {
                    if (Convert.ToInt32(VAR_BAUDIOS[i]) == pBaudios) index = i;
                }

                BAUDIOS = index;
                PUERTO = pPuerto;
                MODO = pModo;

                // Must run before the port settings below, since it fills BITS, PARIDAD and STOP
                // from the mode code.
                ConfigModo(pModo);

                // SerialPort refuses a new PortName while it is open, so the port is closed first.
                SerialPuerto.Close();
                SerialPuerto.PortName = pPuerto;
                SerialPuerto.BaudRate = pBaudios;
                SerialPuerto.Parity = PARIDAD == 1 ? Parity.Even : PARIDAD == 2 ? Parity.Odd : Parity.None;   // PARIDAD: 0 N, 1 E, 2 O
                SerialPuerto.DataBits = BITS;
                // Enum.Parse accepts the numeric text, turning STOP 1 or 2 into the StopBits
                // member with that value.
                SerialPuerto.StopBits = (StopBits)Enum.Parse(typeof(StopBits), STOP.ToString());
                SerialPuerto.ReadTimeout = TIMEOUT_LECTURA;
                SerialPuerto.WriteTimeout = TIMEOUT_ESCRITURA;
                SerialPuerto.Open();
                // The Modbus object is rebuilt after Open so it works on the freshly configured
                // port.
                modbus = new Modbus(SerialPuerto);

                return 1;
            }
            catch (TimeoutException t)
            {
                MSG_ERROR = t.ToString();
                return 0;
            }
            catch (Exception e)
            {
                MSG_ERROR = e.ToString();
                return 0;
            }
        }

        /// <summary>
        /// Same steps as the overload above, but also hands the exception text back through pError.
        /// </summary>
        public int Conectar(string pPuerto, int pBaudios, int pModo, ref string pError)
        {

            try
            {
                MSG_ERROR = "";

                int index = 0;
                for (int i = 0; i < VAR_BAUDIOS.Length; i++)
                {
                    if (Convert.ToInt32(VAR_BAUDIOS[i]) == pBaudios) index = i;
                }

                BAUDIOS = index;
                PUERTO = pPuerto;
                MODO = pModo;

                ConfigModo(pModo);

                SerialPuerto.Close();
                SerialPuerto.PortName = pPuerto;
                SerialPuerto.BaudRate = pBaudios;
                SerialPuerto.Parity = PARIDAD == 1 ? Parity.Even : PARIDAD == 2 ? Parity.Odd : Parity.None;   // PARIDAD: 0 N, 1 E, 2 O
                SerialPuerto.DataBits = BITS;
                SerialPuerto.StopBits = (StopBits)Enum.Parse(typeof(StopBits), STOP.ToString());
                SerialPuerto.ReadTimeout = TIMEOUT_LECTURA;
                SerialPuerto.WriteTimeout = TIMEOUT_ESCRITURA;
                SerialPuerto.Open();
                modbus = new Modbus(SerialPuerto);

                return 1;
            }
            catch (TimeoutException t)
            {
                MSG_ERROR = t.ToString();
                pError = t.ToString();
                return 0;
            }
            catch (Exception e)
            {
                MSG_ERROR = e.ToString();
                pError = e.ToString();
                return 0;
            }
        }

        /// <summary>
        /// Sets the slave address first so it is in place for the commands sent after connecting.
        /// </summary>
        public int Conectar(string pPuerto, int pBaudios, int pModo, int pIdentidad)
        {
            IDENTIDAD = pIdentidad;
            return Conectar(pPuerto, pBaudios, pModo);
        }

        /// <summary>
        /// Serial mode drops pending bytes before closing; TCP mode closes and releases the client
        /// and then lets Modbus close its own side; errors are only written to the console.
        /// </summary>
        public void Desconectar()
        {
            try
            {
                if (modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_RTU)
                {
                    SerialPuerto.DiscardInBuffer();
                    SerialPuerto.DiscardOutBuffer();
                    SerialPuerto.Close();
                }

                if (modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_TCP)
                {
                    if (TcpCliente != null)
                    {
                        TcpCliente.Close();
                        TcpCliente.Dispose();
                        TcpCliente = null;
                    }

                    if (modbus != null)
                    {
                        modbus.TCPIPCerrar();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(this.VAR_MODULO + "  ******  Error al desconectar: " + e.Message);
            }
        }

        /// <summary>
        /// Mode -1 gives the same settings as 0; any other value outside -1 to 3 leaves BITS,
        /// PARIDAD and STOP unchanged.
        /// </summary>
        public void ConfigModo(int pModo)
        {
            switch (pModo)
            {
                case 0: BITS = 8; PARIDAD = 0; STOP = 1; break;                // N8 1
                case 1: BITS = 8; PARIDAD = 1; STOP = 1; break;                // E8 1
                case 2: BITS = 8; PARIDAD = 2; STOP = 1; break;                // O8 1
                case 3: BITS = 8; PARIDAD = 0; STOP = 2; break;                // N8 2
                case -1: BITS = 8; PARIDAD = 0; STOP = 1; break;               // N8 1
            }
        }

        /// <summary>
        /// Returns bits, parity and stop in that order; an unknown code gives all three as -1.
        /// </summary>
        public static int[] ObtenerModo(int pModo)
        {
            try
            {
                int[] modo = new int[3] { -1, -1, -1 };
                switch (pModo)
                {
                    case -1: modo[0] = 8; modo[1] = 0; modo[2] = 1; break;
                    case 0: modo[0] = 8; modo[1] = 0; modo[2] = 1; break;
                    case 1: modo[0] = 8; modo[1] = 1; modo[2] = 1; break;
                    case 2: modo[0] = 8; modo[1] = 2; modo[2] = 1; break;
                    case 3: modo[0] = 8; modo[1] = 0; modo[2] = 2; break;
                }

                return modo;
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Inverse of the other overload; N-8-1 comes back as 0, never -1, and any combination not
        /// listed gives -1.
        /// </summary>
        public static int ObtenerModo(int pBits, int pParidad, int pStop)
        {
            if (pBits == 8 && pParidad == 0 && pStop == 1) return 0;   // N8 1
            if (pBits == 8 && pParidad == 1 && pStop == 1) return 1;   // E8 1
            if (pBits == 8 && pParidad == 2 && pStop == 1) return 2;   // O8 1
            if (pBits == 8 && pParidad == 0 && pStop == 2) return 3;   // N8 2
            else return -1;
        }
        #endregion
        

        #region FUNCIONES MODBUS
        /// <summary>
        /// Reads identity, baud index and mode from the registers in PARAM_CONEXION and returns
        /// true only if each enabled value matches this object's settings; it tries Conectar first
        /// if not connected.
        /// </summary>
        public bool ConexionEstado(int pTiempoRetraso = 0)
        {
            try
            {
                if (PROC_ESTADO != PROC_NULO) return true;

                if (!EstaConectado()) Conectar();

                int cantReg = -1;
                byte[] bytesRecibidos = null;

                int[] valores = new int[3];

                // With both baud and mode registers set to -1, two registers are read from the
                // identity register and the three values are taken from that single reply; data
                // starts at reply byte 3, after address, function and byte count.
                if (PARAM_CONEXION[2] == -1 && PARAM_CONEXION[4] == -1)
                {
                    cantReg = 2;
                    bytesRecibidos = new byte[Modbus.CantReg(cantReg)];
                    Lectura(PARAM_CONEXION[0], cantReg, ref bytesRecibidos, pTiempoRetraso);

                    // For PARAM_CONEXION {100, 1, -1, -1, -1, -1}: two registers are read at 100,
                    // valores[0] is reply byte 4, and the baud and mode checks below are skipped
                    // because entries 3 and 5 are -1.
                    valores[0] = Convert.ToInt32(bytesRecibidos[3 + PARAM_CONEXION[1]]);
                    valores[1] = Convert.ToInt32(bytesRecibidos[3 + PARAM_CONEXION[3]]);
                    valores[2] = Convert.ToInt32(bytesRecibidos[3 + PARAM_CONEXION[5]]);
                }
                else
                {
                    cantReg = 1;
                    bytesRecibidos = new byte[Modbus.CantReg(cantReg)];

                    // One register is read per pair; an offset of -1 takes the whole 16-bit value
                    // from bytes 3 and 4 instead of a single byte.
                    for (int i = 0; i < PARAM_CONEXION.Length / 2; i++)
                    {
                        Lectura(PARAM_CONEXION[i * 2], cantReg, ref bytesRecibidos, pTiempoRetraso);
                        int index = PARAM_CONEXION[i * 2 + 1];
                        valores[i] = index == -1 ? Variables.getInt16(bytesRecibidos[3], bytesRecibidos[4]) : Convert.ToInt32(bytesRecibidos[3 + index]);
                    }
                }

                // IDENTIDAD 0 accepts any identity; valores[1] is compared with the baud index,
                // not the rate.
                if (valores[0] == IDENTIDAD || IDENTIDAD == 0)
                {
                    if (PARAM_CONEXION[3] == -1 || valores[1] == BAUDIOS)
                    {
                        if (PARAM_CONEXION[5] == -1 || valores[2] == MODO) return true;
                    }
                }
            }
            catch (Exception) { }

            return false;
        }

        /// <summary>
        /// Reads one register and takes one byte of it; returns false when either argument is -1,
        /// since then nothing is read and the value stays -1.
        /// </summary>
        public bool ConexionId(int pRegId, int pBitAB)
        {
            try
            {
                if (PROC_ESTADO != PROC_NULO) return true;

                if (!EstaConectado()) Conectar();

                int cantReg = -1;
                byte[] bytesRecibidos = null;

                int[] valores = new int[1] { -1 };

                cantReg = 1;
                bytesRecibidos = new byte[Modbus.CantReg(cantReg)];

                if (pRegId != -1 && pBitAB != -1)
                {
                    if (Lectura(pRegId, cantReg, ref bytesRecibidos, 0) != Modbus.RES_OK) return false;
                    valores[0] = Convert.ToInt32(bytesRecibidos[3 + pBitAB]);
                }

                // A byte from the reply is 0 to 255, so any successful read ends here with true.
                if(valores[0] != -1) return true;
            }
            catch (Exception) { }

            return false;
        }


        /************ LECTURA INPUT REGISTER ************
         * Lectura de los Input Registers. Es uno de los comandos de lectura.
         *      pDireccion: 3X Register
         *      pCantReg: número de registros
         *      pRespuesta: mensaje de respuesta por parte del dispositivo (contestación de la petición)
         */
        public int Lectura(int pDireccion, int pCantReg, ref byte[] pRespuesta, int pRetraso = 0)
        {
            try
            {
                // Read request frame: address, function, start (2), count (2) and CRC (2) make 8
                // bytes.
                byte[] pComando = new byte[8];
                modbus.ComandoLectura(IDENTIDAD, pDireccion, pCantReg, ref pComando, Modbus.MB_COMANDO_LECTURA_0x03);
                PROC_ESTADO = PROC_LECTURA;
                int retVal = modbus.Transmitir(pComando, ref pRespuesta, pRetraso);
                // Reached only when Transmitir returns normally; the result code is passed through
                // to the caller unchanged.
                PROC_ESTADO = PROC_NULO;

                return retVal;
            }
            catch(Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                // Copied only when not empty, so MSG_ERROR_TIMEOUT keeps the last timeout text
                // even after later successful calls.
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return Modbus.RES_ERROR;
        }

        /// <summary>
        /// Like Lectura but with the function code chosen by the caller, and it nulls a reply that
        /// holds only zeros.
        /// </summary>
        public int LecturaFunc(int pDireccion, int pCantReg, ref byte[] pRespuesta, int pFuncion, int pRetraso = 0)
        {
            try
            {
                byte[] pComando = new byte[8];
                modbus.ComandoLectura(IDENTIDAD, pDireccion, pCantReg, ref pComando, pFuncion);
                PROC_ESTADO = PROC_LECTURA;
                int retVal = modbus.Transmitir(pComando, ref pRespuesta, pRetraso);
                PROC_ESTADO = PROC_NULO;

                int c = 0;
                // Counts zero bytes; if every byte is zero (or the array is empty) the reply is
                // replaced by null, so an untouched buffer reaches the caller as null.
                if(pRespuesta != null) foreach (byte x in pRespuesta) if(x == 0) c++;
                pRespuesta = (pRespuesta != null && c != pRespuesta.Length) ? pRespuesta : null;

                return retVal;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return Modbus.RES_ERROR;
        }

        /************ ESCRITURA ************ Holding Registers
         * Tipo de escritura más común. Se escribe N registros.
         *      pDireccion:  4X Register
         *      pCantReg: número de registros
         *      pDatos: valores a escribir
         *      pRespuesta: mensaje de respuesta por parte del dispositivo (contestación de la petición)
         */
        public int Escritura(int pDireccion, int pCantReg, byte[] pDatos, ref byte[] pRespuesta)
        {
            try
            {
                // Frame size for function 0x10 is 9 fixed bytes plus the data: for 2 registers
                // with 4 data bytes that is 13.
                byte[] pComando = new byte[9 + pDatos.Length];
                modbus.ComandoEscritura(IDENTIDAD, pDireccion, pCantReg, pDatos, ref pComando, Modbus.MB_COMANDO_ESCRITURA_0x10);
                PROC_ESTADO = PROC_ESCRIBIR;

                int retVal = modbus.Transmitir(pComando, ref pRespuesta, 0);
                PROC_ESTADO = PROC_NULO;

                return retVal;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return Modbus.RES_ERROR;
        }

        /// <summary>
        /// A call with only the first four arguments goes to the overload above, because C# prefers
        /// the candidate with no omitted optional parameters.
        /// </summary>
        public int Escritura(int pDireccion, int pCantReg, byte[] pDatos, ref byte[] pRespuesta, int pRetraso = 0, int pTipoComando = 16)
        {
            try
            {
                // Starts as null and is passed by ref, so the frame sent is whatever
                // ComandoEscritura leaves in it.
                byte[] pComando = null;
                modbus.ComandoEscritura(IDENTIDAD, pDireccion, pCantReg, pDatos, ref pComando, pTipoComando);
                PROC_ESTADO = PROC_ESCRIBIR;

                int retVal = modbus.Transmitir(pComando, ref pRespuesta, pRetraso);
                PROC_ESTADO = PROC_NULO;

                return retVal;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return Modbus.RES_ERROR;
        }

        /************ ESCRITURA ************ Holding Register
         * Segundo tipo de escritura. Se escribe 1 registro.
         *      pDireccion: 4X Register
         *      pCantReg: número de registros
         *      pDatos: valores a escribir
         *      pRespuesta: mensaje de respuesta por parte del dispositivo (contestación de la petición)
         *  ** Sólo importa el primer byte del vector datos
         */
        public int Escritura0x6(int pDireccion, int pCantReg, byte[] pDatos, ref byte[] pRespuesta, int pRetraso = 0)
        {
            try
            {
                // Single-register write frame: address, function, register (2), value (2) and CRC
                // (2) make 8 bytes.
                byte[] pComando = new byte[8];
                modbus.ComandoEscritura(IDENTIDAD, pDireccion, pCantReg, pDatos, ref pComando, Modbus.MB_COMANDO_ESCRITURA_0x06);
                PROC_ESTADO = PROC_ESCRIBIR;

                int retVal = modbus.Transmitir(pComando, ref pRespuesta, pRetraso);
                PROC_ESTADO = PROC_NULO;

                return retVal;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return Modbus.RES_ERROR;
        }

        public int EscribirFechaHora(int pAño, int pMes, int pDia, int pHor, int pMin, int pSeg, int pRetraso = 0)
        {
            try
            {
                // The date-time frame from Comando0x0E is written into this 14-byte buffer; the
                // reply goes into a one-byte buffer passed by ref.
                byte[] pComando = new byte[14];
                byte[] pRespuesta = new byte[1];
                modbus.Comando0x0E(IDENTIDAD, pAño, pMes, pDia, pHor, pMin, pSeg, ref pComando);
                PROC_ESTADO = PROC_ESCRIBIR;

                int retVal = modbus.Transmitir(pComando, ref pRespuesta, pRetraso);
                PROC_ESTADO = PROC_NULO;

                return retVal;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return Modbus.RES_ERROR;
        }

        public int EscribirFechaHora(DateTime pFechaHora, int pRetraso = 0)
        {
            try
            {
                byte[] pComando = new byte[14];
                byte[] pRespuesta = new byte[1];
                // The year is sent as two digits from the "yy" format, so 2024 goes out as 24.
                modbus.Comando0x0E(IDENTIDAD, Convert.ToInt32(pFechaHora.ToString("yy")), pFechaHora.Month, pFechaHora.Day,
                                            pFechaHora.Hour, pFechaHora.Minute, pFechaHora.Second, ref pComando);
                PROC_ESTADO = PROC_ESCRIBIR;

                int retVal = modbus.Transmitir(pComando, ref pRespuesta, pRetraso);
                PROC_ESTADO = PROC_NULO;

                return retVal;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return Modbus.RES_ERROR;
        }

        /// <summary>
        /// Writes the date and time as three holding registers with function 0x10; each of the six
        /// values takes one byte.
        /// </summary>
        public int EscribirFechaHora(int pDireccion, DateTime pFechaHora, int pRetraso = 0)
        {
            try
            {
                // 9 fixed bytes plus 6 data bytes for function 0x10 give the 15-byte frame.
                byte[] pComando = new byte[15];
                byte[] pRespuesta = new byte[1];
                byte[] pDatos = new byte[6];

                int pCantReg = 3;

                pDatos[0] = (byte)Convert.ToInt32(pFechaHora.ToString("yy"));
                pDatos[1] = (byte)pFechaHora.Month;
                pDatos[2] = (byte)pFechaHora.Day;
                pDatos[3] = (byte)pFechaHora.Hour;
                pDatos[4] = (byte)pFechaHora.Minute;
                pDatos[5] = (byte)pFechaHora.Second;

                modbus.ComandoEscritura(IDENTIDAD, pDireccion, pCantReg, pDatos, ref pComando, Modbus.MB_COMANDO_ESCRITURA_0x10);
                PROC_ESTADO = PROC_ESCRIBIR;

                int retVal = modbus.Transmitir(pComando, ref pRespuesta, pRetraso);
                PROC_ESTADO = PROC_NULO;

                return retVal;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return Modbus.RES_ERROR;
        }

        /// <summary>
        /// Sends a caller-built frame after appending a two-byte CRC; pDatos must not already
        /// include one.
        /// </summary>
        public int Transmitir(byte[] pDatos, ref byte[] pRespuesta, int pRetraso = 0)
        {
            try
            {
                byte[] crc = new byte[2];
                // Two extra bytes are left zero at the end; ObtenerCRC runs on this buffer before
                // the CRC is written into those last two positions.
                byte[] pMensaje = new byte[pDatos.Length + crc.Length];

                for (int i = 0; i < pDatos.Length; i++)
                {
                    pMensaje[i] = pDatos[i];
                }

                modbus.ObtenerCRC(pMensaje, ref crc);
                pMensaje[pMensaje.Length - 2] = crc[0];
                pMensaje[pMensaje.Length - 1] = crc[1];

                PROC_ESTADO = PROC_TRANSMITIR;
                int retVal = modbus.Transmitir(pMensaje, ref pRespuesta, pRetraso);
                PROC_ESTADO = PROC_NULO;

                return retVal;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return Modbus.RES_ERROR;
        }

        /// <summary>
        /// The string goes to Modbus as is; no CRC is added here.
        /// </summary>
        public int TransmitirASCII(string pDatos, ref byte[] pRespuesta, int pRetraso = 0)
        {
            try
            {
                PROC_ESTADO = PROC_TRANSMITIR;
                int retVal = modbus.TransmitirASCII(pDatos, ref pRespuesta, pRetraso);
                PROC_ESTADO = PROC_NULO;

                return retVal;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return Modbus.RES_ERROR;
        }

        /// <summary>
        /// With a single argument, the call resolves to the byte[] overload below instead of this
        /// one, because it has no omitted optional parameter.
        /// </summary>
        public bool Funcion(byte[] pMensaje, int pModulo = -1 /* si no se usa el tcp-ip */)
        {
            try
            {
                byte[] crc = new byte[2];
                byte[] mensaje = new byte[pMensaje.Length + 2];
                // A one-byte reply buffer passed by ref; only the result code is returned, not the
                // reply.
                byte[] respuesta = new byte[1];

                for (int i = 0; i < pMensaje.Length; i++)
                {
                    mensaje[i] = pMensaje[i];
                }

                modbus.ObtenerCRC(mensaje, ref crc);
                mensaje[mensaje.Length - 2] = crc[0];
                mensaje[mensaje.Length - 1] = crc[1];

                PROC_ESTADO = PROC_ESCRIBIR;
                int retVal = modbus.Transmitir(mensaje, ref respuesta, 0);
                PROC_ESTADO = PROC_NULO;

                return retVal == Modbus.RES_OK;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return false;
        }

        /// <summary>
        /// Returns the reply buffer without checking Transmitir's result code, so the caller gets
        /// it as Modbus left it; null only when an exception was caught.
        /// </summary>
        public byte[] Funcion(byte[] pMensaje)
        {
            try
            {
                byte[] crc = new byte[2];
                byte[] mensaje = new byte[pMensaje.Length + crc.Length];
                byte[] respuesta = new byte[1];

                for (int i = 0; i < pMensaje.Length; i++)
                {
                    mensaje[i] = pMensaje[i];
                }

                modbus.ObtenerCRC(mensaje, ref crc);
                mensaje[mensaje.Length - 2] = crc[0];
                mensaje[mensaje.Length - 1] = crc[1];

                PROC_ESTADO = PROC_ESCRIBIR;
                modbus.Transmitir(mensaje, ref respuesta, 0);
                PROC_ESTADO = PROC_NULO;

                return respuesta;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return null;
        }

        /// <summary>
        /// Same framing as the other Funcion overloads, but the reply goes to the caller's buffer
        /// and pRetraso is passed on.
        /// </summary>
        public bool Funcion(byte[] pMensaje, ref byte[] pRespuesta, int pRetraso = 0)
        {
            try
            {
                byte[] crc = new byte[2];
                byte[] mensaje = new byte[pMensaje.Length + crc.Length];

                for (int i = 0; i < pMensaje.Length; i++)
                {
                    mensaje[i] = pMensaje[i];
                }

                modbus.ObtenerCRC(mensaje, ref crc);
                mensaje[mensaje.Length - 2] = crc[0];
                mensaje[mensaje.Length - 1] = crc[1];

                PROC_ESTADO = PROC_ESCRIBIR;
                int retVal = modbus.Transmitir(mensaje, ref pRespuesta, pRetraso);
                PROC_ESTADO = PROC_NULO;

                return retVal == Modbus.RES_OK;
            }
            catch (Exception e) { MSG_ERROR = e.Message; }
            finally
            {
                if (modbus != null && modbus.MSG_ERROR_TIMEOUT != "") MSG_ERROR_TIMEOUT = modbus.MSG_ERROR_TIMEOUT;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Gives the serial port name in RTU mode and the TCP address otherwise; an empty string
        /// when modbus is null.
        /// </summary>
        public string getPuerto()
        {
            try
            {
                if (modbus != null)
                {
                    return (modbus.MODO_PROTOCOLO == Modbus.MODO_PROTOCOLO_RTU) ? PUERTO : DIRECCION_TCPIP;
                }
            }
            catch (Exception) { }

            return "";
        }

        /// <summary>
        /// Returns null instead of throwing if the system list of serial ports cannot be read.
        /// </summary>
        public static string[] getAllPuertos()
        {
            try
            {
                return SerialPort.GetPortNames();
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Same lookup as in Conectar: last matching index, or 0 when the rate is not in
        /// VAR_BAUDIOS.
        /// </summary>
        public int getBaudiosIndice(int pBaudios)
        {
            try
            {
                int index = 0;
                for (int i = 0; i < VAR_BAUDIOS.Length; i++)
                {
                    if (Convert.ToInt32(VAR_BAUDIOS[i]) == pBaudios) index = i;
                }

                return index;
            }
            catch (Exception) { }

            return -1;
        }

    }
}
