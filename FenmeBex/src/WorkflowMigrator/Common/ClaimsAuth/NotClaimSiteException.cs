/*
 * Exception type with a parameterless constructor and one that takes a message.
 */
namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;

    /// <summary>
    /// Site is Not Claim.
    /// </summary>
    public class NotClaimSiteException : Exception
    {
        public NotClaimSiteException()
        {
        }

        public NotClaimSiteException(string message) : base(message)
        {
        }
    }
}
