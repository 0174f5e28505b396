/*
 * Declares the content-types child view of a site node: it is filled with ContentTypeItem values
 * and reports which of them are selected.
 */
using System.Collections.Generic;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;

namespace FenmeBex.WorkflowMigrator
{
    public interface INodeContentTypesView : INodeSiteChildView, IExportListView
    {
        IEnumerable<ContentTypeItem> SelectedContentTypes { get; }
        void UpdateContentTypes(IEnumerable<ContentTypeItem> items);
    }
}
