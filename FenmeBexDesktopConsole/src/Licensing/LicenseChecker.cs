/*
 * Checks the trial and the license key across two stores, the registry and a file, and writes to
 * both so they stay in step. Every call builds fresh store objects, so nothing is cached between
 * calls. The trial check queries the stores in parallel and takes the smallest days-left value; if
 * any store has no readable trial, a new trial is written to both stores. A license key read
 * succeeds only when the stores agree.
 */
using System;
using System.Linq;
using System.Threading;
namespace FenmeBex.DesktopConsole.Licensing
{
    public class LicenseChecker
    {
        protected delegate int GetDaysLeftDelegate();

        private string _productName;
        private string _companyName;
        public LicenseChecker(string companyName, string productName)
        {
            _companyName = companyName;
            _productName = productName;
        }
        protected ILicenseStorage[] CreateStorages()
        {
            return new ILicenseStorage[] { new RegistryLicenseStorage(_productName), new FileLicenseStorage(_companyName, _productName) };
        }
        public void CreateTrial()
        {
            foreach (ILicenseStorage storage in CreateStorages())
                storage.CreateTrial(DateTime.Now);
        }
        /// <summary>
        /// Returns true when the smallest days-left is 0 or below. Example: stores reporting 12 and
        /// 20 give daysLeft 12 and false; a store reporting -1 restarts the trial in both stores
        /// and returns false with 30.
        /// </summary>
        public bool IsTrialExpired(out int daysLeft)
        {
            ILicenseStorage[] storages = CreateStorages();
            IAsyncResult[] ar = new IAsyncResult[storages.Length];
            GetDaysLeftDelegate[] dlg = new GetDaysLeftDelegate[storages.Length];
            // Asynchronous execution

            for (int i = 0; i < storages.Length; i++)
            {
                var del = new GetDaysLeftDelegate(storages[i].GetDaysLeft);
                // BeginInvoke runs each store's GetDaysLeft on a thread-pool thread; EndInvoke
                // below collects its result.
                ar[i] = del.BeginInvoke(null, null);
                dlg[i] = del;
            }
            // Wait for all storages to respond
            foreach (WaitHandle wh in ar.Select(result => result.AsyncWaitHandle).ToArray())
                wh.WaitOne();
            // Collect the results and pick least one
            daysLeft = HashUtils.MaxDaysLeft;
            for (var i = 0; i < storages.Length; i++)
            {
                int d = dlg[i].EndInvoke(ar[i]);
                if (d < 0)
                {
                    // A missing trial record in any store gives both stores a new trial dated
                    // today.
                    CreateTrial();
                    daysLeft = HashUtils.MaxDaysLeft;
                    return false;
                }
                daysLeft = Math.Min(d, daysLeft);
            }
            return daysLeft <= 0;
        }
        public string GetLicenseKey()
        {
            string licenseKey = null;
            foreach (ILicenseStorage storage in CreateStorages())
            {
                try
                {
                    string licenseKey2 = storage.GetLicenseKey();
                    // The first non-empty key becomes the reference; any later store with a
                    // different key, including one with none, makes the result null. A store that
                    // throws is skipped.
                    if (string.IsNullOrEmpty(licenseKey))
                        licenseKey = licenseKey2;
                    if (licenseKey != licenseKey2)
                        return null;
                }
                catch { }
            }
            return licenseKey;
        }

        public void SetLicenseKey(string key)
        {

            foreach (ILicenseStorage storage in CreateStorages())
            {
                storage.SetLicenseKey(key);
            }
        }

    }
}
