/*
 * Carries a single text message to log event handlers, unchanged.
 */
using System;

namespace FenmeBex.WorkflowManagement
{
	public class LogMessageEventArgs : EventArgs
	{
		public LogMessageEventArgs(string message)
		{
			this.Message = message;
		}

		public string Message { get; }
	}
}
