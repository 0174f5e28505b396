using System;
using System.Web.Services.Protocols;
using System.Xml;

namespace FenmeBex.SharePoint.SharePointWebServices
{
	public static class SoapExceptionExtension
	{
		public static readonly string SoapNamespaceUri = @"http://schemas.microsoft.com/sharepoint/soap/";

		/// <summary>
		/// An extension method to get an error message from soap exception.
		/// The error message can be empty.
		/// This method will never return <c>null</c>.
		/// </summary>
		/// <param name="exception">The exception</param>
		/// <returns>The error message or empty message (<see cref="string.Empty"/>).</returns>
		public static string GetErrorText(this SoapException exception)
		{
			if (exception == null) { throw new ArgumentNullException(nameof(exception)); }
			// No detail element means no text, never null.
			if (exception.Detail == null) { return String.Empty; }

			try
			{
				// The search runs over the whole owning document, not only the detail node.
				var xDoc = exception.Detail.OwnerDocument;

				XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
				nsmgr.AddNamespace("soap", SoapNamespaceUri);

				// An errorstring element in the SharePoint SOAP namespace takes precedence over
				// the raw detail text.
				XmlNode errorStringElement = xDoc.SelectSingleNode("//soap:errorstring", nsmgr);
				if (errorStringElement != null)
				{
					return errorStringElement.InnerText;
				}
				else
				{
					return exception.Detail.InnerText;
				}
			}
			catch (Exception) { }
			return String.Empty;
		}
	}
}
