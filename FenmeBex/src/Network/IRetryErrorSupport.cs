using System;

namespace FenmeBex.Network
{
	/// <summary>
	/// Tells a retry handler which errors are retriable, how long to wait and how to surface them.
	/// </summary>
	public interface IRetryErrorSupport
	{
		/// <summary>
		/// The wait in milliseconds that the error asks for; 0 when it asks for none.
		/// </summary>
		int GetMinimalWaitInterval(Exception error);

		bool IsRetrySupported(Exception error);

		/// <summary>
		/// Gives the exception to throw instead of <paramref name="error"/>; false when it is thrown as it is.
		/// </summary>
		bool WrapException(Exception error, out Exception customError);
	}
}
