using FenmeBex.Migrator.UI.Model.Workflows;
using FenmeBex.WorkflowManagement.Workflows;
using System.Linq;

namespace FenmeBex.WorkflowMigrator.UI
{
    /// <summary>
    /// Representation of the workflow installed in the SharePoint.
    /// This is basically the view-model associated with the SharePoint workflow.
    /// </summary>
    public class NodeWorkflowModel : WorkflowModel
    {
        /// <summary>
        /// Item this model is adapted from.
        /// </summary>
        public WorkflowItemBase WorkflowItem { get; set; }
    }
}
