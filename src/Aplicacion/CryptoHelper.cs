/*
 * Encrypts a string with AES. The key is derived from a fixed passphrase and a fresh random salt,
 * and the result is returned as one array: 16 salt bytes, then the IV, then the ciphertext.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Aplicacion
{
    public class CryptoHelper
    {
        private static readonly string passphrase = "<PASSPHRASE>";

        public static byte[] EncryptPassword(string plainText)
        {
            // A new salt and IV on each call make the output differ between calls for the same
            // input.
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            using (var deriveBytes = new Rfc2898DeriveBytes(passphrase, salt))
            using (Aes aes = Aes.Create())
            {
                // The key length follows the AES instance's default key size. Rfc2898DeriveBytes
                // runs with its default iteration count and hash.
                aes.Key = deriveBytes.GetBytes(aes.KeySize / 8);
                aes.GenerateIV();
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (var memoryStream = new MemoryStream())
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    // Disposing the writer also disposes the crypto stream, which writes the final
                    // padded block before memoryStream is read.
                    using (var streamWriter = new StreamWriter(cryptoStream))
                    {
                        streamWriter.Write(plainText);
                    }

                    // La sal y el IV, aleatorios, van delante del texto cifrado
                    return salt.Concat(aes.IV).Concat(memoryStream.ToArray()).ToArray();
                }
            }
        }



    }
}
