/*
 * Copies a SoapException, using its detail error text as the message and keeping it as the inner
 * exception.
 */
using System.Web.Services.Protocols;

namespace FenmeBex.SharePoint.SharePointWebServices
{
	public class SoapErrorException : SoapException
	{
		public SoapErrorException(SoapException exception): base(exception.GetErrorText(), exception.Code, exception.Actor, exception)
		{ }
	}
}
