/*
 * Exposes the view's ExportData, the same type IExportFormat.Save writes out.
 */
namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    public interface IExportListView
    {
        ExportData ExportData { get; }
    }
}
