using System;

namespace FenmeBex.Network
{
	/// <summary>
	/// A retriable error that still failed after the retries.
	/// </summary>
	public class RetriableNetworkException : Exception
	{
		public RetriableNetworkException(string message, Exception innerException) : base(message, innerException)
		{ }
	}
}
