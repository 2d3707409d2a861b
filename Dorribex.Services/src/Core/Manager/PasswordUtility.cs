using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Dorribex.Services.Core.Manager
{
    /// <summary>
    /// Encrypts strings for the current Windows user with DPAPI and carries them as base64, so
    /// they can be kept in the application settings.
    /// </summary>
    public static class PasswordUtility
    {
        public static string EncryptString(SecureString input)
        {
            byte[] encrypted = ProtectedData.Protect(Encoding.UTF8.GetBytes(ToInsecureString(input)),
                null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Throws when the value is not valid base64 or was not encrypted by this user.
        /// </summary>
        public static SecureString DecryptString(string encryptedData)
        {
            byte[] decrypted = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData),
                null, DataProtectionScope.CurrentUser);
            return ToSecureString(Encoding.UTF8.GetString(decrypted));
        }

        public static SecureString ToSecureString(string input)
        {
            SecureString secure = new SecureString();
            foreach (char c in input)
            {
                secure.AppendChar(c);
            }
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(SecureString input)
        {
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
        }
    }
}
