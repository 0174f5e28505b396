using System.Diagnostics;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// Where the workflow services write what they find.
	/// </summary>
	public interface ILogWriter
	{
		void Write(string message);
	}

	/// <summary>
	/// Writes to the trace listeners of the process.
	/// </summary>
	public class TraceLogWriter : ILogWriter
	{
		public void Write(string message)
		{
			Trace.WriteLine(message, "Workflows");
		}
	}
}
