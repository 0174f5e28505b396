using FenmeBex.DesktopConsole.Licensing;
using FenmeBex.WorkflowMigrator.Config;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// The licence key files embedded in this assembly; none are shipped, so no key matches.
    /// </summary>
    public class MigratorLicenseFileManager : LicenseFileManager
    {
        private static readonly byte[] checksum =
        {
            0xd4, 0x1d, 0x8c, 0xd9, 0x8f, 0x00, 0xb2, 0x04, 0xe9, 0x80, 0x09, 0x98, 0xec, 0xf8, 0x42, 0x7e
        };

        public override string LicenseFilePrefix => "WorkflowMigratorLicense";

        protected override byte[] LicenseChecksum => checksum;
    }

    public class MigratorLicenseChecker : LicenseChecker
    {
        public MigratorLicenseChecker()
            : base(Globals.CompanyName, Globals.ProductName)
        {
        }

        /// <summary>
        /// Licensed only when the stored key names an edition of the embedded licence files;
        /// otherwise the trial runs (the first call starts it).
        /// </summary>
        public TrialMode GetTrial(LicenseFileManager manager)
        {
            manager.LoadLicenses();
            if (manager.GetLicense(GetLicenseKey()) != null)
                return new TrialMode();
            bool isExpired = IsTrialExpired(out int daysLeft);
            return new TrialMode(true, isExpired, daysLeft);
        }
    }
}
