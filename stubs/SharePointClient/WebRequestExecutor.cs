// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System;
using System.Net;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// The HTTP request that carries a query.
	/// </summary>
	public class WebRequestExecutor
	{
		internal WebRequestExecutor(HttpWebRequest request)
		{
			WebRequest = request;
		}

		public HttpWebRequest WebRequest { get; }

		public WebHeaderCollection RequestHeaders => WebRequest.Headers;
	}

	public class WebRequestEventArgs : EventArgs
	{
		internal WebRequestEventArgs(WebRequestExecutor executor)
		{
			WebRequestExecutor = executor;
		}

		public WebRequestExecutor WebRequestExecutor { get; }
	}
}
