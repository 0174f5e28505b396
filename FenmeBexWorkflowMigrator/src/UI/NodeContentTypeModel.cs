using FenmeBex.Migrator.UI.Model.ContentTypes;
using FenmeBex.WorkflowManagement.ContentTypes;

namespace FenmeBex.WorkflowMigrator.UI
{
    /// <summary>
    /// Representation of the content type.
    /// This is basically the view-model associated with the given SharePoint content type.
    /// </summary>
    public class NodeContentTypeModel : ContentTypeModel
    {
        /// <summary>
        /// Item this model is adapted from.
        /// </summary>
        public ContentTypeItem Item { get; set; }
    }
}
