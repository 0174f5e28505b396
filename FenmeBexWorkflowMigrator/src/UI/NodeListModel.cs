using FenmeBex.Migrator.UI.Model.Lists;
using FenmeBex.WorkflowManagement.Lists;

namespace FenmeBex.WorkflowMigrator.UI
{
    /// <summary>
    /// Representation of the list.
    /// This is basically the view-model associated with the SharePoint list.
    /// </summary>
    public class NodeListModel : ListModel
    {
        /// <summary>
        /// Item this model is adapted from.
        /// </summary>
        public ListItem Item { get; set; }
    }
}
