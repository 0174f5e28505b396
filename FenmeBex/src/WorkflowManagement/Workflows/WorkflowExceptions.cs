using System;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// The target already has a workflow named <see cref="MigrationItemAlreadyExistsException.Title"/> and the options say to ask.
	/// </summary>
	public class WorkflowAlreadyExistsException : MigrationItemAlreadyExistsException
	{
		public WorkflowAlreadyExistsException(MigrationItem item, string title) : base(item, title)
		{ }
	}

	/// <summary>
	/// The target could not compile or publish the workflow; the message holds the server's errors.
	/// </summary>
	public class WorkflowPublishException : Exception
	{
		public WorkflowPublishException(string message, Exception inner = null) : base(message, inner)
		{ }
	}
}
