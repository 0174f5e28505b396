using System;

namespace FenmeBex.WorkflowManagement
{
	/// <summary>
	/// Raised after each item or file; a handler sets <see cref="StopProcessing"/> to end the run quietly.
	/// </summary>
	public class ItemProcessedEventArgs : EventArgs
	{
		public ItemProcessedEventArgs(int itemsProcessed)
		{
			this.ItemsProcessed = itemsProcessed;
		}

		public int ItemsProcessed { get; }

		public bool StopProcessing { get; set; }
	}
}
