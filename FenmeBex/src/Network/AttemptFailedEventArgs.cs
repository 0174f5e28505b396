using System;

namespace FenmeBex.Network
{
	/// <summary>
	/// Raised after each failed attempt; clearing <see cref="ContinueNextRetries"/> stops the retries.
	/// </summary>
	public class AttemptFailedEventArgs : EventArgs
	{
		public AttemptFailedEventArgs(Exception error, int attempt)
		{
			this.Error = error;
			this.Attempt = attempt;
		}

		public Exception Error { get; }

		public int Attempt { get; }

		public bool ContinueNextRetries { get; set; } = true;
	}
}
