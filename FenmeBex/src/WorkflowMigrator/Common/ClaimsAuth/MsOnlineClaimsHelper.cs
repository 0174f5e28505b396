namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;
    using System.Net;

    /// <summary>
    /// Stand-in for the Office 365 (WS-Trust) sign-in, which never goes online:
    /// creating it fails, which its caller logs as a failed WIF login.
    /// </summary>
    public class MsOnlineClaimsHelper
    {
        public MsOnlineClaimsHelper(string username, string password, string url)
        {
            throw new NotSupportedException("Office 365 sign-in through WS-Trust is not available.");
        }

        public CookieContainer CookieContainer { get; }
    }
}
