/*
 * Treats every SoapException as retriable, with no wait hint, and wraps it in a SoapErrorException
 * that carries the detail's error text.
 */
using FenmeBex.Network;
using System;
using System.Web.Services.Protocols;

namespace FenmeBex.SharePoint.SharePointWebServices
{

	/// <summary>
	/// Provides implementatione of <see cref="IRetryErrorSupport"/> for SharePoint SOAP services.
	/// </summary>
	internal class SoapRetryErrorSupport : IRetryErrorSupport
	{
		public int GetMinimalWaitInterval(Exception error)
		{
			return 0;
		}

		public bool IsRetrySupported(Exception error)
		{
			if (error is SoapException)
			{
				return true;
			}

			return false;
		}

		public bool WrapException(Exception error, out Exception customError)
		{
			// SoapErrorException is itself a SoapException, so it is excluded here to avoid
			// wrapping it a second time.
			if (error is SoapException e && !(e is SoapErrorException))
			{
				customError = new SoapErrorException(e);
				return true;
			}

			customError = null;
			return false;
		}
	}
}
