using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GALLANIX.WebServer.Services;

namespace CvCommonCsLib.Convertor
{
    public static class EncryptionUtil
    {
        /// <summary>
        /// AES-256-CBC with the base64 key "EncryptionKey" of the settings; the text out is base64 of
        /// the random IV followed by the cipher text. False when the key is missing or invalid.
        /// </summary>
        public static bool EncryptV3(string plain, ref string encrypted)
        {
            try
            {
                using var aes = Aes.Create();
                aes.Key = Convert.FromBase64String(WebServerSettings.Configuration["EncryptionKey"]);
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
                encrypted = Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
