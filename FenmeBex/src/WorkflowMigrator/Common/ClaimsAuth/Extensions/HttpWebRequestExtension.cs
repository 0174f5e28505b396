namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth.Extensions
{
    using System.Net;

    public static class HttpWebRequestExtension
    {
        /// <summary>
        /// Signs the request in the way the context does: with its credentials, else with its cookies,
        /// else as the process's own user; and tells the server that no forms login page is wanted.
        /// </summary>
        public static void SetAuthentication(this HttpWebRequest request, ClientContextEx context)
        {
            request.Headers["X-FORMS_BASED_AUTH_ACCEPTED"] = "f";
            if (context.Credentials != null)
            {
                request.Credentials = context.Credentials;
            }
            else if (context.Cookies != null)
            {
                request.CookieContainer = context.GetCookieContainer();
            }
            else
            {
                request.UseDefaultCredentials = true;
            }
        }
    }
}
