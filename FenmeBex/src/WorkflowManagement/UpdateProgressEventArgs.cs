using System;

namespace FenmeBex.WorkflowManagement
{
	public class UpdateProgressEventArgs : EventArgs
	{
		public UpdateProgressEventArgs(int percentDone) : this(percentDone, null)
		{ }

		public UpdateProgressEventArgs(int percentDone, string message)
		{
			// Callers feed the value straight into a progress bar, so it stays within 0..100.
			this.PercentDone = Math.Max(0, Math.Min(100, percentDone));
			this.Message = message;
		}

		public int PercentDone { get; }

		public string Message { get; }
	}
}
