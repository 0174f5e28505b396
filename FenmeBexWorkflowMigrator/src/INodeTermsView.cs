/*
 * Declares the terms child view: it is filled from term stores and returns the selected terms as
 * an array.
 */
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;


namespace FenmeBex.WorkflowMigrator
{
    public interface INodeTermsView : INodeSiteChildView, IExportListView
    {
        TermItem[] SelectedTerms { get; }

        void UpdateTerms(TermStore[] termStores);
    }
}
