using System;

namespace FenmeBex.WorkflowManagement
{
	/// <summary>
	/// The target already has an item named <see cref="Title"/> and the options say to ask.
	/// </summary>
	public class MigrationItemAlreadyExistsException : Exception
	{
		public MigrationItemAlreadyExistsException(MigrationItem item, string title)
			: base(string.Format("The item '{0}' already exists.", title))
		{
			this.Item = item;
			this.Title = title;
		}

		public MigrationItem Item { get; }

		public string Title { get; }
	}
}
