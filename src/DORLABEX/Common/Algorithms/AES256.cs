using System;
using System.Security.Cryptography;
using System.Text;

namespace DORLABEX.Common.Algorithms
{
    /// <summary>
    /// AES with a 256-bit key (CBC, PKCS7 padding), as the recognition context's DBProvider reads the rows of the legacy
    /// recognition database: a cipher block is taken as the 16-byte IV followed by the encrypted UTF-8 text.
    /// </summary>
    public static class AES256
    {
        public static string Decrypt(byte[] cipher, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = key;
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(cipher, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, iv.Length, cipher.Length - iv.Length));
            }
        }
    }
}
