/*
 * Provides the hashing behind the trial record and a loader for license lists embedded as assembly
 * resources. HashUtils turns a date into a salted PBKDF2 hex string and recovers days left by
 * rehashing each of the last 30 dates until one matches. LicenseFileManager collects prefix- and
 * extension-matched resources from the calling assembly, verifies them as a set against a 16-byte
 * MD5 checksum supplied by a subclass, and then looks up a key by comparing its MD5 with each
 * 16-byte record in the resource data. LoadLicenses has to run before GetLicense, or no license is
 * found.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace FenmeBex.DesktopConsole.Licensing
{
    public static class HashUtils
    {
        /// <summary>
        /// Used both as the salt length and as the number of derived bytes.
        /// </summary>
        const int KeyLength = 32;
        public static string HashDate(DateTime dt, byte[] salt)
        {
            // Only the calendar date is hashed, so a trial started at any time of day matches for
            // the whole day.
            return HashString(dt.ToString("yyyyMMdd"), salt);
        }
        public static string HashString(string input, byte[] salt)
        {
            return PBKDF2(input, salt);
        }
        public static byte[] CreateSalt()
        {
            RNGCryptoServiceProvider rngCsp = new RNGCryptoServiceProvider();
            byte[] saltBytes = new byte[KeyLength];
            rngCsp.GetBytes(saltBytes);

            return saltBytes;
        }
        private static string PBKDF2(string password, byte[] salt)
        {
            // Uses the class defaults for the iteration count and the underlying hash.
            Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(password, salt);
            byte[] keyBytes = rfc2898.GetBytes(KeyLength);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < KeyLength; i++)
                sb.Append(keyBytes[i].ToString("x"));
            return sb.ToString();
        }
        public const int MaxDaysLeft = 30;
        /// <summary>
        /// Returns -1 when there is no trial record, 0 when the stored date matches none of the
        /// last 30 days, and otherwise 30 minus the trial's age in days.
        /// </summary>
        public static int GetDaysLeft(string hash, byte[] salt)
        {
            if (string.IsNullOrEmpty(hash))
                return -1;
            if (salt == null)
                return -1;
            DateTime now = DateTime.Now;
            // Example: a trial started 4 days ago matches at daysLeft 4 and returns 26; only ages
            // 0 through 29 are tried, so a trial 30 days old falls through to 0.
            for (int daysLeft = 0; daysLeft < HashUtils.MaxDaysLeft; daysLeft++)
            {
                if (HashUtils.HashDate(now - new TimeSpan(daysLeft, 0, 0, 0), salt).Equals(hash, StringComparison.OrdinalIgnoreCase))
                {
                    if (HashUtils.MaxDaysLeft - daysLeft <= 0)
                        return 0;
                    return HashUtils.MaxDaysLeft - daysLeft;
                }
            }
            return 0;
        }
    }
    public class LicenseFile
    {
        /// <summary>
        /// Throws on a null assembly or an empty resource name; a null prefix counts as empty.
        /// </summary>
        public LicenseFile(Assembly asm, string resourceName, string prefix)
        {
            if (asm == null)
                throw new ArgumentNullException("asm");
            if (string.IsNullOrEmpty(resourceName))
                throw new ArgumentNullException("resourceName");
            if (prefix == null)
                prefix = string.Empty;
            ResourceName = resourceName;
            FileName = System.IO.Path.GetFileName(resourceName);
            // License is the file name without its extension and with the prefix cut off; for
            // example, prefix "lic_" and resource "lic_Pro.bin" give "Pro".
            License = System.IO.Path.GetFileNameWithoutExtension(FileName).Substring(prefix.Length);
            // The resource stream stays open for later reads; GetLicense rewinds it on each
            // lookup.
            Data = asm.GetManifestResourceStream(resourceName);
        }
        public string FileName { get; private set; }
        public string ResourceName { get; private set; }
        public string License { get; private set; }
        public System.IO.Stream Data { get; set; }
    }
    public class LicenseFileCollection : List<LicenseFile>
    {
    }
    public abstract class LicenseFileManager
    {
        public abstract string LicenseFilePrefix { get; }
        public virtual string LicenseFileExtension { get { return ".bin"; } }

        /// <summary>
        /// Filled by LoadLicenses and read by GetLicense, both under SyncRoot.
        /// </summary>
        protected LicenseFileCollection _licenses = new LicenseFileCollection();
        protected object SyncRoot = new object();
        protected abstract byte[] LicenseChecksum { get; }
        /// <summary>
        /// The constructor reads the abstract properties before a subclass constructor body runs,
        /// so their values must not depend on it. A checksum that is not 16 bytes long, or an empty
        /// prefix, throws.
        /// </summary>
        public LicenseFileManager()
        {
            if (LicenseChecksum == null || LicenseChecksum.Length != 16)
                throw new InvalidOperationException("You must specify valid LicenseChecksum.");
            if (string.IsNullOrEmpty(LicenseFilePrefix))
                throw new InvalidOperationException("You must specify valid LicenseFilePrefix.");
        }
        public void LoadLicenses()
        {
            lock (SyncRoot)
            {

                _licenses.Clear();
                // Resources come from the assembly that called this method and are sorted by name,
                // so the checksum input order is fixed.
                Assembly calling = Assembly.GetCallingAssembly();
                foreach (string resource in calling.GetManifestResourceNames().OrderBy(r => r))
                {
                    string resourceName = System.IO.Path.GetFileName(resource);
                    if (resourceName.StartsWith(LicenseFilePrefix, StringComparison.OrdinalIgnoreCase) &&
                        resourceName.EndsWith(LicenseFileExtension, StringComparison.OrdinalIgnoreCase))
                    {
                        _licenses.Add(new LicenseFile(calling, resource, LicenseFilePrefix));
                    }
                }
                // The checksum is the MD5 of the concatenated MD5s of each file name and each
                // file's contents, in sorted order; any mismatch empties the list so no key will
                // match.
                System.IO.Stream checksumStream = new System.IO.MemoryStream();
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                foreach (LicenseFile lic in _licenses)
                {
                    checksumStream.Write(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(lic.FileName)), 0, 16);
                    lic.Data.Position = 0;
                    checksumStream.Write(md5.ComputeHash(lic.Data), 0, 16);
                }
                // Rewinds so that the final hash reads all the appended pieces.
                checksumStream.Seek(0, System.IO.SeekOrigin.Begin);
                byte[] actualChecksum = md5.ComputeHash(checksumStream);
                for (int i = 0; i < 16; i++)
                {
                    if (actualChecksum[i] != LicenseChecksum[i])
                    {
                        _licenses.Clear();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the License name of the first file holding the MD5 of the key as one of its
        /// aligned 16-byte records, or null for an empty key or no match.
        /// </summary>
        public string GetLicense(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] keyData = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(key));
            lock (SyncRoot)
            {
                var databuf = new byte[16];
                foreach (LicenseFile lic in _licenses)
                {
                    lic.Data.Position = 0;
                    for (long datapos = 0; datapos < lic.Data.Length; datapos += 16)
                    {
                        // A short trailing record ends the scan of that file.
                        if (16 != lic.Data.Read(databuf, 0, 16))
                            break;
                        bool match = true;
                        for (int i = 0; i < 16; i++)
                            if (databuf[i] != keyData[i])
                            {
                                match = false;
                                break;
                            }
                        if (match)
                            return lic.License;
                    }
                }
            }
            return null;
        }
    }
}
