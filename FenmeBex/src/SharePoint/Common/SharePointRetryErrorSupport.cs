/*
 * Classifies CSOM ServerException errors by server error code: the listed codes are retriable,
 * while any other code and any non-server error are not. It never gives a wait hint.
 */
using FenmeBex.Network;
using Microsoft.SharePoint.Client;
using System;

namespace FenmeBex.SharePoint.Common
{
	/// <summary>
	/// Provides implementation of <see cref="IRetryErrorSupport"/> for SharePoint CSOM.
	/// </summary>
	public sealed class SharePointRetryErrorSupport : IRetryErrorSupport
	{
		public SharePointRetryErrorSupport()
		{ }

		public int GetMinimalWaitInterval(Exception error)
		{
			return 0;
		}

		public bool IsRetrySupported(Exception error)
		{
			if (error is ServerException serverException)
			{
				return this.IsRetriableServerException(serverException);
			}

			return false;
		}

		private bool IsRetriableServerException(ServerException serverException)
		{
			switch (serverException.ServerErrorCode)
			{
				case -2147024860:
				case -2146233083:
				case -2130575339:
				case -2130575305:
				case -2130575223:
				case -2130246326:
					return true;
			}
			return false;
		}

		public bool WrapException(Exception error, out Exception customError)
		{
			customError = null;

			// The checks below run in order, and a later match overwrites an earlier customError.
			if (error is ServerException serverException)
			{
				if (error.Message == TooManyResourcesException.TooManyResourcesMessage)
				{
					customError = new TooManyResourcesException(serverException);
				}

				// The null check keeps StartsWith from throwing on a missing message.
				if (error.Message != null && error.Message.StartsWith(TooManyResourcesException.RequestTooBig))
				{
					customError = new TooManyResourcesException(serverException);
				}

				if (this.IsRetriableServerException(serverException))
				{
					customError = new RetriableContextException(serverException);
				}
			}

			// IsRetrySupported matches the same codes as the check above, so a retriable server
			// error always ends up as a RetriableNetworkException, replacing the
			// RetriableContextException.
			if (this.IsRetrySupported(error))
			{
				customError = new RetriableNetworkException(error.Message, error);
			}

			if (customError != null) { return true; }

			return false;
		}
	}
}
