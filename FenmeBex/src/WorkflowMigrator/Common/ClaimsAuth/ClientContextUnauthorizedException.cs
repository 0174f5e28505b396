namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;

    /// <summary>
    /// The site refused the sign-in (HTTP 401 or 403, or access denied by the server).
    /// </summary>
    public class ClientContextUnauthorizedException : Exception
    {
        /// <param name="isCookieAuthentication">True when the refused sign-in was made with cookies.</param>
        public ClientContextUnauthorizedException(bool isCookieAuthentication)
            : base("Access to the site was denied. Check the user name and password.")
        {
            IsCookieAuthentication = isCookieAuthentication;
        }

        public bool IsCookieAuthentication { get; }
    }
}
