using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Aplicacion
{
    public class CryptoHelper
    {
        private static readonly string passphrase = "<PASSPHRASE>";

        public static byte[] EncryptPassword(string plainText)
        {
            using (var deriveBytes = new Rfc2898DeriveBytes(passphrase, Encoding.ASCII.GetBytes("SaltValue")))
            using (Aes aes = Aes.Create())
            {
                aes.Key = deriveBytes.GetBytes(aes.KeySize / 8);
                aes.IV = deriveBytes.GetBytes(aes.BlockSize / 8);
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (var memoryStream = new MemoryStream())
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    using (var streamWriter = new StreamWriter(cryptoStream))
                    {
                        streamWriter.Write(plainText);
                    }

                    return memoryStream.ToArray();
                }
            }
        }



    }
}
