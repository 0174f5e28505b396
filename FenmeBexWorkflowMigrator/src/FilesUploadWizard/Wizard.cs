/*
 * Runs the file upload wizard, holds the state its pages share and writes a debug log. The
 * constructor takes the licensing flag from the console and starts from an empty local source. It
 * pre-fills the library name and URL when a library was passed in, opens the log, and adds the
 * pages in order: welcome, source, target list, options, summary and actions. Pages read and write
 * the public properties, and the upload runs through Action against the context of the site node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.DesktopConsole.Wizard;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    public sealed class Wizard : ConsoleWizard
    {
        public PageTargetList PageTargetList { get; }
        public PageActions PageActions { get; }
        public PageSource PageSource { get; }
        public PageSummary PageSummary { get; }
        public PageOptions PageOptions { get; }

        public UploadFilesAction Action { get; set; }
        public bool IsLicensed { get; }
        public NodeSite NodeSite { get; private set; }
        
        public LogFile LogFile { get; private set; }

        public LocalFilesSource Source { get; private set; }

        public long FilesCount { get; set; }

        public long FilesSize { get; set; }

        public string DocumentLibraryName { get; set; }
        public string DocumentLibraryUrl { get; set; }

        UploadDocumentHistoryOption _uploadHistory;
        /// <summary>
        /// Setting the option also switches version history parsing on the source: any value
        /// ordered above NoVersions turns it on.
        /// </summary>
        public UploadDocumentHistoryOption UploadHistory
        {
            get { return _uploadHistory; }
            set 
            {
                _uploadHistory = value;
                Source.ParseVersionHistory = value > UploadDocumentHistoryOption.NoVersions;
            }
        }

        /// <summary>
        /// targetDocumentLibrary may be null, and then DocumentLibraryName and DocumentLibraryUrl
        /// stay unset.
        /// </summary>
        public Wizard(MigratorConsole console, NodeSite targetSiteNode, ListItem targetDocumentLibrary)
            : base(console.Window.Handle)
        {
            Image = Resources.ImgListUpload32;
            Text = Resources.StrUploadFilesWizard;
            FinishButtonText = Resources.StrFinish;
            CancelMessage = Resources.StrCancelWizard;
            MinimumSize = new Size(580, 440);

            this.IsLicensed = console.IsLicensed;
            
            this.Source = new LocalFilesSource();
            this.NodeSite = targetSiteNode;
            if (targetDocumentLibrary != null)
            {
                this.DocumentLibraryName = targetDocumentLibrary.Title;
                this.DocumentLibraryUrl = targetDocumentLibrary.SourceAbsoluteUrl;
            }

            // The log is opened before the pages are built because the actions page receives it in
            // its constructor.
            LogFile = new LogFile(MigratorConfig.Default.LogFolderPath, Globals.MigratorWizardLogFileName, LogLevel.Debug);
            LogFile.Write(LogLevel.Debug, "===== Wizard started: {0} ======", Text);
            LogFile.Write(LogLevel.Debug, "Version: {0}", Globals.GetProductVersion().ToString(3));

            this.PageTargetList = new PageTargetList(this);
            // Back is disabled on the actions page.
            this.PageActions = new PageActions(this, Resources.StrUploadFilesName, Resources.StrUploadFilesDesc, LogFile)
            {
                EnableBackButton = false
            };
            this.PageSource = new PageSource(this);
            this.PageOptions = new PageOptions(this);
            this.PageSummary = new PageSummary(this);

            AddPage(new PageWelcome(this));
            AddPage(PageSource);
            AddPage(PageTargetList);
            AddPage(PageOptions);
            AddPage(PageSummary);
            AddPage(PageActions);
        }

        /// <summary>
        /// Read through NodeSite on each call, so it always reflects that node's current context.
        /// </summary>
        public ClientContextEx ClientContext
        {
            get { return NodeSite.ClientContext; }
        }
    }
}
