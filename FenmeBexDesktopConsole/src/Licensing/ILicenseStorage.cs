using System;

namespace FenmeBex.DesktopConsole.Licensing
{
    /// <summary>
    /// One place the trial date and the licence key are kept; LicenseChecker asks every storage and
    /// trusts the least days left.
    /// </summary>
    public interface ILicenseStorage
    {
        void CreateTrial(DateTime now);
        int GetDaysLeft();
        string GetLicenseKey();
        void SetLicenseKey(string key);
    }
}
