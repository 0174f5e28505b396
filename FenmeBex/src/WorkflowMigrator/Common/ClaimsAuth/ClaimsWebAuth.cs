namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;
    using System.Net;

    /// <summary>
    /// Asks a site whether it signs in through a forms (claims) login page.
    /// </summary>
    public static class ClaimsWebAuth
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Sends OPTIONS to the url, offering forms sign-in. A site that wants it answers with the
        /// login page in X-FORMS_BASED_AUTH_REQUIRED and the page to end on in
        /// X-FORMS_BASED_AUTH_RETURN_URL, also on an error response. Both stay null otherwise, and when
        /// the site cannot be reached.
        /// </summary>
        public static void GetClaimParams(string targetUrl, out string loginUrl, out Uri navigationEndUrl)
        {
            loginUrl = null;
            navigationEndUrl = null;
            var request = (HttpWebRequest)WebRequest.Create(targetUrl);
            request.Method = "OPTIONS";
            request.Headers.Add("X-FORMS_BASED_AUTH_ACCEPTED", "t");
            WebResponse response;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException e)
            {
                logger.Error(e, "OPTIONS " + targetUrl + " failed.");
                response = e.Response;
                if (response == null)
                {
                    return;
                }
            }

            using (response)
            {
                loginUrl = response.Headers["X-FORMS_BASED_AUTH_REQUIRED"];
                var returnUrl = response.Headers["X-FORMS_BASED_AUTH_RETURN_URL"];
                if (!string.IsNullOrEmpty(returnUrl))
                {
                    navigationEndUrl = new Uri(returnUrl);
                }
            }
        }
    }
}
