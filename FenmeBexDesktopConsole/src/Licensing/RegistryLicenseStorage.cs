/*
 * Keeps the same trial record and license key as the file store, but as values under a per-product
 * subkey of a fixed company key in the current user's registry hive. Writers first make sure the
 * company key exists, then open or create the product key as writable and set values on it. The
 * trial is stored as salt and hash values, the key as a Base64 string. Reads that find nothing
 * report -1 for the trial or null for the key.
 */
using Microsoft.Win32;
using System;
using System.Text;

namespace FenmeBex.DesktopConsole.Licensing
{
    public class RegistryLicenseStorage : ILicenseStorage
    {
        private static readonly string productHashKeyName = "V1";
        private static readonly string productSaltKeyName = "V2";
        private static readonly string KeyName = "ProductVersion";
        public static readonly string CompanyPath = @"SOFTWARE\PelriRia Ltd";
        public static readonly RegistryKey Hive = Registry.CurrentUser;

        private string _productName;
        public RegistryLicenseStorage(string productName)
        {
            _productName = productName;
        }

        /// <summary>
        /// Any exception here is swallowed, so a failed write leaves the previous record, or none,
        /// without telling the caller.
        /// </summary>
        public void CreateTrial(DateTime now)
        {
            DateTime date = now;
            try
            {
                // Opened read-only just to test whether it exists; CreateSubKey is needed only the
                // first time.
                RegistryKey companyKey = Hive.OpenSubKey(CompanyPath);
                try
                {
                    if (companyKey == null)
                        companyKey = Hive.CreateSubKey(CompanyPath);
                }
                finally
                {
                    if (companyKey != null)
                        companyKey.Close();
                }
                // Opened writable because SetValue needs write access; CreateSubKey returns a
                // writable key when the key is missing.
                RegistryKey productKey = Hive.OpenSubKey(CompanyPath + @"\" + _productName, true);
                try
                {
                    if (productKey == null)
                        productKey = Hive.CreateSubKey(CompanyPath + @"\" + _productName);
                    byte[] salt = HashUtils.CreateSalt();
                    // The salt is stored as a binary value and the hash as a string, matching what
                    // GetDaysLeft reads back.
                    productKey.SetValue(productSaltKeyName, salt);
                    productKey.SetValue(productHashKeyName, HashUtils.HashDate(date, salt));
                }
                finally
                {
                    if (productKey != null)
                        productKey.Close();
                }
            }
            catch { }
        }
        public int GetDaysLeft()
        {
            string hash = string.Empty;
            byte[] salt = null;
            try
            {
                // A missing product key makes OpenSubKey return null and GetValue throw, which the
                // catch turns into -1.
                using (RegistryKey productKey = Hive.OpenSubKey(CompanyPath + @"\" + _productName))
                {
                    hash = productKey.GetValue(productHashKeyName, null) as string;
                    // The default is a string, so a missing or non-binary salt becomes null
                    // through the cast, and HashUtils then reports -1.
                    salt = productKey.GetValue(productSaltKeyName, string.Empty) as byte[];
                }
            }
            catch { return -1; }
            return HashUtils.GetDaysLeft(hash, salt);
        }
        public string GetLicenseKey()
        {
            // Registry errors are not caught here; LicenseChecker.GetLicenseKey skips a store that
            // throws.
            RegistryKey productKey = Hive.OpenSubKey(CompanyPath + @"\" + _productName);
            if (productKey == null)
                return null;
            string key = productKey.GetValue(KeyName) as string;
            if (!string.IsNullOrEmpty(key))
            {
                try
                {
                    // A value that is not valid Base64 reads as no key.
                    key = Encoding.ASCII.GetString(Convert.FromBase64String(key));
                }
                catch
                {
                    key = null;
                }
                return key;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike CreateTrial, errors here reach the caller, which stops
        /// LicenseChecker.SetLicenseKey before it writes the later stores.
        /// </summary>
        public void SetLicenseKey(string key)
        {
            RegistryKey companyKey = Hive.OpenSubKey(CompanyPath);
            try
            {
                if (companyKey == null)
                    companyKey = Hive.CreateSubKey(CompanyPath);
            }
            finally
            {
                if (companyKey != null)
                    companyKey.Close();
            }

            RegistryKey productKey = Hive.OpenSubKey(CompanyPath + @"\" + _productName, true);
            try
            {
                if (productKey == null)
                    productKey = Hive.CreateSubKey(CompanyPath + @"\" + _productName);
                // The key is Base64 encoded, not hashed, so GetLicenseKey can decode it.
                string hashedKey = Convert.ToBase64String(Encoding.ASCII.GetBytes(key));
                productKey.SetValue(KeyName, hashedKey);
            }
            finally
            {
                if (productKey != null)
                    productKey.Close();
            }
        }
    }
}
