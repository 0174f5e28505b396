using System.Collections.Generic;
using FenmeBex.WorkflowManagement.Workflows;

namespace FenmeBex.WorkflowManagement.Lists
{
	public partial class ListItem
	{
		/// <summary>
		/// The workflows associated with the source list: its list workflows and the reusable ones
		/// associated with it, and the 2013 workflows subscribed to it. None for a list read from a package.
		/// </summary>
		public IEnumerable<WorkflowItemBase> GetAssociatedWorkflows()
		{
			var result = new List<WorkflowItemBase>();
			if (this.Context != null)
			{
				result.AddRange(WorkflowManager.Read(this.Context, null, this.Title));
				result.AddRange(WorkflowManager13.Read(this.Context, null, this.Id));
			}
			return result;
		}
	}
}
