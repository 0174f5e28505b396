using System;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowMigrator.Common
{
    public static class Helpers
    {
        /// <summary>
        /// Makes a server-relative URL relative to the context's web, which must be loaded:
        /// "/sites/a/Shared Documents/x.txt" on web "/sites/a" gives "/Shared Documents/x.txt". A URL
        /// outside the web is returned as it is.
        /// </summary>
        public static string ConvertToSiteRelativeUrl(ClientContextEx context, string serverRelativeUrl)
        {
            string web = context.Web.ServerRelativeUrl.TrimEnd('/');
            if (web.Length > 0 && (serverRelativeUrl.Equals(web, StringComparison.OrdinalIgnoreCase)
                                   || serverRelativeUrl.StartsWith(web + "/", StringComparison.OrdinalIgnoreCase)))
            {
                return serverRelativeUrl.Substring(web.Length);
            }

            return serverRelativeUrl;
        }
    }
}
