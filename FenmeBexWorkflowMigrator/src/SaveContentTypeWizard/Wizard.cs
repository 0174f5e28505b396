/*
 * Sets up the content type save wizard. It stores the source site and the selected content types,
 * opens a log file and writes start and version entries, then builds four pages and adds them in
 * the order they are shown: welcome, target file, summary and actions. The filename properties
 * keep no state of their own; they forward to the target-file page, which the summary page reads
 * when building its save action.
 */
using System.Diagnostics.CodeAnalysis;
using FenmeBex.DesktopConsole;
using FenmeBex.DesktopConsole.Wizard;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.Extension;
using FenmeBex.WorkflowMigrator.SaveWizard;
using FenmeBex.WorkflowMigrator.MigrateWizard;

namespace FenmeBex.WorkflowMigrator.SaveContentTypeWizard
{
    internal sealed class Wizard : ConsoleWizard
    {
        public Wizard()
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
            }
        }
        /// <summary>
        /// The source site and content types are assigned before the pages are built, because the
        /// summary page's constructor already reads SourceContentTypes.Length. Building the pages
        /// first would throw.
        /// </summary>
        public Wizard(MigratorConsole console, NodeSite sourceSite, ContentTypeItem[] contentTypes)
            : base(console.Window.Handle)
        {
            Image = global::FenmeBex.WorkflowMigrator.Properties.Resources.ImgContentTypeDownload16;
            Text = Properties.Resources.StrSaveContentTypeWizard;

            FinishButtonText = Properties.Resources.StrFinish;
            CancelMessage = Properties.Resources.StrCancelWizard;

            SourceSite = sourceSite;
            SourceContentTypes = contentTypes;

            // The log is opened at Info level in the configured folder before PageActions is
            // built, because that page receives it.
            LogFile = new LogFile(global::FenmeBex.WorkflowMigrator.Config.MigratorConfig.Default.LogFolderPath, Globals.MigratorWizardLogFileName, LogLevel.Info);
            LogFile.Write(LogLevel.Info, Properties.Resources.StrWizardStarted, Text);
            LogFile.Write(LogLevel.Info, Properties.Resources.StrVersion, Globals.GetProductVersion().ToString(3));

            PageWelcome = new PageWelcome(this);
            PageTargetFile = new PageTargetFile(this, Properties.Resources.StrPackageContentTypeFilter) { Description = Properties.Resources.StrSaveContentTypeTargetFileDesc };
            PageSummary = new PageSummary(this);
            PageActions = new MigrateWizard.PageActions(this, Properties.Resources.StrDownloadContentTypeButton, Properties.Resources.StrSaveWizardActions, LogFile) { EnableBackButton = false };

            // The order of these calls sets the page order. The actions page comes last and has
            // its back button disabled.
            AddPage(PageWelcome);
            AddPage(PageTargetFile);
            AddPage(PageSummary);
            AddPage(PageActions);
        }

        public NodeSite SourceSite { get; private set; }
        /// <summary>
        /// Reads the site's URL on every call. A null SourceSite throws here.
        /// </summary>
        public string SourceSiteUrl { get { return SourceSite.Url; } }

        public ContentTypeItem[] SourceContentTypes { get; private set; }

        /// <summary>
        /// Forwards to the target-file page, so it can be used only after PageTargetFile is
        /// assigned in the constructor.
        /// </summary>
        public string Filename { get { return PageTargetFile.Filename; } set { PageTargetFile.Filename = value; } }
        public string SuggestedFilename { get { return PageTargetFile.SuggestedFilename; } set { PageTargetFile.SuggestedFilename = value; } }

        public LogFile LogFile { get; private set; }

        public PageWelcome PageWelcome { get; private set; }
        public PageTargetFile PageTargetFile { get; private set; }
        public PageSummary PageSummary { get; private set; }
        public FenmeBex.WorkflowMigrator.MigrateWizard.PageActions PageActions { get; private set; }
    }
}
