using System;
using System.IO;
using System.Net;

namespace FenmeBex.Network
{
	/// <summary>
	/// Provides implementation of <see cref="IRetryErrorSupport"/> for common network issues.
	/// </summary>
	public class CommonNetworkRetryErrorSupport : IRetryErrorSupport
	{
		public CommonNetworkRetryErrorSupport()
		{ }

		public virtual int GetMinimalWaitInterval(Exception error)
		{
			if (error is WebException ex)
			{
				if (ex.Response is HttpWebResponse response)
				{
					try
					{
						// Any missing, non-numeric or date-form header throws here and the catch
						// falls back to 0.
						int result = int.Parse(response.Headers["Retry-After"]);
						// Values up to 300 are taken as seconds, e.g. "120" becomes 120000 ms;
						// larger values are kept as milliseconds.
						if (result <= 300) { result *= 1000; }
						// Results outside 0 to 300000 ms are ignored, so the formula delay decides
						// instead.
						if (this.IsValidInterval(result))
						{
							return result;
						}
					}
					catch { }
				}
			}
			return 0;
		}

		public virtual bool IsRetrySupported(Exception error)
		{
			if (error is WebException ex)
			{
				switch (ex.Status)
				{
					case WebExceptionStatus.NameResolutionFailure:
					case WebExceptionStatus.ConnectFailure:
					case WebExceptionStatus.ReceiveFailure:
					case WebExceptionStatus.SendFailure:
					case WebExceptionStatus.ConnectionClosed:
					case WebExceptionStatus.KeepAliveFailure:
					case WebExceptionStatus.Timeout:
						return true;
					default:
						// HTTP status is checked only when the transport status itself was not a
						// connection-level failure.
						if (ex.Response is HttpWebResponse response)
						{
							switch (response.StatusCode)
							{
								// 429 is cast from its number because the enum member does not
								// exist in this framework version.
								case (HttpStatusCode)429: // HttpStatusCode.TooManyRequests is is not available in .NET 4.5.2
								case HttpStatusCode.InternalServerError:
								case HttpStatusCode.ServiceUnavailable:
								case HttpStatusCode.GatewayTimeout:
									return true;
							}
						}
						break;
				}
				// A WebException is also an InvalidOperationException; only the cases above are retried.
				return false;
			}

			// The connection was forcibly closed by the target host.
			if (error is IOException)
			{
				return true;
			}

			// The underlying connection was closed: A connection that was expected to be kept alive was closed by the server.
			if (error is InvalidOperationException)
			{
				return true;
			}

			return false;
		}

		public virtual bool WrapException(Exception error, out Exception customError)
		{
			// Only retriable errors are wrapped; others keep their original type when rethrown.
			if (this.IsRetrySupported(error))
			{
				customError = new RetriableNetworkException(error.Message, error);
				return true;
			}

			customError = null;
			return false;
		}

		protected bool IsValidInterval(int interval)
		{
			// Upper bound is five minutes in milliseconds.
			return interval >= 0 && interval <= 300000;
		}
	}
}
