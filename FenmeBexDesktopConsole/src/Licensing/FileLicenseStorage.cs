/*
 * Keeps the trial record and license key in an XML file under the current user's local application
 * data folder, in a subfolder per company and product. Every public operation reads the whole file
 * through LoadLicenseInfo, changes one part and writes it all back with SaveLicenseInfo, so the
 * trial fields and the key survive each other's updates. A missing or unreadable file reads as an
 * empty record, which HashUtils.GetDaysLeft turns into -1.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace FenmeBex.DesktopConsole.Licensing
{
    public class FileLicenseStorage : ILicenseStorage
    {
        private static readonly string filename = "7A971E42-3269-4F2C-AF04-DCA723B05A6C.xml";

        /// <summary>
        /// Serialized under the root element ProductInfo; v1 holds the salted hash of the trial
        /// start date, v2 its salt, and productVersion the Base64 form of the license key.
        /// </summary>
        [XmlRoot(ElementName = "ProductInfo")]
        public class LicenseInfo
        {
            public string v1;
            public byte[] v2;
            public string productVersion;
        }

        private string _path;
        public FileLicenseStorage(string companyName, string productName)
        {
            // The trailing separator is trimmed so the joined path never gets a doubled separator.
            _path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).TrimEnd(Path.DirectorySeparatorChar)
                + Path.DirectorySeparatorChar + companyName + Path.DirectorySeparatorChar + productName + Path.DirectorySeparatorChar + filename;
        }
        public LicenseInfo LoadLicenseInfo()
        {
            if (!File.Exists(_path))
                return new LicenseInfo();
            try
            {
                using (StreamReader sr = new StreamReader(_path))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(LicenseInfo));
                    return (LicenseInfo)serializer.Deserialize(sr);
                }
            }
            catch
            {
                // Any read or XML error is treated like a missing file, so a corrupt file never
                // throws to the caller.
                return new LicenseInfo();
            }
        }
        public void SaveLicenseInfo(LicenseInfo info)
        {
            // The company and product folders may not exist yet on the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            using (StreamWriter sw = new StreamWriter(_path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(LicenseInfo));
                serializer.Serialize(sw, info);
            }
        }
        public void CreateTrial(DateTime now)
        {
            // Loading first keeps any stored license key while the trial fields are replaced.
            LicenseInfo info = LoadLicenseInfo();
            byte[] salt = HashUtils.CreateSalt();
            string hash = HashUtils.HashDate(now, salt);
            info.v1 = hash;
            info.v2 = salt;
            SaveLicenseInfo(info);
        }
        public int GetDaysLeft()
        {
            LicenseInfo info = LoadLicenseInfo();
            return HashUtils.GetDaysLeft(info.v1, info.v2);
        }
        public string GetLicenseKey()
        {
            LicenseInfo info = LoadLicenseInfo();
            // Throws if no key was ever stored, because a null productVersion cannot be decoded;
            // LicenseChecker.GetLicenseKey skips a store that throws.
            return Encoding.ASCII.GetString(Convert.FromBase64String(info.productVersion));
        }
        public void SetLicenseKey(string key)
        {
            LicenseInfo info = LoadLicenseInfo();
            info.productVersion = Convert.ToBase64String(Encoding.ASCII.GetBytes(key));
            SaveLicenseInfo(info);
        }
    }
}
