/*
 * Reports which operating system the process runs on, each static method asking
 * RuntimeInformation.IsOSPlatform about Linux, Windows or macOS.
 */
using System.Runtime.InteropServices;

namespace Librerias.Clases
{
    public class SistemaOperativo
    {
        public static bool EsLinux()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
            
        }

        public static bool EsWindows()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        }

        public static bool EsMacOS()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
        }
    }
}
