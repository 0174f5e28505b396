/*
 * Wraps a web's sites.asmx service through the internal SitesSoapClient, which gets its URL,
 * timeout and sign-in from the context. The public class keeps both the context and that client,
 * asks for a form digest of the context's own web, and disposes the client when it is disposed.
 * FormDigestInformation is the reply, deserialized in the SharePoint SOAP namespace.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.WebServiceWrappers
{
	/// <summary>
	/// The web's /_vti_bin/sites.asmx. A 401 or 403 comes out as WebException.
	/// </summary>
	public class SitesWebService : IDisposable
	{
		private readonly ClientContextEx context;
		private readonly SitesSoapClient client;

		public SitesWebService(ClientContextEx context)
		{
			this.context = context;
			this.client = new SitesSoapClient(context);
		}

		/// <summary>
		/// A new form digest of the context's web (also a check that the web's services answer).
		/// </summary>
		public FormDigestInformation GetUpdatedFormDigestInformation()
		{
			// Passes the context's own URL, so the digest is for the same web the client was built
			// against.
			return this.client.GetUpdatedFormDigestInformation(this.context.Url);
		}

		public void Dispose()
		{
			this.client.Dispose();
		}
	}

	[WebServiceBinding(Name = "SitesSoap", Namespace = SoapNamespace)]
	internal class SitesSoapClient : SharePointSoapClient
	{
		public SitesSoapClient(ClientContextEx context) : base(context, "sites.asmx")
		{
		}

		[SoapDocumentMethod(SoapNamespace + "GetUpdatedFormDigestInformation", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace)]
		public FormDigestInformation GetUpdatedFormDigestInformation(string url)
		{
			// Invoke returns the response's values, and element 0 is the method's return value,
			// deserialized as FormDigestInformation.
			return (FormDigestInformation)this.Invoke("GetUpdatedFormDigestInformation", new object[] { url })[0];
		}
	}

	[XmlType(Namespace = SharePointSoapClient.SoapNamespace)]
	public class FormDigestInformation
	{
		public string DigestValue { get; set; }

		public int TimeoutSeconds { get; set; }

		public string WebFullUrl { get; set; }

		public string LibraryVersion { get; set; }
	}
}
