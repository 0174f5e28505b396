/*
 * Declares the subsites child view of a site node, which is refilled from a sequence of Subsite
 * values.
 */
using System.Collections.Generic;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;

namespace FenmeBex.WorkflowMigrator
{
    public interface INodeSubsitesView : INodeSiteChildView, IExportListView
    {
        void UpdateSubsites(IEnumerable<Subsite> items);
    }
}
