/*
 * Attaches one shared cookie container, given at construction and never null, to each HTTP request
 * that WebClient makes.
 */
namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;
    using System.Net;

    /// <summary>
    /// Web client that sends the cookies of one container with each request.
    /// </summary>
    public class WebClientEx : WebClient
    {
        private readonly CookieContainer _cookieContainer;

        public WebClientEx(CookieContainer cookieContainer)
        {
            this._cookieContainer = cookieContainer ?? throw new ArgumentNullException(nameof(cookieContainer));
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            // Only HTTP requests get the container; other requests are returned unchanged.
            if (request is HttpWebRequest httpRequest)
            {
                httpRequest.CookieContainer = this._cookieContainer;
            }

            return request;
        }
    }
}
