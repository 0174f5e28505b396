/*
 * Sets up the list save wizard. It stores the source site, the selected lists and the full list
 * set, opens a log and records start and version entries, then builds and adds the welcome,
 * target-file, summary and actions pages in the order they are shown. The summary page reads
 * SourceLists, AllLists and Filename from here to build the save action, and Filename comes from
 * the target-file page.
 */
using System.Diagnostics.CodeAnalysis;
using FenmeBex.DesktopConsole;
using FenmeBex.DesktopConsole.Wizard;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.Extension;
using FenmeBex.WorkflowMigrator.SaveWizard;
using FenmeBex.WorkflowMigrator.MigrateWizard;

namespace FenmeBex.WorkflowMigrator.SaveListWizard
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
        /// SourceLists and AllLists are assigned before the pages are built, because the welcome
        /// and summary constructors read SourceLists immediately.
        /// </summary>
        public Wizard(MigratorConsole console, NodeSite sourceSite, ListItem[] lists, ListItem[] alllists)
            : base(console.Window.Handle)
        {
            Image = Properties.Resources.ImgListDownload32;
            Text = Properties.Resources.StrDownloadListButton + " " + Properties.Resources.StrWizard;

            FinishButtonText = Properties.Resources.StrFinish;
            CancelMessage = Properties.Resources.StrCancelWizard;

            SourceSite = sourceSite;
            SourceLists = lists;
            // This is kept separate from the selection so that the save action can search the
            // wider set.
            AllLists = alllists;

            // The log must exist before PageActions is built, because that page is given it.
            LogFile = new LogFile(global::FenmeBex.WorkflowMigrator.Config.MigratorConfig.Default.LogFolderPath, Globals.MigratorWizardLogFileName, LogLevel.Info);
            LogFile.Write(LogLevel.Info, Properties.Resources.StrWizardStarted, Text);
            // The version is written with three components, for example 3.1.4.
            LogFile.Write(LogLevel.Info, Properties.Resources.StrVersion, Globals.GetProductVersion().ToString(3));

            PageWelcome = new PageWelcome(this);
            PageTargetFile = new PageTargetFile(this, Properties.Resources.StrPackageListFilter) { Description = Properties.Resources.StrSaveListTargetFileDesc };
            PageSummary = new PageSummary(this);
            PageActions = new MigrateWizard.PageActions(this, Properties.Resources.StrDownloadListButton, Properties.Resources.StrSaveWizardActions, LogFile) {EnableBackButton = false};

            // The order here is the page order. The actions page is last and cannot go back.
            AddPage(PageWelcome);
            AddPage(PageTargetFile);
            AddPage(PageSummary);
            AddPage(PageActions);
        }

        public NodeSite SourceSite { get; private set; }
        public string SourceSiteUrl { get { return SourceSite.Url; } }

        public ListItem[] SourceLists { get; private set; }

        /// <summary>
        /// The filename is stored on the target-file page, so reading it before PageTargetFile is
        /// assigned throws.
        /// </summary>
        public string Filename { get { return PageTargetFile.Filename; } set { PageTargetFile.Filename = value; } }
        public string SuggestedFilename { get { return PageTargetFile.SuggestedFilename; } set { PageTargetFile.SuggestedFilename = value; } }

        public LogFile LogFile { get; private set; }

        public PageWelcome PageWelcome { get; private set; }
        public PageTargetFile PageTargetFile { get; private set; }
        public PageSummary PageSummary { get; private set; }
        /// <summary>
        /// It is set once in the constructor from the caller's array, and the summary page passes
        /// it to the save action.
        /// </summary>
        public ListItem[] AllLists { get; private set; }
        public FenmeBex.WorkflowMigrator.MigrateWizard.PageActions PageActions { get; private set; }
    }
}
