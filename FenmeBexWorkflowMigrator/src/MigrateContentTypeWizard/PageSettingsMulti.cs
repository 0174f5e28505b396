/*
 * Turns a set of content types into one queued migration each, with a grid where the user sets
 * each target title. Activation starts a BackgroundWorker. Its DoWork builds the per-item options
 * on the worker thread when none exist or when the target URL or item set has changed, and
 * RunWorkerCompleted rebuilds one grid row per item and fills it from the options. Each keystroke
 * is committed so that CellValueChanged revalidates the page. Leaving copies the grid back into
 * the options, and a forward move first marks empty cells, then replaces the initial actions and
 * summary items with one entry per item, all sharing one overwrite keeper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Web.Wizard;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.MigrateContentTypeWizard
{
    /// <summary>
    /// Options page for several content types. Grid row i, _options[i] and Wizard.Items[i] belong
    /// together by index.
    /// </summary>
    public class PageSettingsMulti : PageBase
    {
        /// <summary>
        /// One entry per item, all built in one pass; null before the first refresh finishes and
        /// after a failed one.
        /// </summary>
        private ContentTypeUploadOptions[] _options;
        /// <summary>
        /// The Items array the options were built for; SequenceEqual compares it element by
        /// element, so a new array with the same items in the same order keeps the options.
        /// </summary>
        private ContentTypeItem[] _items;

        private IContainer components;
        private Panel panelRefreshStatus;
        private Label labelRefreshingLists;
        private Panel panelControls;
        private DataGridView dataGrid;
        private BackgroundWorker backgroundWorkerRefresh;
        private DataGridViewTextBoxColumn columnTitle;

        public PageSettingsMulti()
            : base()
        {
            InitializeComponent();
        }

        public PageSettingsMulti(Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        public ContentTypeUploadOptions[] Options
        {
            // Array.Clone is shallow: callers cannot replace entries, but they share the options
            // objects.
            get { return _options == null ? null : (ContentTypeUploadOptions[]) _options.Clone(); }
        }

        /// <summary>
        /// Read live from the wizard, so it can differ from _items until the next refresh.
        /// </summary>
        protected ContentTypeItem[] Items
        {
            get { return Wizard.Items; }
        }

        public override void Activated()
        {
            base.Activated();
            // Every activation rebuilds the grid rows, even when DoWork keeps the existing
            // options.
            BeginRefreshData();
        }

        public override bool Deactivated()
        {
            // Grid values are copied back before the direction check, so going Back keeps the
            // edits too.
            UpdateOptions();
            if (Wizard.MoveForward)
            {
                // Unlike IsDataValid, this also puts error text on every empty title cell so the
                // user sees which rows block the move; returning false keeps the page open.
                if (!IsDataTableValid)
                    return false;
                Wizard.PageActions.ClearInitialActions();
                Wizard.PageSummary.SummaryItems.Clear();
                // One keeper is shared by all queued actions, and its apply-to-all option is left
                // as is.
                MigrateWorkflowWizard.OverwriteOptionKeeper keeper = new MigrateWorkflowWizard.OverwriteOptionKeeper(Wizard, true);
                // Each item gets its own action over a one-item array and its own summary entry,
                // in Items order.
                for (int i = 0; i < Items.Length; i++)
                {
                    ContentTypeItem item = Items[i];
                    ContentTypeUploadOptions options = _options[i];
                    // item.Title is the source title; the edited title travels in options.
                    ActionMigrateContentType action = new ActionMigrateContentType(new[] { item }, options, item.Title, Wizard.IsLicensed);
                    action.Keeper = keeper;
                    Wizard.PageActions.AddInitialAction(action);
                    Wizard.PageSummary.SummaryItems.Add(new ItemSummary(item, options.NewContentTypeTitle));
                }
            }
            return base.Deactivated();
        }

        public override bool IsDataValid
        {
            get
            {
                if (_options == null) return false;
                // Only checks without marking cells, because ValidatePage runs this on every edit.
                foreach (DataGridViewRow row in dataGrid.Rows)
                {
                    // Value as string gives null for a cell that was never set.
                    string title = row.Cells[columnTitle.Index].Value as string;
                    if (String.IsNullOrEmpty(title))
                        return false;
                }

                return base.IsDataValid;
            }
        }

        private void UpdateControls()
        {
            if (_options == null)
                return;
            // Row i gets the title of _options[i]; for example, with three items, rows 0 to 2 show
            // the three saved titles.
            for (int i = 0; i < _options.Length; i++)
            {
                ContentTypeUploadOptions options = _options[i];
                // Rows must already exist; RunWorkerCompleted adds one per item before calling
                // this.
                dataGrid.Rows[i].SetValues(options.NewContentTypeTitle);
            }
        }

        private void UpdateOptions()
        {
            // While the refresh runs, the rows may not match the options, which keep the values saved.
            if (_options == null || backgroundWorkerRefresh.IsBusy) return;
            for (int i = 0; i < _options.Length; i++)
            {
                ContentTypeUploadOptions options = _options[i];
                DataGridViewRow row = dataGrid.Rows[i];
                // A cleared cell yields null here; IsDataTableValid keeps that from being queued.
                options.NewContentTypeTitle = row.Cells[columnTitle.Index].Value as string;
            }
        }

        /// <summary>
        /// A refresh that is already running is left alone and still rebuilds the rows when it
        /// ends.
        /// </summary>
        private void BeginRefreshData()
        {
            if (backgroundWorkerRefresh.IsBusy)
                return;
            // The panel stays disabled and the status bar stays shown until RunWorkerCompleted
            // reverses both.
            panelControls.Enabled = false;
            panelRefreshStatus.Visible = true;
            Wizard.ValidatePage(this);
            backgroundWorkerRefresh.RunWorkerAsync();
        }

        private void backgroundWorkerRefresh_DoWork(object sender, DoWorkEventArgs e)
        {
            // All entries are created together from the same target, so checking the first entry's
            // URL covers the whole array; other items get new entries too.
            if (_options == null || _options[0].TargetSiteContext.Url != Wizard.TargetClientContext.Url || !_items.SequenceEqual(Items))
            {
                // The array is sized from the current Items, so its length matches the rows
                // RunWorkerCompleted adds.
                _options = new ContentTypeUploadOptions[Items.Length];
                for (int i = 0; i < Items.Length; i++)
                {
                    ContentTypeItem contentTypeItem = Items[i];
                    // Each entry gets its own clone of the target context, with the source title
                    // and the overwrite defaults.
                    _options[i] = new ContentTypeUploadOptions(Wizard.TargetClientContext.Clone(), Wizard.LogFile);
                    _options[i].NewContentTypeTitle = contentTypeItem.Title;
                    _options[i].AlreadyExistsAction = MigrationItemAlreadyExists.Overwrite;
                    _options[i].IsOverwriteExistingId = true;
                }
                _items = Items;
            }
        }

        private void backgroundWorkerRefresh_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Options left half built are dropped, so the next visit builds them again.
            if (e.Error != null)
            {
                WriteLogFull(e.Error.ToString());
                MessageBox.Show(this, e.Error.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _options = null;
            }

            // Rows are rebuilt on every activation so their count always equals Items.Length.
            dataGrid.Rows.Clear();
            // Rows.Add(int) adds that many empty rows in one call; after an error UpdateControls
            // leaves them empty and IsDataValid stays false.
            dataGrid.Rows.Add(Items.Length); // so that perfomance is good
            UpdateControls();
            panelControls.Enabled = true;
            panelRefreshStatus.Visible = false;
            Wizard.ValidatePage(this);
        }

        private void dataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report index -1.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            DataGridViewCell cell = dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Removes the marker set by IsDataTableValid once the cell holds a value.
            if (!String.IsNullOrEmpty(cell.ErrorText) && cell.Value != null)
                cell.ErrorText = String.Empty;
            Wizard.ValidatePage(this);
        }

        /// <summary>
        /// Unlike IsDataValid, it visits every row without stopping at the first empty one, so each
        /// empty cell is marked and each filled cell loses an old marker.
        /// </summary>
        private bool IsDataTableValid
        {
            get
            {
                bool isValid = true;
                foreach (DataGridViewRow row in dataGrid.Rows)
                {
                    string title = row.Cells[columnTitle.Index].Value as string;
                    if (String.IsNullOrEmpty(title))
                    {
                        row.Cells[columnTitle.Index].ErrorText = Resources.StrTitleCannotBeEmpty;
                        isValid = false;
                    }
                    else
                        row.Cells[columnTitle.Index].ErrorText = String.Empty;
                }
                return isValid;
            }
        }

        private void dataGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits each keystroke so CellValueChanged fires while typing, not only when the
            // cell is left, and page validity follows the text.
            if (dataGrid.IsCurrentCellDirty)
                dataGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AllowUserToAddRows and AllowUserToDeleteRows are off, so the user cannot change the row
        /// count that the index pairing depends on; EditOnEnter starts editing as soon as a cell
        /// gets focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelRefreshStatus = new System.Windows.Forms.Panel();
            this.labelRefreshingLists = new System.Windows.Forms.Label();
            this.panelControls = new System.Windows.Forms.Panel();
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.columnTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.backgroundWorkerRefresh = new System.ComponentModel.BackgroundWorker();
            this.panelRefreshStatus.SuspendLayout();
            this.panelControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // panelRefreshStatus
            // 
            this.panelRefreshStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelRefreshStatus.Controls.Add(this.labelRefreshingLists);
            this.panelRefreshStatus.Location = new System.Drawing.Point(32, 345);
            this.panelRefreshStatus.Name = "panelRefreshStatus";
            this.panelRefreshStatus.Size = new System.Drawing.Size(404, 22);
            this.panelRefreshStatus.TabIndex = 12;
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
            // panelControls
            // 
            this.panelControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControls.Controls.Add(this.dataGrid);
            this.panelControls.Location = new System.Drawing.Point(20, 6);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(427, 363);
            this.panelControls.TabIndex = 13;
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.AllowUserToResizeRows = false;
            this.dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnTitle});
            this.dataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGrid.Location = new System.Drawing.Point(3, 3);
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.Size = new System.Drawing.Size(421, 358);
            this.dataGrid.TabIndex = 0;
            this.dataGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellValueChanged);
            this.dataGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGrid_CurrentCellDirtyStateChanged);
            // 
            // columnTitle
            // 
            this.columnTitle.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnTitle.HeaderText = "Content Type Title";
            this.columnTitle.MinimumWidth = 250;
            this.columnTitle.Name = "columnTitle";
            this.columnTitle.Width = 250;
            // 
            // backgroundWorkerRefresh
            // 
            this.backgroundWorkerRefresh.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRefresh_DoWork);
            this.backgroundWorkerRefresh.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRefresh_RunWorkerCompleted);
            // 
            // PageSettingsMulti
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRefreshStatus);
            this.Controls.Add(this.panelControls);
            this.Description = "Select content type migration options.";
            this.Name = "PageSettingsMulti";
            this.Title = "Options";
            this.panelRefreshStatus.ResumeLayout(false);
            this.panelControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
