/*
 * Two-page export wizard together with the source-site record it carries. The constructor stores
 * the site, list type and data to export, then creates and adds the format page and the progress
 * page in that order. The pages share state through this object: PageWelcome sets ExportFormat and
 * ExportPath, and PageProgress reads them to run the save.
 */
using System;
using FenmeBex.DesktopConsole;
using FenmeBex.DesktopConsole.Wizard;
using FenmeBex.WorkflowManagement;
using PelriRia.ExchangeSearch.Controls;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    /// <summary>
    /// Title and URL of the site the exported list came from; both are required, and
    /// HtmlExportFormat writes them into its source link.
    /// </summary>
    public class SourceSite
    {
        public SourceSite(string title, string url)
        {
            Title = title ?? throw new ArgumentNullException(nameof(title));
            Url = url ?? throw new ArgumentNullException(nameof(url));
        }

        public string Title { get; }
        public string Url { get; }
    }

    public class Wizard : ConsoleWizard
    {
        /// <summary>
        /// Creates no pages and leaves all state unset.
        /// </summary>
        public Wizard()
        {
        }

        public Wizard(MigratorConsole console, SourceSite site, NodeSiteType type, ExportData exportData)
            : base(console.Window.Handle)
        {
            Image = Properties.Resources.ImgListDownload32;
            Text = $"{Properties.Resources.StrExportList} {Properties.Resources.StrWizard}";
            FinishButtonText = Properties.Resources.StrFinish;
            CancelMessage = Properties.Resources.StrCancelWizard;

            SourceSite = site ?? throw new ArgumentNullException(nameof(site));
            ExportedListType = type;
            ExportData = exportData ?? throw new ArgumentNullException(nameof(exportData));

            // Pages are built after SourceSite, ExportedListType and ExportData are set, because
            // PageWelcome's constructor reads them.
            PageWelcome = new PageWelcome(this);
            PageProgress = new PageProgress(this);

            AddPage(PageWelcome);
            AddPage(PageProgress);
        }

        public PageWelcome PageWelcome { get; }
        public PageProgress PageProgress { get; }
        /// <summary>
        /// Left unset here until PageWelcome selects a format and a path.
        /// </summary>
        public IExportFormat ExportFormat { get; set; }
        public string ExportPath { get; set; }
        public SourceSite SourceSite { get; }
        public NodeSiteType ExportedListType { get; }
        public ExportData ExportData { get; }
    }
}
