using System;
using System.Net;
using System.Web.Services.Protocols;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth.Extensions;

namespace FenmeBex.WorkflowManagement.WebServiceWrappers
{
	/// <summary>
	/// Base of the clients of a web's SOAP services (/_vti_bin/NAME.asmx): every request goes to the
	/// context's web and is signed in as the context is.
	/// </summary>
	public abstract class SharePointSoapClient : SoapHttpClientProtocol
	{
		public const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

		private readonly ClientContextEx context;

		protected SharePointSoapClient(ClientContextEx context, string serviceName)
		{
			this.context = context ?? throw new ArgumentNullException(nameof(context));
			this.Url = context.Url.TrimEnd('/') + "/_vti_bin/" + serviceName;
			this.Timeout = context.RequestTimeout;
		}

		protected override WebRequest GetWebRequest(Uri uri)
		{
			var request = (HttpWebRequest)base.GetWebRequest(uri);
			request.SetAuthentication(this.context);
			return request;
		}
	}
}
