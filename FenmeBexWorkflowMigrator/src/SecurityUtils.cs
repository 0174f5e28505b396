using System;
using System.Security.Cryptography;
using System.Text;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Utility class for common functions related to security, such as encoding and decoding passwords.
    /// </summary>
    internal static class SecurityUtils
    {
        /// <summary>
        /// Entropy must be identical for Protect and Unprotect, so changing these bytes makes every
        /// stored password unreadable.
        /// </summary>
        private static readonly byte[] entropy =
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };
        /// <summary>
        /// Encrypts the string to an encoded base64 string.
        /// </summary>
        /// <param name="stringToEncrypt">The string to encrypt.</param>
        /// <returns>Encrypted string (Base64)</returns>
        public static string ProtectString(string stringToEncrypt)
        {
            // CurrentUser scope means only the same Windows user account can decrypt the result.
            // Null input throws from GetBytes.
            return Convert.ToBase64String(
                ProtectedData.Protect(
                    Encoding.UTF8.GetBytes(stringToEncrypt),
                    entropy,
                    DataProtectionScope.CurrentUser)
                );
        }
        /// <summary>
        /// Decrypts an encoded base64 string.
        /// </summary>
        /// <param name="stringToUnprotect">The string to decrypt (Base64).</param>
        /// <returns>Decrypted string</returns>
        public static string UnprotectString(string stringToUnprotect)
        {
            // Throws FormatException for bad Base64 and CryptographicException for data protected
            // by another user or entropy.
            var unprotectedBytes = ProtectedData.Unprotect(
                Convert.FromBase64String(stringToUnprotect),
                entropy,
                DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(unprotectedBytes);
        }
    }
}
