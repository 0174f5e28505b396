/*
 * Builds one composite retry policy from the SharePoint CSOM, SOAP and common network error
 * supports, in that list order.
 */
using FenmeBex.Network;
using FenmeBex.SharePoint.SharePointWebServices;
using System.Collections.Generic;

namespace FenmeBex.SharePoint.Common
{
	public class RetrySupportFactory : IRetryErrorSupportFactory
	{
		public IRetryErrorSupport Create()
		{
			var retrySupports = new List<IRetryErrorSupport>
			{
				new SharePointRetryErrorSupport(),
				new SoapRetryErrorSupport(),
				new CommonNetworkRetryErrorSupport()
			};
			return new CompositeRetryErrorSupport(retrySupports);
		}
	}
}
