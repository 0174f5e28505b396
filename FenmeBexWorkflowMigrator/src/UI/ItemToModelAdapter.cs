using FenmeBex.Migrator.UI.Model.ContentTypes;
using FenmeBex.Migrator.UI.Model.Lists;
using FenmeBex.Migrator.UI.Model.Users;
using FenmeBex.Migrator.UI.Model.Workflows;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Workflows;
using System;

namespace FenmeBex.WorkflowMigrator.UI
{
    /// <summary>
    /// Internal adapter to convert SharePoint-related items to the corresponding view-models.
    /// </summary>
    public static class ItemToModelAdapter
    {
        /// <summary>
        /// Returns object, not the model type. A content type without a parent shows the
        /// not-available text as parent name.
        /// </summary>
        internal static object Map(ContentTypeItem item)
        {
            return new NodeContentTypeModel()
            {
                Item = item,
                Id = item.ContentTypeId,
                Title = item.Title,
                Group = item.Group,
                ParentContentTypeName = item.Parent?.Title ?? Properties.Resources.StrNA,
                Source = item.SourcePath,
                Description = item.Description
            };
        }

        /// <summary>
        /// Converts workflow item into item to be rendered in the workflow tree.
        /// </summary>
        /// <param name="item">Workflow item.</param>
        /// <returns>Tree node.</returns>
        public static NodeWorkflowModel Map(WorkflowItemBase item)
        {
            // ModifiedBy must not be null, or this throws NullReferenceException.
            return new NodeWorkflowModel
            {
                WorkflowItem = item,
                Id = item.Id,
                Title = item.Title,
                WorkflowType = item.WorkflowType,
                ModifiedBy = new Principal()
                {
                    Title = item.ModifiedBy.DisplayName,
                    LoginName = item.ModifiedBy.LoginName
                },
                Created = item.TimeCreated,
                Modified = item.TimeLastModified,
                Platform = Map(item.Platform),
                HasFenmeBexActions = item.HasFenmeBexWorkflowActions,
                HasCustomActions = item.HasCustomWorkflowActions
            };
        }

        /// <summary>
        /// Converts workflow kind to the workflow engine.
        /// </summary>
        /// <param name="kind">Workflow kind.</param>
        /// <returns>Workflow engine.</returns>
        public static WorkflowEngine Map(WorkflowEngineKind kind)
        {
            switch (kind)
            {
                case WorkflowEngineKind.SharePoint2007: return WorkflowEngine.SharePoint2007;
                case WorkflowEngineKind.SharePoint2010: return WorkflowEngine.SharePoint2010;
                // A new WorkflowEngineKind value needs a case here, otherwise mapping any workflow
                // of that kind throws.
                default: throw new ArgumentOutOfRangeException("kind");
            }
        }

        /// <summary>
        /// Converts list item into item to be rendered in the list tree.
        /// </summary>
        /// <param name="item">List item.</param>
        /// <returns>Tree node.</returns>
        public static NodeListModel Map(ListItem item)
        {
            // Values are copied at mapping time. Later changes to the item are reachable only
            // through Item.
            return new NodeListModel
            {
                Item = item,
                Id = item.Id,
                Title = item.Title,
                ListType = item.Type,
                Modified = item.TimeLastModified,
                ItemCount = item.ItemCount,
                Description = item.Description,
                Hidden = item.Hidden
            };
        }
    }
}
