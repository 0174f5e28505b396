/*
 * A wizard page that lets the user set migration options for several source lists at once, in a
 * grid with one row per list below a first "apply to all" row. Each activation starts
 * backgroundWorkerRefresh, which rebuilds the per-list options and downloads the target list
 * titles when needed, then fills the grid from those options. On Next, the grid values are written
 * back into the options and the titles are checked. bwListDependencies then builds the migration
 * actions and summary items. Only then is the wizard moved forward, with the "already exists" page
 * shown or skipped depending on title clashes. Grid row i+1, _options[i] and Items[i] always refer
 * to the same list.
 */
namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using FenmeBex.Migrator.UI.Model;
    using FenmeBex.WorkflowManagement.Lists;
    using FenmeBex.WorkflowMigrator.MigrateWizard;
    using FenmeBex.WorkflowMigrator.MigrateWorkflowWizard;
    using FenmeBex.WorkflowMigrator.Properties;

    using PelriRia.ExchangeSearch.Controls;

    using NLog;

    public partial class PageSettingsMulti : PageBase
    {
        static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// One options object per entry of Items, in the same order. It stays null until the first
        /// refresh and is reset to null when a refresh fails.
        /// </summary>
        ListItemUploadOptions[] _options;
        /// <summary>
        /// The Items array that _options was built from, kept so a later refresh can tell whether
        /// the selected lists changed.
        /// </summary>
        ListItem[] _items;
        /// <summary>
        /// True while the migration actions still have to be built before the wizard may leave this
        /// page forward. Activated sets it on every visit.
        /// </summary>
        bool _needListDependencies = true;

        public PageSettingsMulti()
        {
            InitializeComponent();
        }

        public PageSettingsMulti(Wizard wizard)
            : base(wizard)
        {

            InitializeComponent();
        }

        public ListItemUploadOptions[] Options
        {
            // Array.Clone is shallow: callers get their own array, but it holds the same option
            // objects the grid writes into. _options must have been built by a refresh first.
            get
            {
                return (ListItemUploadOptions[])_options.Clone();
            }
        }
        protected ListItem[] Items { get { return Wizard.ListItems; } }

        public override void Activated()
        {
            base.Activated();
            
            // The workflow columns are only hidden. Their cells still carry values from the
            // options, and UpdateOptions still reads them.
            if (!Wizard.IsLicensed && !TrialLimitations.EnableWorkflowMigration)
            {
                columnCopyListWorkflows.Visible = false;
                columnCopyReusableWorkflow.Visible = false;
            }
            // Reset so that coming back to this page and pressing Next again rebuilds the actions
            // from the current choices.
            _needListDependencies = true;
            BeginRefreshData();
        }

        public override bool Deactivated()
        {
            // Grid edits are saved to the options whichever way the wizard moves, so going Back
            // keeps them.
            UpdateOptions();

            if (Wizard.MoveForward)
            {
                if (_needListDependencies)
                {
                    // IsDataTableValid also puts error text on each empty title cell, so the user
                    // sees which row to fix while the page stays put.
                    if (!IsDataTableValid)
                    {
                        return false;
                    }

                    // Earlier actions and summary items are cleared so a second pass does not add
                    // duplicates. Returning false holds the page while the worker runs; its
                    // completion handler moves the wizard forward.
                    Wizard.PageActions.ClearInitialActions();
                    Wizard.PageSummary.SummaryItems.Clear();
                    CreateMigrationActionsAsync();
                    return false;
                }
            }


            return base.Deactivated();
        }

        void CreateMigrationActionsAsync()
        {
            // Repeated Next clicks while the worker is running are ignored rather than starting a
            // second run.
            if (this.bwListDependencies.IsBusy)
            {
                return;
            }
            
            this.panelControls.Enabled = false;
            this.panelRefreshStatus.Visible = true;

            // With the panel disabled and the worker about to run, IsDataValid reports false for
            // this validation.
            Wizard.ValidatePage(this);
            Wizard.EnableBackButton(false);
            
            this.bwListDependencies.RunWorkerAsync();
        }
        void BeginRefreshData()
        {
            if (this.backgroundWorkerRefresh.IsBusy)
            {
                return;
            }

            // The rows are cleared before the worker starts. UpdateOptions does nothing while it
            // is busy, so the empty grid never overwrites saved options.
            dataGrid.Rows.Clear();
            this.panelControls.Enabled = false;
            this.panelRefreshStatus.Visible = true;
            Wizard.ValidatePage(this);
            this.backgroundWorkerRefresh.RunWorkerAsync();
        }

        private void backgroundWorkerRefresh_DoWork(object sender, DoWorkEventArgs e)
        {
            // Options are rebuilt only on first use or when the target site or the lists change, so
            // choices survive a round trip through other pages. _options[0] assumes at least one
            // item.
            if (_options == null || _options[0].TargetSiteContext.Url != Wizard.TargetClientContext.Url || !_items.SequenceEqual(Items))
            {
                _options = new ListItemUploadOptions[Items.Length];
                for (int i = 0; i < Items.Count(); i++)
                {
                    _options[i] = new ListItemUploadOptions(Wizard.TargetClientContext.Clone(), Items[i].Title, Wizard.LogFile);
                }

                Wizard.DownloadListTitles();
                _items = Items;
            }
        }

        /// <summary>
        /// The page is valid only when no worker is running, the grid is enabled, it has rows, and
        /// every row, the apply-to-all row included, has a non-empty title.
        /// </summary>
        public override bool IsDataValid
        {
            get
            {
                if (this.backgroundWorkerRefresh.IsBusy)
                {
                    return false;
                }
                if (this.bwListDependencies.IsBusy)
                {
                    return false;
                }
                if (!this.panelControls.Enabled)
                {
                    return false;
                }
                if (this.dataGrid.Rows.Count == 0)
                {
                    return false;
                }

                foreach (DataGridViewRow row in this.dataGrid.Rows)
                {
                    if (string.IsNullOrEmpty(row.Cells[this.columnListTitle.Index].Value as string))
                    {
                        return false;
                    }
                }

                return base.IsDataValid;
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

            dataGrid.Rows.Clear();

            // The apply-to-all row is added first, at index 0, which is why every list row is
            // addressed as i + 1. Its title cell uses the cell's own font in bold, or the grid's
            // font when the cell has none.
            var applyToAllRow = new DataGridViewRow();
            applyToAllRow.DefaultCellStyle = dataGrid.RowsDefaultCellStyle.Clone();
            applyToAllRow.DefaultCellStyle.BackColor = PageBase.ApplyToAllBackground;
            applyToAllRow.CreateCells(dataGrid);
            applyToAllRow.Cells[columnListTitle.Index].Value = Resources.StrApplyToAllRows;
            var boldFont = new DataGridViewCellStyle(applyToAllRow.Cells[columnListTitle.Index].Style)
            {
                Font = new Font(applyToAllRow.Cells[0].Style.Font != null
                    ? applyToAllRow.Cells[0].Style.Font
                    : dataGrid.Font, FontStyle.Bold)
            };

            applyToAllRow.Cells[columnListTitle.Index].Style.ApplyStyle(boldFont);
            dataGrid.Rows.Add(applyToAllRow);

            // Adds one blank row per list. When _options is null after an error, they stay blank,
            // and their empty titles keep the page invalid.
            dataGrid.Rows.Add(Items.Length);
            dataGrid.ClearSelection();
            if (dataGrid.Rows.Count > 1)
            {
                // Cell 0 is the title column, so the first list row's title gets the focus rather
                // than the apply-to-all label.
                dataGrid.Rows[1].Cells[0].Selected = true;
            }
            UpdateControls();

            this.panelControls.Enabled = true;
            this.panelRefreshStatus.Visible = false;
            Wizard.ValidatePage(this);
        }
        void UpdateControls()
        {
            if (_options == null) return;
            
            for (int i = 0; i < _options.Length; i++)
            {
                var options = _options[i];
                // The values are given in grid column order: title, items, attachments,
                // permissions, lookup lists, content types, views, list workflows, reusable
                // workflows. Reordering the columns requires reordering these.
                dataGrid.Rows[i + 1].SetValues(
                    options.NewListTitle,
                    options.IsCopyListItems,
                    options.IsCopyAttachments,
                    options.IsCopyPermissions,
                    options.IsCopyLookupLists,
                    options.IsCopyContentTypes,
                    options.IsCopyViewPages,
                    options.IsCopyListWorkflows,
                    options.IsCopyReusableWorkflows);
            }
        }
        void UpdateOptions()
        {
            // While the refresh runs, the rows are cleared and the options keep the values saved.
            if (_options == null || this.backgroundWorkerRefresh.IsBusy) return;
                        
            for (int i=0; i<_options.Length; i++)
            {
                var option = _options[i];
                var row = dataGrid.Rows[i + 1];

                // Each checkbox cell must hold a bool, as UpdateControls leaves it, because the
                // casts unbox the value directly.
                option.NewListTitle = (string)row.Cells[columnListTitle.Index].Value;
                option.IsCopyListItems = (bool)row.Cells[columnCopyItems.Index].Value;
                option.IsCopyAttachments = (bool)row.Cells[columnCopyAttachments.Index].Value;
                option.IsCopyPermissions = (bool)row.Cells[columnCopyPermissions.Index].Value;
                option.IsCopyLookupLists = (bool)row.Cells[columnCopyLookupLists.Index].Value;
                option.IsCopyContentTypes = (bool)row.Cells[columnCopyContentTypes.Index].Value;
                option.IsCopyListWorkflows = (bool)row.Cells[columnCopyListWorkflows.Index].Value;
                option.IsCopyReusableWorkflows = (bool)row.Cells[columnCopyReusableWorkflow.Index].Value;
                option.IsCopyViewPages = (bool)row.Cells[columnCopyViews.Index].Value;
            }
        }


        private void dataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            var cell = dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];

            // The error text set by IsDataTableValid is removed as soon as the cell gets a value.
            if (!string.IsNullOrEmpty(cell.ErrorText) && cell.Value != null)
            {
                cell.ErrorText = string.Empty;
            }
            // A change in the apply-to-all row is copied down its column to every list row. Each
            // copy raises this handler again for a row other than 0, so it does not repeat.
            if (e.RowIndex ==0)
            {
                for (int i = 1; i < dataGrid.Rows.Count; i++)
                {
                    dataGrid.Rows[i].Cells[e.ColumnIndex].Value = cell.Value;
                }
            }

            Wizard.ValidatePage(this);
        }
        private bool IsDataTableValid
        {
            get
            {
                var valid = true;
                foreach (DataGridViewRow row in dataGrid.Rows)
                {
                    // The cell is looked up by column name here and by index in IsDataValid; both
                    // address the title column.
                    if (string.IsNullOrEmpty(row.Cells[columnListTitle.Name].Value as string))
                    {
                        row.Cells[columnListTitle.Name].ErrorText = Resources.StrTitleCannotBeEmpty;
                        valid = false;
                    }
                    else
                    {
                        row.Cells[columnListTitle.Name].ErrorText = string.Empty;
                    }
                }
                return valid;
            }
        }

        private void dataGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A checkbox change only raises CellValueChanged once committed. Committing on the
            // dirty state makes a click, including an apply-to-all click, take effect at once.
            if (dataGrid.IsCurrentCellDirty)
            {
                dataGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void dataGrid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Column 0 of row 0 is the apply-to-all label. Blocking its editing leaves only the
            // checkbox columns of that row able to fan out values.
            if (e.ColumnIndex == 0 && e.RowIndex == 0)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs on a worker thread. Items[i] is paired with _options[i], so Items must not have
        /// changed since the refresh that built _options. Lists whose options have no target
        /// context get no actions.
        /// </summary>
        private void bwListDependencies_DoWork(object sender, DoWorkEventArgs e)
        {
            var keeper = new OverwriteOptionKeeper(Wizard, true);

            var actionFactory = new MigrateListActionFactory(Wizard.TargetClientContext, Wizard.AllLists, keeper, Wizard.LogFile, Wizard.IsLicensed);

            for (int i = 0; i < Items.Length; i++)
            {
                var sourceItem = Items[i];
                var targetOptions = _options[i];
                if (targetOptions.TargetSiteContext != null)
                {
                    actionFactory.AddItem(sourceItem, targetOptions);
                }
            }
            var initActions = actionFactory.GetActions();

            // Wizard pages are UI objects, so the actions and summary items are added on the UI
            // thread. The add is skipped if the page is gone.
            Invoke(new Action(delegate
            {
                if (IsDisposed || !IsHandleCreated)
                {
                    return;
                }

                foreach (var actionToAdd in initActions)
                {
                    Wizard.PageActions.AddInitialAction(actionToAdd);
                    var listAction = actionToAdd as ActionMigrateList;

                    if (listAction != null)
                    {
                        Wizard.PageSummary.SummaryItems.Add(new ItemSummary(listAction.Item, listAction.Options.NewListTitle));
                    }
                }

            }
            ));

            // Polls every 200 ms until the term sets are downloaded, so the completion handler,
            // and with it the move forward, waits for them.
            while (!Wizard.IsTermSetsDownloadComplete)
            {
                System.Threading.Thread.Sleep(200);
            }
        }

        private void bwListDependencies_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Nothing is touched on a page whose window handle no longer exists.
            if (!IsHandleCreated)
            {
                return;
            }

            // The error is logged and shown, and the page is enabled again without moving the
            // wizard forward, so Next tries again.
            if (e.Error != null)
            {
                logger.Error(e.Error, "Could not arrange list dependencies");
                MessageBox.Show(this, e.Error.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.panelControls.Enabled = true;
                this.panelRefreshStatus.Visible = false;
                Wizard.ValidatePage(this);
                Wizard.EnableBackButton(true);
                return;
            }

            UpdateControlsVisibility();
            Wizard.MoveForwardPage();
        }

        /// <summary>
        /// Clears _needListDependencies before MoveForwardPage is called, so the next Deactivated
        /// on the way forward goes straight to the base check.
        /// </summary>
        void UpdateControlsVisibility()
        {
            UpdateControls();
            this.panelControls.Enabled = true;
            this.panelRefreshStatus.Visible = false;
            
            Wizard.ValidatePage(this);
            Wizard.EnableBackButton(true);
            
            _needListDependencies = false;

			// The "already exists" page is kept only when some new title clashes with a list on
			// the target site. Otherwise it is skipped.
			if (this.HasListNameConflict())
			{
			    this.Wizard.UndoPageSkipping(this.Wizard.PageAlreadyExistMulti);
                return;
            }

		    this.Wizard.SkipPage(this.Wizard.PageAlreadyExistMulti);
        }

        bool HasListNameConflict()
        {
            // A null InitialActions counts as no actions, so there is no conflict. The comparison
            // ignores case: a new title "Tasks" clashes with a target list "tasks".
            return (this.Wizard.PageActions.InitialActions?.OfType<ActionMigrateList>() ?? Enumerable.Empty<ActionMigrateList>())
                .Any(a => this.Wizard.ListTitles.Contains(a.Options.NewListTitle, StringComparer.OrdinalIgnoreCase));
        }
    }
}
