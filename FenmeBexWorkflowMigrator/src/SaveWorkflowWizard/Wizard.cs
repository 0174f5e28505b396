/*
 * Sets up the workflow download wizard. It stores the source site and the chosen workflows, opens
 * a log file in the configured folder, and writes the start and the product version to it. It then
 * builds four pages and adds them in the order welcome, target file, summary and actions. Filename
 * and SuggestedFilename hold no state of their own and pass through to the target-file page, so
 * other pages read the chosen file through the wizard. The actions page gets the same log file and
 * has its back button turned off.
 */
using FenmeBex.DesktopConsole.Wizard;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.MigrateWizard;

namespace FenmeBex.WorkflowMigrator.SaveWorkflowWizard
{
    internal sealed class Wizard : ConsoleWizard
    {
        public Wizard(MigratorConsole console, NodeSite sourceSite, WorkflowItemBase[] workflows)
            : base(console.Window.Handle)
        {
            Image = Properties.Resources.ImgListDownload32;
            Text = Properties.Resources.StrDownloadWorkflowButton + " " + Properties.Resources.StrWizard;
            FinishButtonText = Properties.Resources.StrFinish;
            CancelMessage = Properties.Resources.StrCancelWizard;

            SourceSite = sourceSite;
            SourceWorkflows = workflows;

            LogFile = new LogFile(MigratorConfig.Default.LogFolderPath, Globals.MigratorWizardLogFileName, LogLevel.Info);
            LogFile.Write(LogLevel.Info, Properties.Resources.StrWizardStarted, Text);
            LogFile.Write(LogLevel.Info, Properties.Resources.StrVersion, Globals.GetProductVersion().ToString(3));

            PageWelcome = new PageWelcome(this);
            PageTargetFile = new PageTargetFile(this, Properties.Resources.StrPackageWorkflowFilter);
            PageSummary = new PageSummary(this);
            PageActions = new PageActions(this, Properties.Resources.StrDownloadWorkflowButton, Properties.Resources.StrSaveWizardActions, LogFile) { EnableBackButton = false };

            AddPage(PageWelcome);
            AddPage(PageTargetFile);
            AddPage(PageSummary);
            AddPage(PageActions);
        }

        public NodeSite SourceSite { get; }
        /// <summary>
        /// Read from SourceSite on each access rather than copied at construction.
        /// </summary>
        public string SourceSiteUrl => SourceSite.Url;
        public WorkflowItemBase[] SourceWorkflows { get; }

        public string Filename { get => PageTargetFile.Filename; set => PageTargetFile.Filename = value; }
        public string SuggestedFilename { get => PageTargetFile.SuggestedFilename; set => PageTargetFile.SuggestedFilename = value; }

        public LogFile LogFile { get; }

        public PageWelcome PageWelcome { get; }
        public PageTargetFile PageTargetFile { get; }
        public PageSummary PageSummary { get; }
        public PageActions PageActions { get; }
    }
}
