/*
 * Declares the workflows child view: it is filled with workflow items, returns the selected ones,
 * and holds a default history list identified by a Guid.
 */
using System.Collections.Generic;
using System;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;

namespace FenmeBex.WorkflowMigrator
{
    public interface INodeWorkflowsView : INodeSiteChildView, IExportListView
    {
        IEnumerable<WorkflowItemBase> SelectedWorkflows { get; }

        void UpdateWorkflowsList(IEnumerable<WorkflowItemBase> items);
        Guid DefaultHistoryList { get; set; }
    }
}
