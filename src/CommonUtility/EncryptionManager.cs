using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonUtility
{
    /// <summary>
    /// Encodes the passwords the settings files keep (ProxySettings, ZESettings, IPASettings, the
    /// configuration provider, the recognition store): the UTF-8 text is protected for the current
    /// user with the data protection API, the key bytes (the settings key file, when given) taken as
    /// extra entropy, so a value only decrypts for the same user with the same key.
    /// </summary>
    public static class EncryptionManager
    {
        public static byte[] EncryptPassword(string password)
        {
            return EncryptPassword(password, null);
        }

        public static byte[] EncryptPassword(string password, byte[] key)
        {
            return ProtectedData.Protect(Encoding.UTF8.GetBytes(password ?? string.Empty), key, DataProtectionScope.CurrentUser);
        }

        public static string DecryptPassword(byte[] cipher)
        {
            return DecryptPassword(cipher, null);
        }

        public static string DecryptPassword(byte[] cipher, byte[] key)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(cipher, key, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// A formula travels inside ';'-separated lists with its own separators escaped
        /// (StringUtility.EscapePunctuation); this gives the formula back as written.
        /// </summary>
        public static string DecodeSeparatorString(string s)
        {
            return s == null ? null : s.UnescapePunctuation();
        }
    }
}
