/*
 * Declares the lists child view of a site node: it is filled with ListItem values, exposes all and
 * selected ones, redraws them, and toggles hidden lists.
 */
using System.Collections.Generic;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;


namespace FenmeBex.WorkflowMigrator
{
    public interface INodeListsView : INodeSiteChildView, IExportListView
    {
        IEnumerable<ListItem> AllLists { get; }

        IEnumerable<ListItem> SelectedLists { get; }

        void RedrawItems();

        void UpdateLists(IEnumerable<ListItem> items);

        bool ShowHiddenLists { get; set; }
    }
}
