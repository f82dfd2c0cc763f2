/*
 * Checks the Modbus frame builders, the Dispositivo link to a meter over TCP and over a serial
 * line, the Variables helpers and the Textos translations. Frame tests compare the built bytes
 * with fixed values. The TCP tests put a TcpListener on a free loopback port, with a thread acting
 * as the meter. The serial test does the same through a pseudo terminal opened with libc calls.
 */
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Aplicacion.Recursos;
using Librerias.Clases;
using Xunit;

namespace Pruebas
{
    public class MedidorPruebas
    {
        /// <summary>
        /// The SerialPort is never opened; the frame builders work without a connection.
        /// </summary>
        private readonly Modbus modbus = new Modbus(new SerialPort());

        [Fact]
        public void ComandoLectura_ArmaLaTramaConSuCRC()
        {
            byte[] trama = new byte[8];
            modbus.ComandoLectura(1, 0, 10, ref trama);
            // A read request is the slave id, then function 0x03, then start address and register
            // count as two big-endian bytes each, followed by the two CRC bytes.
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0xC5, 0xCD }, trama);
        }

        [Fact]
        public void ComandoEscritura_ArmaLaTramaYSuCabeceraTCPConLaLongitudReal()
        {
            byte[] trama = null, crc = new byte[2];
            modbus.ComandoEscritura(1, 4103, 4, new byte[] { 0x00, 0x25, 0x12, 0x10, 0x04, 0x13, 0x45, 0x30 }, ref trama);
            // Register 4103 is sent as 0x10 0x07, and the 8 data bytes are preceded by their
            // count. The frame is therefore 7 header bytes, 8 data bytes and 2 CRC bytes: 17 in
            // all.
            Assert.Equal(new byte[] { 0x01, 0x10, 0x10, 0x07, 0x00, 0x04, 0x08, 0x00, 0x25 }, trama.Take(9));
            Assert.Equal(17, trama.Length);
            // ObtenerCRC covers every byte except the last two, so computing it over the whole
            // frame must give the CRC already stored at the end.
            modbus.ObtenerCRC(trama, ref crc);
            Assert.Equal(crc, trama.Skip(15));

            // ComandoTCP drops the CRC and puts the 6-byte TCP header in front. That leaves 17 - 2
            // = 15 bytes after the header, which is the length field, and 6 + 15 = 21 bytes in
            // total.
            modbus.ComandoTCP(ref trama);
            Assert.Equal(new byte[] { 0x00, 0x01, 0x00, 0x00, 0x00, 15, 0x01, 0x10 }, trama.Take(8));
            Assert.Equal(21, trama.Length);
        }

        [Fact]
        public void RespuestaConUnByteAlterado_NoCoincideConSuCRC()
        {
            byte[] respuesta = { 0x01, 0x03, 0x02, 0x00, 0x01, 0x00, 0x00 }, crc = new byte[2];
            modbus.ObtenerCRC(respuesta, ref crc);
            // The CRC is stored in the last two bytes before a data byte is changed, so the
            // recomputed CRC must differ from the stored pair.
            respuesta[5] = crc[0]; respuesta[6] = crc[1];
            respuesta[4] = 0x02;
            modbus.ObtenerCRC(respuesta, ref crc);
            Assert.False(crc[0] == respuesta[5] && crc[1] == respuesta[6]);
        }

        [Fact]
        public void Lectura_PorTCP_DecodificaLosRegistrosQueResponde()
        {
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            byte[] peticion = new byte[12];
            var medidor = new Thread(() =>
            {
                using var cliente = escucha.AcceptTcpClient();
                var flujo = cliente.GetStream();
                flujo.ReadExactly(peticion);
                byte[] datos = { 0xFF, 0xED, 0x29, 0x79, 0xFC, 0x18 };   // -1234567 y -1000
                // The reply copies the request's unit id from byte 6, the first byte after the
                // 6-byte TCP header. Its length field counts the unit id, the function and the
                // byte count plus the data.
                byte[] respuesta = { 0x00, 0x01, 0x00, 0x00, 0x00, (byte)(3 + datos.Length), peticion[6], 0x03, (byte)datos.Length };
                flujo.Write(respuesta.Concat(datos).ToArray());
                // The thread keeps the socket open 1.5 seconds after replying, longer than the
                // 1000 passed to Lectura, so the read never meets a closed connection.
                Thread.Sleep(1500);
            });
            medidor.Start();

            var disp = new Dispositivo("127.0.0.1", ((IPEndPoint)escucha.LocalEndpoint).Port);
            disp.SetIdentidad(1);
            byte[] r = null;
            int estado = disp.Lectura(256, 3, ref r, 1000);
            medidor.Join();
            escucha.Stop();

            Assert.Equal(Modbus.RES_OK, estado);
            // After the transaction id, the request must be protocol 0, length 6, unit 1, function
            // 0x03, address 256 and 3 registers.
            Assert.Equal(new byte[] { 0x00, 0x00, 0x00, 0x06, 0x01, 0x03, 0x01, 0x00, 0x00, 0x03 }, peticion.Skip(2));
            // In r, the data start at index 3: the first two registers form the Int32 and the
            // third forms the Int16.
            Assert.Equal(-1234567, Variables.getInt32(r[3], r[4], r[5], r[6]));
            Assert.Equal(-1000, Variables.getInt16(r[7], r[8]));
        }

        [Fact]
        public void Comando0x0E_EnviaElAñoEnDosCifrasYElDiaDeLaSemana()
        {
            byte[] conFecha = new byte[14], conNumeros = new byte[14];
            modbus.Comando0x0E(1, new DateTime(2026, 12, 11, 10, 30, 15), ref conFecha);
            modbus.Comando0x0E(1, 26, 12, 11, 10, 30, 15, ref conNumeros);
            // Bytes 4 to 10 hold the two-digit year, month, day, hour, minute, second and the
            // DayOfWeek number. The DateTime overload must build the same 14 bytes as the numeric
            // one.
            Assert.Equal(new byte[] { 26, 12, 11, 10, 30, 15, (byte)DayOfWeek.Friday }, conFecha.Skip(4).Take(7));
            Assert.Equal(conFecha, conNumeros);
        }

        [Fact]
        public void Conectar_AbreElPuertoSerieConLaParidadDelModo()
        {
            var disp = new Dispositivo();
            // The private SerialPuerto field is read by reflection, because the parity check needs
            // the port object itself.
            var puerto = (SerialPort)typeof(Dispositivo).GetField("SerialPuerto", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(disp);
            disp.Conectar("/dev/ttyNOEXISTE", 9600, 1);   // E-8-1 (el puerto no existe: la paridad queda puesta)
            Assert.Equal(Parity.Even, puerto.Parity);
            disp.Conectar("/dev/ttyNOEXISTE", 9600, 2);   // O-8-1
            Assert.Equal(Parity.Odd, puerto.Parity);
        }

        [Fact]
        public void ConexionId_SinLecturaNoDaConectado_YReconectaPorTCPAlMismoPuerto()
        {
            Assert.False(new Dispositivo().ConexionId(4099, 1));   // sin puerto serie abierto la lectura falla

            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            var disp = new Dispositivo("127.0.0.1", ((IPEndPoint)escucha.LocalEndpoint).Port);
            // Desconectar closes the TCP link the constructor opened, so EstaConectado stays false
            // until ConexionId connects again.
            disp.Desconectar();
            Assert.False(disp.EstaConectado());
            Assert.False(disp.ConexionId(4099, 1));   // vuelve a conectar por TCP, pero nadie responde
            Assert.True(disp.EstaConectado());
            escucha.AcceptTcpClient().Dispose();   // la primera conexion, ya cerrada por Desconectar
            using var anterior = escucha.AcceptTcpClient();
            disp.ConectarTCP("127.0.0.1", ((IPEndPoint)escucha.LocalEndpoint).Port);
            anterior.ReceiveTimeout = 2000;
            anterior.GetStream().ReadExactly(new byte[12]);   // la lectura de ConexionId
            Assert.Equal(0, anterior.GetStream().Read(new byte[1]));   // la conexion anterior se cerro
            escucha.Stop();
            Assert.Throws<InvalidOperationException>(() => new Modbus(new TcpClient()));   // sin flujo no queda un Modbus sin protocolo
        }

        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);

        [Fact]
        public void Lectura_PorPuertoSerie_UnaRespuestaCortadaEsTiempoAgotado()
        {
            int maestro = posix_openpt(2 | 0x100);   // O_RDWR | O_NOCTTY: un pseudo terminal hace de puerto serie
            Assert.True(maestro >= 0 && grantpt(maestro) == 0 && unlockpt(maestro) == 0);
            // A buffer size of 1 lets each write reach the pseudo terminal at once.
            using var flujo = new FileStream(new SafeFileHandle(maestro, true), FileAccess.ReadWrite, 1);
            // A TIMEOUT_LECTURA of 300 limits the wait for the reply bytes that never come.
            // Conectar returns 1 when the port opens.
            var disp = new Dispositivo(1) { TIMEOUT_LECTURA = 300 };
            Assert.Equal(1, disp.Conectar(Marshal.PtrToStringAnsi(ptsname(maestro)), 9600, 0));
            var medidor = new Thread(() =>
            {
                // The 8 bytes read are the request, the same size as a ComandoLectura frame.
                flujo.ReadExactly(new byte[8]);
                flujo.Write(new byte[] { 0x01, 0x03, 0x02 });   // el medidor deja de responder a mitad de la trama
            });
            medidor.Start();
            byte[] r = new byte[Modbus.CantReg(1)];
            Assert.Equal(Modbus.RES_ERROR, disp.Lectura(256, 1, ref r));
            Assert.Contains("TimeoutException", disp.MSG_ERROR_TIMEOUT);
            medidor.Join();
            disp.Desconectar();
        }

        [Fact]
        public void Variables_RangoYBCD()
        {
            // Rango includes its upper bound, so 30 passes and 31 does not.
            Assert.True(Variables.Rango("30", 1, 30));
            Assert.False(Variables.Rango("31", 1, 30));
            Assert.False(Variables.Rango("", 0, 255));
            // EnteroAHex writes each decimal digit as a hex nibble, so 25 becomes 0x25.
            Assert.Equal(0x25, Variables.EnteroAHex(25));
            Assert.Equal(12, Variables.VAL_MESES.Length);
        }

        [Theory]
        [InlineData("Español", "Salir", "Hora", "Mayo", "Tiempo")]
        [InlineData("English", "Exit", "Hour", "May", "Time")]
        [InlineData("Français", "Sortir", "Heure", "Mai", "Temps")]
        public void Textos_TraduceSegunElIdioma(string idioma, string salir, string hora, string mayo, string tiempo)
        {
            var textos = new Textos(idioma);
            Assert.Equal(salir, textos.Idiomas.Get("Salir"));
            Assert.Equal(hora, textos.Idiomas.Get("Hora"));
            Assert.Equal((mayo, tiempo), (textos.Idiomas.Get("Mayo"), textos.Idiomas.Get("Tiempo")));
            Assert.True(textos.Idiomas.Existe("Salir"));
            // The language name itself is not a key, so Existe returns false for it.
            Assert.False(textos.Idiomas.Existe(idioma));
        }
    }
}
