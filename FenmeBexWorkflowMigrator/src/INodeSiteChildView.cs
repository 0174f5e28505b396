/*
 * Shared contract for the views below a site node: besides its content, each can show or hide an
 * alert with optional details and a progress indicator driven by an integer and optional message,
 * update its site header, and show its controls.
 */
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;

namespace FenmeBex.WorkflowMigrator
{
    public interface INodeSiteChildView : DesktopConsole.INodeView, IExportListView
    {
        bool IsErrorMessageVisible { get; }
        void ShowAlertMessage(string message);
        void ShowAlertMessage(string message, string details);
        void HideAlertMessage();
        void ShowProgress(string message);
        void UpdateProgress(int progress);
        void UpdateProgress(int progress, string message);
        void HideProgress();
        void UpdateHeader(string nodeSiteTitle, SiteInformation siteInfo);
        void ShowControls(bool show);
        void OnSelectionChanged();
    }
}
