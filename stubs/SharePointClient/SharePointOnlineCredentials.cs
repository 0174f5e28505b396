// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// a stand-in for the Office 365 sign-in, which is not rebuilt and never goes online.
using System;
using System.Security;

namespace Microsoft.SharePoint.Client
{
	public class SharePointOnlineCredentials
	{
		public SharePointOnlineCredentials(string username, SecureString password)
		{
			UserName = username;
		}

		public string UserName { get; }

		/// <summary>
		/// No Office 365 sign-in is made, so there is never a cookie: callers take null as a failed login.
		/// </summary>
		public string GetAuthenticationCookie(Uri url)
		{
			return null;
		}
	}
}
