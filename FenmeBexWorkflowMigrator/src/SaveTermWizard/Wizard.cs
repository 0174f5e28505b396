/*
 * Sets up the term save wizard. It stores the source site and the selected terms, opens a log with
 * start and version entries, then builds and adds the welcome, target-file, summary and actions
 * pages in display order. The filename properties forward to the target-file page rather than
 * holding state, so they are valid only after the constructor has assigned that page.
 */
using System.Diagnostics.CodeAnalysis;
using FenmeBex.DesktopConsole;
using FenmeBex.DesktopConsole.Wizard;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.Extension;
using FenmeBex.WorkflowMigrator.SaveWizard;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using FenmeBex.WorkflowManagement.Taxonomy;

namespace FenmeBex.WorkflowMigrator.SaveTermWizard
{
    /// <summary>
    /// The attribute tells code analysis not to report the class-coupling rule for this class.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class Wizard : ConsoleWizard
    {
        public Wizard()
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
            }
        }
        /// <summary>
        /// This constructor is the one that fully sets up the wizard. The parameterless constructor
        /// leaves the site, terms, log and pages unset.
        /// </summary>
        public Wizard(MigratorConsole console, NodeSite sourceSite, TermItem[] terms)
            : base(console.Window.Handle)
        {
            Image = Properties.Resources.ImgTermDownload32;
            Text = Properties.Resources.StrDownloadTermButton + " " + Properties.Resources.StrWizard;

            FinishButtonText = Properties.Resources.StrFinish;
            CancelMessage = Properties.Resources.StrCancelWizard;

            // The site and terms are assigned before any page is built, so page constructors that
            // read the wizard already see them.
            SourceSite = sourceSite;
            SourceTerms = terms;

            // The log is opened at Info level in the configured folder before PageActions, which
            // receives it.
            LogFile = new LogFile(global::FenmeBex.WorkflowMigrator.Config.MigratorConfig.Default.LogFolderPath, Globals.MigratorWizardLogFileName, LogLevel.Info);
            LogFile.Write(LogLevel.Info, Properties.Resources.StrWizardStarted, Text);
            LogFile.Write(LogLevel.Info, Properties.Resources.StrVersion, Globals.GetProductVersion().ToString(3));

            // The target-file page gets the term package filter and its own description. The
            // actions page has its back button turned off.
            PageWelcome = new PageWelcome(this);
            PageTargetFile = new PageTargetFile(this, Properties.Resources.StrPackageTermFilter) { Description = Properties.Resources.StrSaveTermTargetFileDesc };
            PageSummary = new PageSummary(this);
            PageActions = new MigrateWizard.PageActions(this, Properties.Resources.StrDownloadTermButton, Properties.Resources.StrSaveWizardActions, LogFile) { EnableBackButton = false };

            // Pages are shown in the order they are added, with the actions page last.
            AddPage(PageWelcome);
            AddPage(PageTargetFile);
            AddPage(PageSummary);
            AddPage(PageActions);
        }

        public NodeSite SourceSite { get; private set; }
        public string SourceSiteUrl { get { return SourceSite.Url; } }

        public TermItem[] SourceTerms { get; private set; }

        /// <summary>
        /// Both properties read from and write to PageTargetFile, so using them before that page
        /// exists throws.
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
