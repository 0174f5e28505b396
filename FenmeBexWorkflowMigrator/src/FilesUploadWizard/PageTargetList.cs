/*
 * Collects where uploaded files go: an existing document library or a new one by title, what to do
 * when a file already exists, and an optional subfolder. Library titles are fetched by a
 * BackgroundWorker off the UI thread and loaded into the combo on completion, which also
 * re-selects the library the wizard remembers. Control events call ValidatePage and
 * EnableFolderSelect, and IsDataValid keeps the error markers current. A forward Deactivated reads
 * the controls into an UploadFilesAction and the wizard's library name and URL, which the next
 * refresh uses to restore the selection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using FenmeBex.WorkflowManagement.Lists;

using PelriRia.ExchangeSearch.Controls;
using System.Drawing;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    /// <summary>
    /// Wizard page that picks the target library, the rule for files that already exist and an
    /// optional subfolder. Moving forward turns these choices into the upload action.
    /// </summary>
    public partial class PageTargetList : WizardPage
    {
        /// <summary>
        /// Owns errorProvider, which is created with it, so Dispose releases the provider through
        /// it.
        /// </summary>
        private IContainer components;
        private RadioButton radioUseExisting;
        private Label labelExistingDocumentLibrary;
        private ComboBox comboExisting;
        private Panel panelUseExisting;
        private RadioButton radioSkip;
        private RadioButton radioRename;
        private RadioButton radioOverwrite;
        private Label label3;
        private RadioButton radioCreateNew;
        private Panel panelCreateNew;
        private TextBox textTitle;
        private Label labelTitle;
        private BackgroundWorker worker;
        private Panel panelRefreshStatus;
        private Label labelRefreshingLists;
        private Panel panel;
        private ErrorProvider errorProvider;
        private GroupBox groupBoxDocumentLibrary;
        private GroupBox groupBoxExisting;
        private RadioButton radioOverwriteNew;
        private UIToolbox.CheckGroupBox checkGroupBox;
        private Label labelTargetFolderPath;
        /// <summary>
        /// Its Enabled state is read as the signal that a subfolder is wanted, in both IsDataValid
        /// and Deactivated.
        /// </summary>
        private TextBox textTargetFolderPath;
        private Button buttonBrowseTargetFolderPath;

        /// <summary>
        /// Unlike the wizard constructor, starts no list fetch; Activated still fetches when the
        /// combo is empty.
        /// </summary>
        public PageTargetList()
        {
            InitializeComponent();
        }

        public PageTargetList(Wizard wizard) : base(wizard)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the worker and panels that
            // RefreshData uses and wires its handlers.
            RefreshData();
        }

        /// <summary>
        /// An empty title or a missing selection fails at once. A duplicate title or a bad path
        /// only sets an error marker, and the result comes from base.IsDataValid.
        /// </summary>
        public override bool IsDataValid
        {
            // The early returns skip the marker updates below, so the markers change only once the
            // basic checks pass.
            get
            {
                if (radioCreateNew.Checked && string.IsNullOrEmpty(textTitle.Text))
                    return false;

                if (radioUseExisting.Checked && comboExisting.SelectedItem == null)
                    return false;

                // Titles match case-insensitively. The marker shows only in create-new mode and is
                // cleared on the next validation in the other mode.
                var existingLists = comboExisting.Items.Cast<ListItem>().Where(list => list.Title.Equals(textTitle.Text, StringComparison.OrdinalIgnoreCase));
                // For example, with a library "Documents" loaded and "documents" typed in
                // create-new mode, the marker shows the stored title "Documents".
                if (existingLists.Any() && radioCreateNew.Checked)
                    errorProvider.SetError(textTitle, string.Format(Resources.StrErrorListAlreadyExists, existingLists.First().Title));
                else
                    errorProvider.SetError(textTitle, null);

                if (textTargetFolderPath.Enabled && !IsPathValid(textTargetFolderPath.Text))
                {
                    errorProvider.SetError(textTargetFolderPath, Resources.StrErrorInvalidFolderPath);
                }
                else
                {
                    errorProvider.SetError(textTargetFolderPath, null);
                }

                return base.IsDataValid;
            }
        }

        /// <summary>
        /// The as cast yields null rather than throwing when the base wizard is not of this Wizard
        /// type, and the members here use it without null checks.
        /// </summary>
        public Wizard Wizard => base.Wizard as Wizard;

        public override void Activated()
        {
            base.Activated();

            // Reloads only when nothing is loaded, so a site with no libraries is fetched again on
            // each activation.
            if (comboExisting.Items.Count == 0)
                RefreshData();

            // Fills in the suggested title only if none has been typed.
            if (string.IsNullOrEmpty(textTitle.Text))
                textTitle.Text = StringUtils.GetFileName(Wizard.Source.SuggestedDocLibTitle);
        }

        /// <summary>
        /// Acts only on a forward move. Initial actions are cleared first, so leaving this page
        /// several times leaves exactly one upload action.
        /// </summary>
        public override bool Deactivated()
        {
            // Going back changes no actions; the next forward move rebuilds them.
            if (Wizard.MoveForward)
            {
                Wizard.PageActions.ClearInitialActions();

                var action = new UploadFilesAction(Wizard.ClientContext, Wizard.Source, Wizard.IsLicensed, Wizard.LogFile);
                action.IsUseExisting = radioUseExisting.Checked;
                action.UploadHistory = Wizard.UploadHistory;
                if (radioUseExisting.Checked)
                {
                    // The action gets the combo's displayed text while the wizard keeps the item's
                    // Title and URL; the casts rely on IsDataValid having required a selection.
                    action.DocumentLibraryName = comboExisting.Text;
                    Wizard.DocumentLibraryName = (comboExisting.SelectedItem as ListItem).Title;
                    Wizard.DocumentLibraryUrl = (comboExisting.SelectedItem as ListItem).SourceAbsoluteUrl;
                }
                else
                {
                    action.DocumentLibraryName = textTitle.Text;
                    action.ExistingAction = MigrationItemAlreadyExists.NoOverwrite;
                    // Remembered so that worker_RunWorkerCompleted can re-select a matching
                    // library after a later refresh.
                    Wizard.DocumentLibraryName = textTitle.Text;
                    // A new library has no URL until it is created.
                    Wizard.DocumentLibraryUrl = null;
                }

                // Applied in both modes. Skip, or no choice at all, maps to NoOverwrite.
                if (radioOverwrite.Checked)
                    action.ExistingAction = MigrationItemAlreadyExists.Overwrite;
                else if (radioOverwriteNew.Checked)
                    action.ExistingAction = MigrationItemAlreadyExists.OverwriteKeepProperties;
                else if (radioRename.Checked)
                    action.ExistingAction = MigrationItemAlreadyExists.Rename;
                else
                    action.ExistingAction = MigrationItemAlreadyExists.NoOverwrite;

                // The subfolder is passed only while the path box is enabled.
                if (textTargetFolderPath.Enabled)
                {
                    // Passed as typed; IsDataValid only marks an invalid path and does not block
                    // it here.
                    action.SubfolderName = textTargetFolderPath.Text;
                }

                // Also stored as Wizard.Action.
                Wizard.PageActions.AddInitialAction(action);
                Wizard.Action = action;

                Wizard.ShowCancelMessage = true;
            }

            // Returns the base result for both directions.
            return base.Deactivated();
        }

        /// <summary>
        /// Selecting a library can enable the browse button, which needs a selection.
        /// </summary>
        private void comboExisting_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidatePage();
            EnableFolderSelect();
        }

        /// <summary>
        /// Needs no EnableFolderSelect call: both radios sit in groupBoxDocumentLibrary, so
        /// switching also fires radioUseExisting_CheckedChanged.
        /// </summary>
        private void radioCreateNew_CheckedChanged(object sender, EventArgs e)
        {
            panelCreateNew.Enabled = radioCreateNew.Checked;
            ValidatePage();
        }

        private void radioUseExisting_CheckedChanged(object sender, EventArgs e)
        {
            panelUseExisting.Enabled = radioUseExisting.Checked;
            EnableFolderSelect();
            ValidatePage();
        }

        private void textTitle_TextChanged(object sender, EventArgs e)
        {
            ValidatePage();
        }

        private void buttonBrowseTargetFolderPath_Click(object sender, EventArgs e)
        {
            // Browsing needs a selected existing library. The dialog starts at its root folder
            // with the current path.
            var list = comboExisting.SelectedItem as ListItem;
            if (list == null)
                return;

            // The list is looked up by Id on the item's own client context, and its RootFolder
            // becomes the dialog's starting parent.
            var spList = list.Context.Web.Lists.GetById(list.Id);
            var parent = spList.RootFolder;

            var dialog = new FolderSelectDialog(list.Context, parent, textTargetFolderPath.Text, true);
            // On cancel the path stays as it was. Setting the text fires
            // textTargetFolderPath_TextChanged, which revalidates the page.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                textTargetFolderPath.Text = dialog.SelectedPath;
            }
        }

        private void checkGroupBox_CheckedChanged(object sender, EventArgs e)
        {
            EnableFolderSelect();
        }

        /// <summary>
        /// Each edit reruns IsDataValid, so the invalid-path marker follows the text.
        /// </summary>
        private void textTargetFolderPath_TextChanged(object sender, EventArgs e)
        {
            ValidatePage();
        }

        public void RefreshData()
        {
            // A refresh requested while one is running is dropped, not queued.
            if (worker.IsBusy)
                return;

            // The page stays disabled with the status panel shown until the completion handler
            // restores both.
            panel.Enabled = false;
            panelRefreshStatus.Enabled = true;
            panelRefreshStatus.Visible = true;
            // DoWork runs on a pool thread; RunWorkerCompleted is raised back on the UI thread
            // that started it.
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread and touches no controls. The Where filter is lazy, so it is
        /// evaluated by ToArray in the completion handler on the UI thread.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // If GetLists throws, the worker reports it through e.Error, and the completion
            // handler returns before reading e.Result.
            var result = new WorkerResult();
            e.Result = result;

            var all = ListManager.GetLists(Wizard.ClientContext, null);
            result.DocumentLibraries = all.Where(l => l.Type == ListItemType.DocumentLibrary);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restored before the error check so both the failure and the success paths leave the
            // page usable.
            panel.Enabled = true;
            panelRefreshStatus.Visible = false;
            // On error the page is re-enabled, the error is logged and shown, and the combo keeps
            // its old items. If it was empty, the next activation tries again.
            if (e.Error != null)
            {
                Wizard.LogFile?.Write(LogLevel.Info, e.Error.ToString());
                MessageBox.Show(this, e.Error.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var result = (WorkerResult)e.Result;

            if (result.DocumentLibraries != null)
            {
                // Clearing first makes a repeat refresh replace the items instead of appending;
                // ToArray runs the deferred filter here.
                comboExisting.Items.Clear();
                comboExisting.Items.AddRange(result.DocumentLibraries.ToArray());

                // Re-selects the library remembered by the wizard, matched case-insensitively, so
                // going back and forward keeps the choice.
                if (!string.IsNullOrWhiteSpace(Wizard.DocumentLibraryName))
                {
                    // For example, a remembered "Shared Documents" matches an item titled "shared
                    // documents". Setting SelectedItem fires comboExisting_SelectedIndexChanged
                    // when the index changes, which revalidates and updates the browse button.
                    var library = comboExisting.Items.Cast<ListItem>().Where(li => li.Title.Equals(Wizard.DocumentLibraryName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (library != null)
                        comboExisting.SelectedItem = library;
                }
            }
        }

        /// <summary>
        /// Carries the fetched libraries from DoWork to the completion handler through e.Result.
        /// </summary>
        private class WorkerResult
        {
            public System.Collections.Generic.IEnumerable<ListItem> DocumentLibraries;
        }

        private void EnableFolderSelect()
        {
            // Needs the subfolder box checked, existing mode and a selected library.
            buttonBrowseTargetFolderPath.Enabled = checkGroupBox.Checked && radioUseExisting.Checked && comboExisting.SelectedItem != null;
        }

        private bool IsPathValid(string path)
        {
            // Path rules depend on the server's major version.
            return SharePointUtils.IsFolderPathValid(path, Wizard.ClientContext.ServerVersion.Major);
        }

        /// <summary>
        /// Releasing components also disposes errorProvider, which was created with that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
     
        /// <summary>
        /// Sets the defaults the page starts from: an existing library, overwrite, and no
        /// subfolder. radioUseExisting is checked before its handler is attached, so that handler
        /// does not run during setup.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new Layout();
            this.radioUseExisting = new System.Windows.Forms.RadioButton();
            this.labelExistingDocumentLibrary = new System.Windows.Forms.Label();
            this.comboExisting = new System.Windows.Forms.ComboBox();
            this.panelUseExisting = new System.Windows.Forms.Panel();
            this.radioSkip = new System.Windows.Forms.RadioButton();
            this.radioRename = new System.Windows.Forms.RadioButton();
            this.radioOverwrite = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.radioCreateNew = new System.Windows.Forms.RadioButton();
            this.panelCreateNew = new System.Windows.Forms.Panel();
            this.textTitle = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.panelRefreshStatus = new System.Windows.Forms.Panel();
            this.labelRefreshingLists = new System.Windows.Forms.Label();
            this.panel = new System.Windows.Forms.Panel();
            this.groupBoxExisting = new System.Windows.Forms.GroupBox();
            this.radioOverwriteNew = new System.Windows.Forms.RadioButton();
            this.groupBoxDocumentLibrary = new System.Windows.Forms.GroupBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.checkGroupBox = new UIToolbox.CheckGroupBox();
            this.buttonBrowseTargetFolderPath = new System.Windows.Forms.Button();
            this.textTargetFolderPath = new System.Windows.Forms.TextBox();
            this.labelTargetFolderPath = new System.Windows.Forms.Label();
            this.panelUseExisting.SuspendLayout();
            this.panelCreateNew.SuspendLayout();
            this.panelRefreshStatus.SuspendLayout();
            this.panel.SuspendLayout();
            this.groupBoxExisting.SuspendLayout();
            this.groupBoxDocumentLibrary.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.checkGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioUseExisting
            // 
            resources.ApplyResources(this.radioUseExisting, "radioUseExisting");
            this.radioUseExisting.Checked = true;
            this.radioUseExisting.Name = "radioUseExisting";
            this.radioUseExisting.TabStop = true;
            this.radioUseExisting.UseVisualStyleBackColor = true;
            this.radioUseExisting.CheckedChanged += new System.EventHandler(this.radioUseExisting_CheckedChanged);
            // 
            // labelExistingDocumentLibrary
            // 
            resources.ApplyResources(this.labelExistingDocumentLibrary, "labelExistingDocumentLibrary");
            this.labelExistingDocumentLibrary.Name = "labelExistingDocumentLibrary";
            // 
            // comboExisting
            // 
            resources.ApplyResources(this.comboExisting, "comboExisting");
            this.comboExisting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboExisting.FormattingEnabled = true;
            this.comboExisting.Name = "comboExisting";
            this.comboExisting.SelectedIndexChanged += new System.EventHandler(this.comboExisting_SelectedIndexChanged);
            // 
            // panelUseExisting
            // 
            resources.ApplyResources(this.panelUseExisting, "panelUseExisting");
            this.panelUseExisting.Controls.Add(this.comboExisting);
            this.panelUseExisting.Controls.Add(this.labelExistingDocumentLibrary);
            this.panelUseExisting.Name = "panelUseExisting";
            // 
            // radioSkip
            // 
            resources.ApplyResources(this.radioSkip, "radioSkip");
            this.radioSkip.AutoEllipsis = true;
            this.radioSkip.Name = "radioSkip";
            this.radioSkip.UseVisualStyleBackColor = true;
            // 
            // radioRename
            // 
            resources.ApplyResources(this.radioRename, "radioRename");
            this.radioRename.AutoEllipsis = true;
            this.radioRename.Name = "radioRename";
            this.radioRename.UseVisualStyleBackColor = true;
            // 
            // radioOverwrite
            // 
            resources.ApplyResources(this.radioOverwrite, "radioOverwrite");
            this.radioOverwrite.AutoEllipsis = true;
            this.radioOverwrite.Checked = true;
            this.radioOverwrite.Name = "radioOverwrite";
            this.radioOverwrite.TabStop = true;
            this.radioOverwrite.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // radioCreateNew
            // 
            resources.ApplyResources(this.radioCreateNew, "radioCreateNew");
            this.radioCreateNew.Name = "radioCreateNew";
            this.radioCreateNew.UseVisualStyleBackColor = true;
            this.radioCreateNew.CheckedChanged += new System.EventHandler(this.radioCreateNew_CheckedChanged);
            // 
            // panelCreateNew
            // 
            resources.ApplyResources(this.panelCreateNew, "panelCreateNew");
            this.panelCreateNew.Controls.Add(this.textTitle);
            this.panelCreateNew.Controls.Add(this.labelTitle);
            this.panelCreateNew.Name = "panelCreateNew";
            // 
            // textTitle
            // 
            resources.ApplyResources(this.textTitle, "textTitle");
            this.textTitle.Name = "textTitle";
            this.textTitle.TextChanged += new System.EventHandler(this.textTitle_TextChanged);
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // worker
            // 
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
            // 
            // panelRefreshStatus
            // 
            resources.ApplyResources(this.panelRefreshStatus, "panelRefreshStatus");
            this.panelRefreshStatus.Controls.Add(this.labelRefreshingLists);
            this.panelRefreshStatus.Name = "panelRefreshStatus";
            // 
            // labelRefreshingLists
            // 
            resources.ApplyResources(this.labelRefreshingLists, "labelRefreshingLists");
            this.labelRefreshingLists.BackColor = System.Drawing.SystemColors.Info;
            this.labelRefreshingLists.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelRefreshingLists.Name = "labelRefreshingLists";
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, "panel");
            this.panel.Controls.Add(this.checkGroupBox);
            this.panel.Controls.Add(this.groupBoxExisting);
            this.panel.Controls.Add(this.groupBoxDocumentLibrary);
            this.panel.Name = "panel";
            // 
            // groupBoxExisting
            // 
            resources.ApplyResources(this.groupBoxExisting, "groupBoxExisting");
            this.groupBoxExisting.Controls.Add(this.label3);
            this.groupBoxExisting.Controls.Add(this.radioOverwrite);
            this.groupBoxExisting.Controls.Add(this.radioOverwriteNew);
            this.groupBoxExisting.Controls.Add(this.radioSkip);
            this.groupBoxExisting.Controls.Add(this.radioRename);
            this.groupBoxExisting.Name = "groupBoxExisting";
            this.groupBoxExisting.TabStop = false;
            // 
            // radioOverwriteNew
            // 
            resources.ApplyResources(this.radioOverwriteNew, "radioOverwriteNew");
            this.radioOverwriteNew.AutoEllipsis = true;
            this.radioOverwriteNew.Name = "radioOverwriteNew";
            this.radioOverwriteNew.UseVisualStyleBackColor = true;
            // 
            // groupBoxDocumentLibrary
            // 
            resources.ApplyResources(this.groupBoxDocumentLibrary, "groupBoxDocumentLibrary");
            this.groupBoxDocumentLibrary.Controls.Add(this.radioUseExisting);
            this.groupBoxDocumentLibrary.Controls.Add(this.panelCreateNew);
            this.groupBoxDocumentLibrary.Controls.Add(this.panelUseExisting);
            this.groupBoxDocumentLibrary.Controls.Add(this.radioCreateNew);
            this.groupBoxDocumentLibrary.Name = "groupBoxDocumentLibrary";
            this.groupBoxDocumentLibrary.TabStop = false;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // checkGroupBox
            // 
            resources.ApplyResources(this.checkGroupBox, "checkGroupBox");
            this.checkGroupBox.Checked = false;
            this.checkGroupBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.checkGroupBox.Controls.Add(this.buttonBrowseTargetFolderPath);
            this.checkGroupBox.Controls.Add(this.textTargetFolderPath);
            this.checkGroupBox.Controls.Add(this.labelTargetFolderPath);
            this.checkGroupBox.Name = "checkGroupBox";
            this.checkGroupBox.TabStop = false;
            this.checkGroupBox.CheckedChanged += new System.EventHandler(this.checkGroupBox_CheckedChanged);
            // 
            // buttonBrowseTargetFolderPath
            // 
            resources.ApplyResources(this.buttonBrowseTargetFolderPath, "buttonBrowseTargetFolderPath");
            this.buttonBrowseTargetFolderPath.Name = "buttonBrowseTargetFolderPath";
            this.buttonBrowseTargetFolderPath.UseVisualStyleBackColor = true;
            this.buttonBrowseTargetFolderPath.Click += new System.EventHandler(this.buttonBrowseTargetFolderPath_Click);
            // 
            // textTargetFolderPath
            // 
            resources.ApplyResources(this.textTargetFolderPath, "textTargetFolderPath");
            this.textTargetFolderPath.Name = "textTargetFolderPath";
            this.textTargetFolderPath.TextChanged += new System.EventHandler(this.textTargetFolderPath_TextChanged);
            // 
            // labelTargetFolderPath
            // 
            resources.ApplyResources(this.labelTargetFolderPath, "labelTargetFolderPath");
            this.labelTargetFolderPath.Name = "labelTargetFolderPath";
            // 
            // PageTargetList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel);
            this.Controls.Add(this.panelRefreshStatus);
            this.Name = "PageTargetList";
            this.panelUseExisting.ResumeLayout(false);
            this.panelUseExisting.PerformLayout();
            this.panelCreateNew.ResumeLayout(false);
            this.panelCreateNew.PerformLayout();
            this.panelRefreshStatus.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            this.groupBoxExisting.ResumeLayout(false);
            this.groupBoxExisting.PerformLayout();
            this.groupBoxDocumentLibrary.ResumeLayout(false);
            this.groupBoxDocumentLibrary.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.checkGroupBox.ResumeLayout(false);
            this.checkGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
    
    }
}
