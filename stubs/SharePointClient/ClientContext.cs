// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System;
using System.Net;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// A context on one web, with the web and its site collection as roots of every query.
	/// </summary>
	public class ClientContext : ClientRuntimeContext
	{
		private Web web;
		private Site site;

		public ClientContext(Uri webFullUrl) : base(webFullUrl?.AbsoluteUri)
		{
		}

		public Web Web => web ?? (web = new Web(this, ObjectPath.Property(null, nameof(Web))));

		public Site Site => site ?? (site = new Site(this, ObjectPath.Property(null, nameof(Site))));

		public ClientAuthenticationMode AuthenticationMode { get; set; }

		public FormsAuthenticationLoginInfo FormsAuthenticationLoginInfo { get; set; }

		/// <summary>
		/// Gives the request a cookie container and the context's credentials. The forms sign-in of
		/// <see cref="ClientAuthenticationMode.FormsAuthentication"/> is a sign-in service that is not
		/// rebuilt: it adds no cookies, which callers take as a failed forms login.
		/// </summary>
		public static void SetupRequestCredential(ClientRuntimeContext context, HttpWebRequest request)
		{
			request.CookieContainer = request.CookieContainer ?? new CookieContainer();
			if (context.Credentials != null)
				request.Credentials = context.Credentials;
		}
	}
}
