using System;

namespace FenmeBex.Network
{
	/// <summary>
	/// Raised when the last attempt failed; setting <see cref="RetryQueryAgain"/> starts a new round of attempts.
	/// </summary>
	public class RetryLimitExceededEventArgs : EventArgs
	{
		public RetryLimitExceededEventArgs(Exception error, int attempt)
		{
			this.Error = error;
			this.Attempt = attempt;
		}

		public Exception Error { get; }

		public int Attempt { get; }

		public bool RetryQueryAgain { get; set; }
	}
}
