/*
 * Lets the user choose the title one content type will get on the target site, then turns that
 * choice into a queued migration. Each activation starts a BackgroundWorker. Its DoWork builds or
 * keeps a ContentTypeUploadOptions on the worker thread, and RunWorkerCompleted fills the text box
 * from it and re-enables the panel on the UI thread. Leaving the page copies the text box back
 * into Options, and a forward move replaces the initial actions and summary items with one entry
 * each. Wizard.ValidatePage re-reads IsDataValid before and after each refresh and on every text
 * change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Web.Wizard;

namespace FenmeBex.WorkflowMigrator.MigrateContentTypeWizard
{
    /// <summary>
    /// Options page for a single content type: it lets the user rename Wizard.Items[0] and queues
    /// one overwrite action for it.
    /// </summary>
    public class PageSettings : PageBase
    {
        private IContainer components;
        private TextBox textContentTypeTitle;
        private Label labelContentTypeTitle;
        private Panel panelRefreshStatus;
        private Label labelRefreshingLists;
        /// <summary>
        /// IsBusy on this worker is what keeps two refreshes from overlapping.
        /// </summary>
        private BackgroundWorker backgroundWorkerRefresh;
        private Panel panelControls;
        /// <summary>
        /// The item the current Options were built for; DoWork compares it with Item to decide
        /// whether to rebuild.
        /// </summary>
        private ContentTypeItem _item;

        public PageSettings()
            : base()
        {
            InitializeComponent();
        }

        public PageSettings(Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only DoWork replaces it, on the worker thread, and the page keeps the same object across
        /// visits until the target URL or the item changes.
        /// </summary>
        public ContentTypeUploadOptions Options { get; private set; }

        protected ContentTypeItem Item
        {
            // Only the first wizard item is used, so this page requires Items to hold at least one
            // entry.
            get { return Wizard.Items[0]; }
        }

        public override void Activated()
        {
            base.Activated();
            // Every activation starts a refresh, but DoWork rebuilds Options only when the target
            // site has changed.
            BeginRefreshData();
        }

        public override bool Deactivated()
        {
            // The text box is copied into Options before the direction check, so going Back keeps
            // the edited title too.
            UpdateOptions();
            if (Wizard.MoveForward)
            {
                // Actions and summary items from an earlier forward move are cleared so they are
                // not queued twice.
                Wizard.PageActions.ClearInitialActions();
                MigrateWorkflowWizard.OverwriteOptionKeeper keeper = new MigrateWorkflowWizard.OverwriteOptionKeeper(Wizard, true);
                // Only one item is migrated here, so the keeper's apply-to-all choice is turned
                // off.
                keeper.EnableApplyToAllOption = false;
                // Item.Title is the source title, passed apart from Options, whose
                // NewContentTypeTitle carries the edited one.
                ActionMigrateContentType action = new ActionMigrateContentType(new[] { Item }, Options, Item.Title, Wizard.IsLicensed);
                action.Keeper = keeper;
                Wizard.PageActions.AddInitialAction(action);
                Wizard.PageSummary.SummaryItems.Clear();
                // The summary entry pairs the source item with the title it will get on the
                // target.
                Wizard.PageSummary.SummaryItems.Add(new ItemSummary(Item, Options.NewContentTypeTitle));
            }
            // The base class still has the last word on whether the page may be left.
            return base.Deactivated();
        }

        public override bool IsDataValid
        {
            get
            {
                // Options stays null until the first background refresh finishes, which keeps the
                // page invalid meanwhile.
                if (Options == null)
                    return false;
                // Reads the text box rather than Options, so clearing the box makes the page
                // invalid at once through TextChanged.
                if (String.IsNullOrEmpty(textContentTypeTitle.Text))
                    return false;

                return base.IsDataValid;
            }
        }

        private void textContentTypeTitle_TextChanged(object sender, EventArgs e)
        {
            Wizard.ValidatePage(this);
        }

        private void UpdateControls()
        {
            if (Options == null)
                return;
            // Setting Text raises TextChanged, which revalidates the page.
            textContentTypeTitle.Text = Options.NewContentTypeTitle;
        }

        private void UpdateOptions()
        {
            if (Options == null)
                return;
            Options.NewContentTypeTitle = textContentTypeTitle.Text;
        }

        private void BeginRefreshData()
        {
            // An activation during a running refresh is ignored; the running refresh still updates
            // the controls when it ends.
            if (backgroundWorkerRefresh.IsBusy)
                return;
            // The panel stays disabled and the status bar stays shown until RunWorkerCompleted
            // undoes both.
            panelControls.Enabled = false;
            panelRefreshStatus.Visible = true;
            Wizard.ValidatePage(this);
            backgroundWorkerRefresh.RunWorkerAsync();
        }

        private void backgroundWorkerRefresh_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread. Options survive going back and forward to the same
            // target URL and item; a new target or item resets the title to the source item's
            // title.
            if (Options == null || (Options.TargetSiteContext.Url != Wizard.TargetClientContext.Url) || _item != Item)
            {
                // Each rebuild takes its own clone of the target context and the wizard's log
                // file.
                Options = new ContentTypeUploadOptions(Wizard.TargetClientContext.Clone(), Wizard.LogFile);
                Options.NewContentTypeTitle = Item.Title;
                // New options default to overwriting a content type that already exists, with
                // IsOverwriteExistingId set.
                Options.AlreadyExistsAction = MigrationItemAlreadyExists.Overwrite;
                Options.IsOverwriteExistingId = true;
                _item = Item;
            }
        }

        private void backgroundWorkerRefresh_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompleted runs on the UI thread, so the text box is filled before the panel
            // is re-enabled.
            if (e.Error != null)
            {
                // On failure Options is left as it was, so after a failed first refresh it stays
                // null and the page stays invalid.
                WriteLogFull(e.Error.ToString());
                MessageBox.Show(this, e.Error.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                UpdateControls();
            }
            // These run after both outcomes, so the page never stays locked.
            panelControls.Enabled = true;
            panelRefreshStatus.Visible = false;
            Wizard.ValidatePage(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textContentTypeTitle = new System.Windows.Forms.TextBox();
            this.labelContentTypeTitle = new System.Windows.Forms.Label();
            this.panelRefreshStatus = new System.Windows.Forms.Panel();
            this.labelRefreshingLists = new System.Windows.Forms.Label();
            this.backgroundWorkerRefresh = new System.ComponentModel.BackgroundWorker();
            this.panelControls = new System.Windows.Forms.Panel();
            this.panelRefreshStatus.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // textContentTypeTitle
            // 
            this.textContentTypeTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textContentTypeTitle.Location = new System.Drawing.Point(95, 0);
            this.textContentTypeTitle.MaxLength = 255;
            this.textContentTypeTitle.Name = "textContentTypeTitle";
            this.textContentTypeTitle.Size = new System.Drawing.Size(352, 20);
            this.textContentTypeTitle.TabIndex = 7;
            this.textContentTypeTitle.TextChanged += new System.EventHandler(this.textContentTypeTitle_TextChanged);
            // 
            // labelContentTypeTitle
            // 
            this.labelContentTypeTitle.AutoSize = true;
            this.labelContentTypeTitle.Location = new System.Drawing.Point(3, 3);
            this.labelContentTypeTitle.Name = "labelContentTypeTitle";
            this.labelContentTypeTitle.Size = new System.Drawing.Size(89, 13);
            this.labelContentTypeTitle.TabIndex = 6;
            this.labelContentTypeTitle.Text = "Content type title:";
            // 
            // panelRefreshStatus
            // 
            this.panelRefreshStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelRefreshStatus.Controls.Add(this.labelRefreshingLists);
            this.panelRefreshStatus.Location = new System.Drawing.Point(23, 344);
            this.panelRefreshStatus.Name = "panelRefreshStatus";
            this.panelRefreshStatus.Size = new System.Drawing.Size(404, 22);
            this.panelRefreshStatus.TabIndex = 10;
            this.panelRefreshStatus.Visible = false;
            // 
            // labelRefreshingLists
            // 
            this.labelRefreshingLists.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRefreshingLists.BackColor = System.Drawing.SystemColors.Info;
            this.labelRefreshingLists.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelRefreshingLists.Location = new System.Drawing.Point(0, 0);
            this.labelRefreshingLists.Name = "labelRefreshingLists";
            this.labelRefreshingLists.Size = new System.Drawing.Size(401, 20);
            this.labelRefreshingLists.TabIndex = 0;
            this.labelRefreshingLists.Text = "Downloading data from the SharePoint website...";
            this.labelRefreshingLists.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // backgroundWorkerRefresh
            // 
            this.backgroundWorkerRefresh.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRefresh_DoWork);
            this.backgroundWorkerRefresh.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRefresh_RunWorkerCompleted);
            // 
            // panelControls
            // 
            this.panelControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControls.Controls.Add(this.labelContentTypeTitle);
            this.panelControls.Controls.Add(this.textContentTypeTitle);
            this.panelControls.Location = new System.Drawing.Point(0, 0);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(450, 369);
            this.panelControls.TabIndex = 11;
            // 
            // PageSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRefreshStatus);
            this.Controls.Add(this.panelControls);
            this.Description = "At this step you can specify new names of selected content types for target site.";
            this.Name = "PageSettings";
            this.Title = "Options";
            this.panelRefreshStatus.ResumeLayout(false);
            this.panelControls.ResumeLayout(false);
            this.panelControls.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
