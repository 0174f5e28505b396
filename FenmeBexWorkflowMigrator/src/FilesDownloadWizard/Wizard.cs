/*
 * Hosts the file download wizard for one source site and the lists selected on it. The constructor
 * opens a log file and adds six pages in a fixed order: welcome, source lists, target folder,
 * options, summary and actions. TargetFolder, OverwriteAction and SaveHistory are settable.
 * CreateSaveActions reads them together with the folder URLs chosen on the source list page, and
 * queues one SaveFilesAction per list on the actions page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.DesktopConsole.Wizard;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using FenmeBex.WorkflowMigrator.UI;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;

namespace FenmeBex.WorkflowMigrator.FilesDownloadWizard
{
    public sealed class Wizard : ConsoleWizard
    {
        /// <summary>
        /// Leaves the site, lists, pages and log file unset; SourceSiteUrl, Context and
        /// CreateSaveActions need the full constructor.
        /// </summary>
        public Wizard()
        {
        }

        public Wizard(MigratorConsole console, NodeSite sourceSite, ListItem[] lists)
            : base(console.Window.Handle)
        {
            Image = Properties.Resources.ImgListDownloadFiles32;
            Text = Properties.Resources.StrDownloadFilesButton + " " + Properties.Resources.StrWizard;
            FinishButtonText = Properties.Resources.StrFinish;
            CancelMessage = Properties.Resources.StrCancelWizard;

            // The license state is read once here and passed to every action created later.
            IsLicensed = console.IsLicensed;

            SourceSite = sourceSite;
            SourceLists = lists;
            LogFile = new LogFile(Config.MigratorConfig.Default.LogFolderPath,
                Globals.MigratorWizardLogFileName);
            LogFile.Write(LogLevel.Info, "===== Wizard started: {0} ======", Text);
            LogFile.Write(LogLevel.Info, "Version: {0}", Globals.GetProductVersion().ToString(3));

            PageWelcome = new PageWelcome(this);
            PageSourceList = new PageSourceList(this);
            PageTargetFolder = new PageTargetFolder(this);
            PageOptions = new PageOptions(this);
            PageSummary = new PageSummary(this);
            // The actions page is shared with the migrate wizard and gets the log file; its back
            // button is turned off.
            PageActions = new FenmeBex.WorkflowMigrator.MigrateWizard.PageActions(this,
                               Properties.Resources.StrDownloadFilesButton,
                               Properties.Resources.StrFilesDownloadWizardActions, LogFile)
            {
                EnableBackButton = false,
            };

            // Pages are shown in the order they are added.
            AddPage(PageWelcome);
            AddPage(PageSourceList);
            AddPage(PageTargetFolder);
            AddPage(PageOptions);
            AddPage(PageSummary);
            AddPage(PageActions);
        }

        public LogFile LogFile { get; private set; }

        public PageWelcome PageWelcome { get; private set; }

        public PageTargetFolder PageTargetFolder { get; private set; }

        public PageSummary PageSummary { get; private set; }

        public FenmeBex.WorkflowMigrator.MigrateWizard.PageActions PageActions { get; private set; }

        public PageSourceList PageSourceList { get; private set; }

        public PageOptions PageOptions { get; private set; }

        public NodeSite SourceSite { get; private set; }

        public bool IsLicensed { get; }

        public string SourceSiteUrl { get { return SourceSite.Url; } }

        public ListItem[] SourceLists { get; private set; }

        public string TargetFolder { get; set; }

        public MigrationItemAlreadyExists OverwriteAction { get; set; }

        public SaveDocumentHistoryOption SaveHistory { get; set; }

        /// <summary>
        /// Clears earlier actions first, so repeated calls replace the queue instead of adding
        /// duplicates. With several lists, each list is saved under a subfolder of TargetFolder
        /// named from its title. It keeps only the URLs prefixed by that title and a slash,
        /// compared case-insensitively, with the prefix removed. For example, list "Docs" and URL
        /// "docs/2020/Q1" give source folder "2020/Q1" and target TargetFolder\Docs. A list with no
        /// matching URLs gets an empty set, so its whole content is saved.
        /// </summary>
        public void CreateSaveActions()
        {
            PageActions.ClearInitialActions();
            foreach (var list in SourceLists)
            {
                var targetFolder = TargetFolder;
                IEnumerable<string> sourceFolders = new string[] { };
                if (this.SourceLists.Length > 1)
                {
                    // The title goes through StringUtils.RemoveInvalidFilenameChars before
                    // becoming a folder name.
                    targetFolder = System.IO.Path.Combine(TargetFolder,
                        Common.StringUtils.RemoveInvalidFilenameChars(list.Title));
                    // if we are processing more lists, source folders are specific for the list
                    sourceFolders = this.PageSourceList.SourceFolderUrls
                        .Where(url => url.StartsWith((list.Title + "/"), StringComparison.OrdinalIgnoreCase))
                        .Select(url => url.Substring(list.Title.Length + 1))
                        .ToArray();
                }
                else
                {
                    // using all selected source folders
                    sourceFolders = this.PageSourceList.SourceFolderUrls.ToArray();
                }

                var action = new SaveFilesAction(list, targetFolder, IsLicensed, LogFile)
                {
                    SourceFolders = sourceFolders,
                    ExistingAction = OverwriteAction,
                    SaveHistory = this.SaveHistory,
                };
                PageActions.AddInitialAction(action);
            }
        }

        /// <summary>
        /// Throws a NullReferenceException when SourceSite is unset.
        /// </summary>
        public ClientContextEx Context
        {
            get
            {
                return SourceSite.ClientContext;
            }
        }
    }
}
