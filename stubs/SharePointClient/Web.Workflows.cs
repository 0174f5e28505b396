// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the web's workflows of the 2010 platform.
using Microsoft.SharePoint.Client.Workflow;

namespace Microsoft.SharePoint.Client
{
	public partial class Web
	{
		/// <summary>
		/// The published declarative workflows.
		/// </summary>
		public WorkflowTemplateCollection WorkflowTemplates => GetChild(nameof(WorkflowTemplates), (c, p) => new WorkflowTemplateCollection(c, p));

		/// <summary>
		/// Every association of the web: with the web itself, and (ListTitle set) with its lists.
		/// </summary>
		public WorkflowAssociationCollection WorkflowAssociations => GetChild(nameof(WorkflowAssociations), (c, p) => new WorkflowAssociationCollection(c, p));
	}
}
