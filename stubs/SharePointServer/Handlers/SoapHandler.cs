// The stand-in SharePoint server (these machines have no SharePoint): the SOAP web services (.asmx).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;

namespace SharePointServer.Handlers
{
	/// <summary>
	/// SOAP 1.1 operations of {web}/_vti_bin/NAME.asmx, chosen by the SOAPAction header; the request
	/// body is read only by the operations that take arguments. Each operation gives the XML inside its Result element.
	/// </summary>
	internal static class SoapHandler
	{
		public const int FormDigestTimeoutSeconds = 1800;
		private const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

		private static readonly Dictionary<string, Func<ServerRequest, string>> Operations =
			new Dictionary<string, Func<ServerRequest, string>>(StringComparer.OrdinalIgnoreCase)
			{
				["sites.asmx/GetUpdatedFormDigestInformation"] = FormDigestInformation,
				["authentication.asmx/Mode"] = request => "Windows",
				["webpartpages.asmx/ValidateWorkflowMarkupAndCreateSupportObjects"] = WebPartPagesHandler.ValidateWorkflowMarkup,
				["webpartpages.asmx/AssociateWorkflowMarkup"] = WebPartPagesHandler.AssociateWorkflowMarkup,
			};

		public static void Handle(ServerRequest request)
		{
			string action = (request.Http.Request.Headers["SOAPAction"] ?? "").Trim('"');
			string operation = action.Substring(action.LastIndexOf('/') + 1);
			string service = request.Endpoint.Substring(request.Endpoint.LastIndexOf('/') + 1);
			if (!Operations.TryGetValue(service + "/" + operation, out var answer))
			{
				request.Reply(404, "text/plain", $"{service} has no operation '{operation}' here.");
				return;
			}
			request.Reply(200, "text/xml; charset=utf-8",
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
				+ $"<{operation}Response xmlns=\"{SoapNamespace}\"><{operation}Result>{answer(request)}</{operation}Result></{operation}Response>"
				+ "</soap:Body></soap:Envelope>");
		}

		/// <summary>
		/// A digest in the usual shape, "0x" hex "," time. The stand-in checks none.
		/// </summary>
		public static string NewFormDigest()
		{
			return "0x" + Guid.NewGuid().ToString("N").ToUpperInvariant() + "," + DateTime.UtcNow.ToString("dd MMM yyyy HH:mm:ss -0000", CultureInfo.InvariantCulture);
		}

		private static string FormDigestInformation(ServerRequest request)
		{
			return $"<DigestValue>{NewFormDigest()}</DigestValue><TimeoutSeconds>{FormDigestTimeoutSeconds}</TimeoutSeconds>"
				+ $"<WebFullUrl>{SecurityElement.Escape(request.Authority + request.WebUrl)}</WebFullUrl>"
				+ $"<LibraryVersion>{request.Farm.Config.LibraryVersion}</LibraryVersion><SupportedSchemaVersions>14.0.0.0,15.0.0.0</SupportedSchemaVersions>";
		}
	}
}
