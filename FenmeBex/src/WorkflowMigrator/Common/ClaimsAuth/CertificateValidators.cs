namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Server certificate check for HTTPS sites.
    /// </summary>
    public static class CertificateValidators
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Keeps the default rule, only a certificate without policy errors is accepted, and logs why
        /// a certificate was refused, so a failed HTTPS connection is explained in the log.
        /// </summary>
        public static bool CertificateValidationCallBack(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            logger.Error($"The server certificate '{certificate?.Subject}' was refused: {sslPolicyErrors}.");
            return false;
        }
    }
}
