using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Principal;
using Microsoft.SharePoint.Client;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using System.Net;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Empty namespace keeps the root element unqualified, so Deserialize can read nodes taken out
    /// of a larger project document.
    /// </summary>
    [XmlRoot(Namespace = "")]
    public class SiteInformation
    {
        #region Constructors

        /// <summary>
        /// Needed by XmlSerializer.
        /// </summary>
        public SiteInformation()
        {
        }

        public SiteInformation(string siteUrl)
        {
            Url = siteUrl;
        }

        /// <summary>
        /// Makes one batched round trip to the server, then reads the loaded values; reading any
        /// property before Execute would throw, since it is not yet loaded.
        /// </summary>
        public SiteInformation(ClientContextEx context)
        {
            context.Execute(() =>
            {
                context.Load(context.Web);
                context.Load(context.Web.CurrentUser);
                context.Load(context.Site);
                // Usage is not part of the default Site load, so it is requested explicitly.
                context.Load(context.Site, s => s.Usage);
            });
            Url = context.Url;
            // Keeps three parts of the version, for example 16.0.4327.1000 becomes 16.0.4327.
            SharePointVersion = context.ServerVersion.ToString(3);
            var web = context.Web;
            Title = web.Title;
            Description = web.Description;
            Username = web.CurrentUser.Title;
            Created = web.Created;

            var site = context.Site;
            StorageUsed = site.Usage.Storage;
            // The server returns a fraction; for example 0.375 becomes 37. The cast truncates
            // rather than rounds.
            StoragePercentageUsed = (int)(site.Usage.StoragePercentageUsed * 100);

            // The Server header is extra information; any failure leaves ServerVersion null
            // instead of failing the whole load.
            try
            {
                ServerVersion = GetWebServerVersion(context);
            }
            catch
            { }
        }

        #endregion

        #region Properties

        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Current user name.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// URL of the web.
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// SharePoint version (Online or On premise, 2013/2016 etc...)
        /// </summary>
        public string SharePointVersion { get; set; }
        /// <summary>
        /// SharePoint server version according to server response.
        /// </summary>
        public string ServerVersion { get; set; }
        /// <summary>
        /// Size of storage used on the site.
        /// </summary>
        public long StorageUsed { get; set; }
        /// <summary>
        /// Percentage of the storage used on the site.
        /// </summary>
        public Int32 StoragePercentageUsed { get; set; }
        /// <summary>
        /// Date and time of creation of the site.
        /// </summary>
        public DateTime? Created { get; set; }

        #endregion

        #region Server Version

        /// <summary>
        /// Requests the web URL and reads the "Server" header of the response.
        /// </summary>
        /// <param name="context">Client context of the web.</param>
        /// <returns>Value of the "Server" response header.</returns>
        private static string GetWebServerVersion(ClientContextEx context)
        {
            // A plain HTTP GET outside the client object model, only to read the response headers.
            var request = (HttpWebRequest)WebRequest.Create(context.Url.TrimEnd('/'));
            request.Proxy = WebRequest.GetSystemWebProxy();
            request.Method = "GET";
            request.Headers.Add("Accept-Language: en-us, en;q=0.1");
            request.Headers.Add("Accept-encoding: gzip, deflate");
            // Impersonation lets the current Windows identity be used for Windows authentication
            // on the server.
            request.ImpersonationLevel = TokenImpersonationLevel.Impersonation;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.AllowAutoRedirect = true;
            // 25 seconds, in milliseconds.
            request.Timeout = 25000;
            // No keep-alive, so the connection is not held open after this single request.
            request.KeepAlive = false;

            // Without explicit credentials the logged-on Windows account is used.
            if (context.Credentials != null)
            {
                request.Credentials = context.Credentials;
            }
            else
            {
                request.UseDefaultCredentials = true;
            }

            // Copies the context cookies, for example claims authentication cookies, so the
            // request is authenticated the same way.
            if (context.Cookies != null)
            {
                request.CookieContainer = new CookieContainer();
                foreach (Cookie cookie in context.Cookies)
                {
                    request.CookieContainer.Add(cookie);
                }
            }

            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.Headers != null)
                    {
                        return response.Headers.Get("Server");
                    }
                }
            }
            catch (WebException ex)
            {
                // Error responses such as 401 or 403 still carry the Server header, so it is read
                // from them; a failure with no response is rethrown.
                if (ex.Response != null && ex.Response.Headers != null)
                {
                    using (ex.Response)
                        return ex.Response.Headers.Get("Server");
                }
                throw;
            }

            // Reached only when the response has no header collection.
            return string.Empty;
        }

        #endregion

        #region Xml Serialization

        private static XmlSerializer GetSerializer()
        {
            return new XmlSerializer(typeof(SiteInformation));
        }

        /// <summary>
        /// Serializes site information instance to the given XML writer instance.
        /// </summary>
        /// <param name="writer">Writer to serialize to.</param>
        public void Serialize(XmlWriter writer)
        {
            var serializer = GetSerializer();
            serializer.Serialize(writer, this);
        }

        /// <summary>
        /// Deserializes an XML node to a site information instance.
        /// </summary>
        /// <param name="node">XML node containing serialized site information</param>
        /// <returns>New site information instance.</returns>
        public static SiteInformation Deserialize(XmlNode node)
        {
            // Round-trips through UTF-8 bytes because XmlSerializer reads from a stream, not from
            // an XmlNode.
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(node.OuterXml)))
            {
                var serializer = GetSerializer();
                return (SiteInformation)serializer.Deserialize(ms);
            }
        }

        #endregion
    }
}
