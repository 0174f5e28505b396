/*
 * Lets the user set migration options for several workflows of one template type. Options cover
 * history, task and association lists, content type, subscriptions and start options. Moving
 * forward onto the page rebuilds the grid: an Apply To All row first, whose edits are copied into
 * the other rows' editable cells, then one row per workflow. The base class's background worker
 * then loads list data, and OnRunWorkerCompleted fills the list combo columns and preselects
 * defaults. Moving forward off the page validates every row and turns each workflow row into an
 * ActionMigrateWorkflow plus a summary item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.MigrateWorkflowWizard;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
	public class PageSettingsMulti : PageSettingsCommon
	{
		/// <summary>
		/// Marks the Apply To All row in the hidden Id column; every loop over grid rows compares
		/// against it, to skip that row or to propagate its edits.
		/// </summary>
		private static readonly Guid ApplyToAllId = Guid.NewGuid();
		/// <summary>
		/// Created in code rather than by the designer, so it exists only when the Wizard
		/// constructor ran.
		/// </summary>
		private ContentTypeColumn HeaderContentType;
		private SubscriptionListsColumn HeaderSubscriptionLists;

		#region Constructors

		/// <summary>
		/// Only the Wizard constructor creates the content-type and subscriptions columns, so a
		/// page built this way has them null.
		/// </summary>
		public PageSettingsMulti()
		{
			InitializeComponent();
		}

		public PageSettingsMulti(Wizard wizard)
			: base(wizard)
		{
			InitializeComponent();

			HeaderContentType = new ContentTypeColumn();
			HeaderContentType.Visible = false;
			HeaderContentType.HeaderText = "Content Type";
			HeaderContentType.ReadOnly = false;
			// Inserting at the Start Manually index puts this column just before the start
			// checkboxes.
			dataGridView.Columns.Insert(HeaderIsStartManually.Index, HeaderContentType);

			HeaderSubscriptionLists = new SubscriptionListsColumn(_tableAssociationList);
			HeaderSubscriptionLists.Visible = false;
			HeaderSubscriptionLists.HeaderText = "Subscriptions";
			HeaderSubscriptionLists.ReadOnly = false;
			// Inserting at the same index again places it after the content-type column, giving
			// the order Tasks List, Content Type, Subscriptions, Start Manually.
			dataGridView.Columns.Insert(HeaderIsStartManually.Index, HeaderSubscriptionLists);
		}

		#endregion //Constructors

		public override void Activated()
		{
			base.Activated();

			// The grid is rebuilt only when arriving forward, so coming back from a later page
			// keeps the user's edits.
			if (Wizard.MoveForward)
			{
				HeaderContentType.TargetClientContext = Wizard.TargetClientContext;
				// All rows share one set of column visibilities, hence one template type. This
				// needs at least one workflow, because RefreshDataGridControl reads the first.
				if (Wizard.Workflows.Where(wf => wf.WorkflowType != Wizard.Workflows[0].WorkflowType).Count() > 0) { throw new Exception("All workflows passed to Wizard must be of the same type."); }
				RefreshDataGridControl();
			}
		}

		/// <summary>
		/// Refreshes the datagrid control to show workflows selected for migration. Call this methed from <see cref="Activated"/> event handler.
		/// </summary>
		private void RefreshDataGridControl()
		{
			// The first workflow's type stands for all of them after the check in Activated, and
			// it picks the visible columns below.
			var type = Wizard.Workflows[0].WorkflowType;
			var has2010Workflow = Wizard.Workflows.Any(wf => wf.Platform == WorkflowEngineKind.SP2010);
			var has2013Workflow = Wizard.Workflows.Any(wf => wf.Platform == WorkflowEngineKind.SP2013);

			dataGridView.SuspendLayout();

			// clear existing data
			dataGridView.Rows.Clear();

			// add Apply To All row
			var applyRow = new DataGridViewRow();
			// The grid-wide style is cloned so changing this row's background does not recolour
			// every row.
			applyRow.DefaultCellStyle = dataGridView.RowsDefaultCellStyle.Clone();
			applyRow.DefaultCellStyle.BackColor = PageBase.ApplyToAllBackground;

			applyRow.CreateCells(dataGridView);
			applyRow.Cells[HeaderId.Index].Value = ApplyToAllId;
			applyRow.Cells[HeaderName.Index].Value = Resources.StrApplyToAllRows;
			var applyRowTextStyle = new DataGridViewCellStyle(applyRow.Cells[HeaderId.Index].Style);
			// Bolds the name cell, taking the cell's own font when it has one and otherwise the
			// grid font.
			applyRowTextStyle.Font = new System.Drawing.Font(applyRow.Cells[0].Style.Font != null ? 
				applyRow.Cells[0].Style.Font : dataGridView.Font, 
				System.Drawing.FontStyle.Bold);
			applyRow.Cells[HeaderName.Index].Style.ApplyStyle(applyRowTextStyle);

			// Starts with empty lists and cleared checkboxes, so nothing is propagated until the
			// user edits this row.
			applyRow.Cells[HeaderHistoryList.Index].Value = null;
			applyRow.Cells[HeaderTasksList.Index].Value = null;
			applyRow.Cells[HeaderIsStartManually.Index].Value = false;
			applyRow.Cells[HeaderIsStartOnCreate.Index].Value = false;
			applyRow.Cells[HeaderIsStartOnChange.Index].Value = false;
			applyRow.Cells[HeaderContentType.Index].Value = ContentTypeCell.DefaultValue;

			dataGridView.Rows.Add(applyRow);
			
			// Workflow rows follow the Apply To All row at index 0, in Wizard.Workflows order.
			foreach (var item in Wizard.Workflows)
			{
				var row = new DataGridViewRow();
				row.CreateCells(dataGridView);
				row.Cells[HeaderId.Index].Value = item.Id;
				row.Cells[HeaderName.Index].Value = item.Title;
				row.Cells[HeaderHistoryList.Index].Value = null;
				row.Cells[HeaderTasksList.Index].Value = null;
				row.Cells[HeaderIsStartManually.Index].Value = item.IsStartManually;
				row.Cells[HeaderIsStartOnCreate.Index].Value = item.IsStartOnCreate;
				row.Cells[HeaderIsStartOnChange.Index].Value = item.IsStartOnChange;
				row.Cells[HeaderContentType.Index].Value = ContentTypeCell.DefaultValue;

				// SP2013 rows lock the content type as not applicable and force create/change
				// start to false. Their subscriptions cell gets the list names joined by "; ", so
				// lists "Docs", "" and "Tasks" give "Docs; Tasks".
				if (item.Platform == WorkflowEngineKind.SP2013)
				{
					row.Cells[HeaderContentType.Index].Value = ContentTypeCell.NotApplicable2013Value;
					row.Cells[HeaderContentType.Index].ReadOnly = true;
					row.Cells[HeaderContentType.Index].Style.ForeColor = System.Drawing.SystemColors.GrayText;
					row.Cells[HeaderSubscriptionLists.Index].Value = String.Join("; ", (item as WorkflowItem13).SubscriptionLists.Select(p => p.Name).Where(s => !String.IsNullOrEmpty(s)));
					row.Cells[HeaderIsStartOnCreate.Index].Value = false;
					row.Cells[HeaderIsStartOnChange.Index].Value = false;
				}
				else
				{
					// Read-only cells are skipped by Apply To All propagation in
					// dataGridView_CellValueChanged, so these keep their text.
					row.Cells[HeaderSubscriptionLists.Index].ReadOnly = true;
					row.Cells[HeaderSubscriptionLists.Index].Value = Resources.StrNaWf2010;
					row.Cells[HeaderSubscriptionLists.Index].Style.ForeColor = System.Drawing.SystemColors.GrayText;
				}

				dataGridView.Rows.Add(row);
			}

			dataGridView.ClearSelection();
			// Selects the first workflow row rather than the Apply To All row when there is at
			// least one workflow.
			if (dataGridView.Rows.Count > 1) { dataGridView.Rows[1].Cells[0].Selected = true; }

			// set columns visibility
			HeaderContentType.Visible = false;
			// Visibilities are reset before the switch because this method also reruns after
			// ShowNoWorkflowServiceDialogIfNeeded drops SP2013 workflows.
			HeaderSubscriptionLists.Visible = false;
			HeaderAssociationList.Visible = false;
			HeaderIsStartOnChange.Visible = HeaderIsStartOnCreate.Visible = true;
			switch (type)
			{
				case WorkflowTemplateType.List:
					HeaderAssociationList.Visible = true;
					break;
				case WorkflowTemplateType.Reusable:
				case WorkflowTemplateType.GlobalReusable:
					// Content type is offered only when some workflow is SP2010, subscriptions
					// only when some is SP2013.
					if (has2010Workflow) { HeaderContentType.Visible = true; }
					if (has2013Workflow) { HeaderSubscriptionLists.Visible = true; }
					break;
				case WorkflowTemplateType.Site:
					// Site workflows hide the automatic start columns; their cells still keep
					// the package values and are read back in Deactivated.
					HeaderIsStartOnChange.Visible = false; // can not start site workflows automatically in SharePoint
					HeaderIsStartOnCreate.Visible = false;
					break;
			}
			
			dataGridView.ResumeLayout();
			// List combo sources are not set here; they are filled once the background load
			// finishes.
			RefreshData();
		}

		/// <summary>
		/// Validates workflow data before user continue to next wizard step.
		/// </summary>
		/// <returns>True if data is valid and we can continue, otherwise - False.</returns>
		public override bool Deactivated()
		{
			// Backward moves skip validation and action building and go straight to the base
			// result.
			if (Wizard.MoveForward)
			{
				// Also sets error text on each failing cell, so the user sees every problem at
				// once.
				if (!IsDataTableValid) { return false; }

				// Cleared first so leaving forward more than once does not pile up duplicate
				// actions or summary items.
				Wizard.PageActions.ClearInitialActions();
				Wizard.PageSummary.SummaryItems.Clear();

				// One keeper instance is handed to every action built in this loop.
				OverwriteOptionKeeper keeper = new OverwriteOptionKeeper(ParentForm, true);

				foreach (DataGridViewRow row in dataGridView.Rows)
				{
					var id = (Guid)row.Cells[HeaderId.Index].Value;
					if (id == ApplyToAllId) { continue; }

					Guid historyListId = GetIdFromDataSource(HeaderHistoryList, row);
					Guid taskListId = GetIdFromDataSource(HeaderTasksList, row);
					// Hidden association column means no association id; Guid.Empty is passed
					// instead.
					Guid associationListId = HeaderAssociationList.Visible ? GetIdFromDataSource(HeaderAssociationList, row) : Guid.Empty;
					bool isStartManually = (bool) row.Cells[HeaderIsStartManually.Index].Value;
					bool isStartOnChange = (bool) row.Cells[HeaderIsStartOnChange.Index].Value;
					bool isStartOnCreate = (bool) row.Cells[HeaderIsStartOnCreate.Index].Value;
					string workflowTitle = (string) row.Cells[HeaderName.Index].Value;
					// For SP2010 rows this is the not-applicable text, but it is parsed only for
					// SP2013 reusable workflows below.
					string subscriptionListIds = (string) row.Cells[HeaderSubscriptionLists.Index].Value;

					bool isCopyContentType = false;
					string newContentTypeId = String.Empty;
					// The chosen item id is either the do-not-copy or copy option; any other id is
					// taken as the target content type id.
					if (HeaderContentType.Visible)
					{
						var contentTypeItem = (ContentTypeCellItem)((ContentTypeCell)row.Cells[HeaderContentType.Index]).Value;
						switch (contentTypeItem.Id)
						{
							case ContentTypeCell.CopyContentOptionDoNotCopy: break;
							case ContentTypeCell.ContentTypeOptionCopy: 
								isCopyContentType = true;
								break;
							default:
								newContentTypeId = contentTypeItem.Id;
								break;
						}
					}

					lock(ClientContext) { ClientContext.Clone(); }
					var uploadOptions = new WorkflowItemUploadOptions(ClientContext, Wizard.LogFile, taskListId, historyListId);
					uploadOptions.IsCopyContentType = isCopyContentType;
					uploadOptions.IsStartManually = isStartManually;
					uploadOptions.IsStartOnCreate = isStartOnCreate;
					uploadOptions.IsStartOnChange = isStartOnChange;
					uploadOptions.IsCloneContextNeeded = true;
					uploadOptions.NewContentTypeId = newContentTypeId;
					uploadOptions.WorkflowTitle = workflowTitle;
					var workflow = GetWorkflowItem(id);
					// Only SP2013 reusable workflows read the subscriptions text; names that resolve
					// to no list are dropped without error.
					if (workflow.Platform == WorkflowEngineKind.SP2013 && workflow.WorkflowType == WorkflowTemplateType.Reusable)
					{
						// Example: "Docs; Tasks;" splits into "Docs" and " Tasks", which are
						// trimmed and looked up one by one.
						uploadOptions.SubscriptionListIds.AddRange(
							subscriptionListIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
							.Where(s => !String.IsNullOrEmpty(s))
							.Select(s => GetListIdByName(s.Trim()))
							.Where(i => i != null)
							.Select(i => i.Value));
					}
					// Only list workflows carry an association list; for other types
					// AssociatedListId keeps its default.
					if (workflow.WorkflowType == WorkflowTemplateType.List) { uploadOptions.AssociatedListId = associationListId; }
					
					var action = new ActionMigrateWorkflow(workflow, uploadOptions, keeper, Wizard.IsLicensed);

					Wizard.PageActions.AddInitialAction(action);

					// show Summary 
					Wizard.PageSummary.SummaryItems.Add(new ItemSummary(workflow, uploadOptions.WorkflowTitle));
				}
			}

			// The base class has the final say after the actions are built.
			return base.Deactivated();
		}
		public override bool IsDataValid
		{
			// Adds no checks of its own; row checks run only in Deactivated through
			// IsDataTableValid.
			get { return base.IsDataValid; }
		}
		/// <summary>
		/// Checks every workflow row without stopping at the first error. Names must pass
		/// IsWorkflowNameValid, history and task lists must be non-empty, and the association list
		/// only while its column is visible. Each cell's error text is set or cleared, and any
		/// failure makes the result false.
		/// </summary>
		private bool IsDataTableValid
		{
			get
			{
				var result = true;
				foreach (DataGridViewRow row in dataGridView.Rows)
				{
					if ((Guid) row.Cells[HeaderId.Index].Value == ApplyToAllId) { continue; }

					if (!IsWorkflowNameValid(row.Cells[HeaderName.Index].Value as string))
					{
						row.Cells[HeaderName.Index].ErrorText = Resources.StrInvalidWorkflowName;
						result = false;
					}
					else
					{
						row.Cells[HeaderName.Index].ErrorText = string.Empty;
					}

					if (string.IsNullOrEmpty(row.Cells[HeaderHistoryList.Index].Value as string))
					{
						row.Cells[HeaderHistoryList.Index].ErrorText = Resources.StrErrorEmptyField;
						result = false;
					}
					else
					{
						row.Cells[HeaderHistoryList.Index].ErrorText = string.Empty;
					}

					if (string.IsNullOrEmpty(row.Cells[HeaderTasksList.Index].Value as string))
					{
						row.Cells[HeaderTasksList.Index].ErrorText = Resources.StrErrorEmptyField;
						result = false;
					}
					else
					{
						row.Cells[HeaderTasksList.Index].ErrorText = string.Empty;
					}

					if (HeaderAssociationList.Visible && string.IsNullOrEmpty(row.Cells[HeaderAssociationList.Index].Value as string))
					{
						row.Cells[HeaderAssociationList.Index].ErrorText = Resources.StrErrorEmptyField;
						result = false;
					}
					else
					{
						row.Cells[HeaderAssociationList.Index].ErrorText = string.Empty;
					}
				}
				return result;
			}
		}

		private void RefreshData()
		{
			// A load already running is not restarted; its completion handler will refill the
			// grid.
			if (IsWorkerBusy) { return; }

			// Grid and Back button stay disabled until OnRunWorkerCompleted enables them again.
			dataGridView.Enabled = false;
			panelRefreshStatus.Visible = true;
			Wizard.ValidatePage(this);
			Wizard.EnableBackButton(false);
			RunWorkerAsync();
		}

		/// <summary>
		/// Runs after the background load and fills the combo columns. Copies of the tables are
		/// used, so later changes to the page's tables do not reach the combo items.
		/// </summary>
		protected override void OnRunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			base.OnRunWorkerCompleted(sender, e);

			dataGridView.SuspendLayout();

			HeaderHistoryList.DataSource = CreateDataView(_tableHistoryList.Copy());
			HeaderHistoryList.DisplayMember = ColumnNames.DisplayName;
			HeaderHistoryList.DataPropertyName = ColumnNames.ID;
			HeaderHistoryList.Sorted = false;
			// When GetOldestRowId finds a row, its text from column 1 of the view is written into
			// every grid row, the Apply To All row included.
			Guid id = GetOldestRowId(_tableHistoryList);
			if (id != Guid.Empty)
			{
				var historyRow = ((DataView)HeaderHistoryList.DataSource).Cast<DataRowView>().Select(v => new { v, id = (Guid)v.Row[ColumnNames.ID] }).Where(a => a.id == id).Select(a => a.v);
				foreach (DataGridViewRow row in dataGridView.Rows) { row.Cells[HeaderHistoryList.Index].Value = historyRow.FirstOrDefault().Row[1] as string; }
			}

			HeaderTasksList.DataSource = CreateDataView(_tableTaskList.Copy());
			HeaderTasksList.DisplayMember = ColumnNames.DisplayName;
			HeaderTasksList.DataPropertyName = ColumnNames.ID;
			HeaderTasksList.Sorted = false;
			id = GetOldestRowId(_tableTaskList);
			if (id != Guid.Empty)
			{
				var taskRow = ((DataView)HeaderTasksList.DataSource).Cast<DataRowView>().Select(v => new { v, id = (Guid)v.Row[ColumnNames.ID] }).Where(a => a.id == id).Select(a => a.v);
				foreach (DataGridViewRow row in dataGridView.Rows) { row.Cells[HeaderTasksList.Index].Value = taskRow.FirstOrDefault().Row[1] as string; }
			}

			// Bound to a plain DataTable copy rather than a view; GetIdFromDataSource accepts
			// either.
			HeaderAssociationList.DataSource = _tableAssociationList.Copy();
			HeaderAssociationList.DisplayMember = ColumnNames.DisplayName;
			HeaderAssociationList.DataPropertyName = ColumnNames.ID;
			if (HeaderAssociationList.Visible)
			{
				foreach (DataGridViewRow row in dataGridView.Rows)
				{
					var rowId = (Guid)row.Cells[HeaderId.Index].Value;
					if (rowId == ApplyToAllId) { continue; }
					var workflow = GetWorkflowItem(rowId);
					// A workflow's association list is preselected only when exactly one list has
					// its AssociatedListTitle. No match or several matches leave the cell empty,
					// which IsDataTableValid then flags.
					var listNames = _tableAssociationList.Rows.Cast<DataRow>().Where(r => r[ColumnNames.DisplayName] as string == workflow.AssociatedListTitle).Select(r => r[ColumnNames.DisplayName] as string);
					if (!string.IsNullOrEmpty(workflow.AssociatedListTitle) && listNames.Count() == 1)
					{
						row.Cells[HeaderAssociationList.Index].Value = listNames.First();
					}
				}
			}

			dataGridView.ResumeLayout();
			panelRefreshStatus.Visible = false;
			dataGridView.Enabled = true;
			Wizard.EnableBackButton(true);

			// Shown only after the grid is re-enabled, since its Continue choice rebuilds the
			// grid.
			ShowNoWorkflowServiceDialogIfNeeded();
		}

		private void ShowNoWorkflowServiceDialogIfNeeded()
		{
			var workflows = Wizard.Workflows;
			// Triggered only when some workflow is SP2013 and workflow services are unavailable.
			// Continue keeps only the SP2010 workflows and rebuilds, Back leaves the page, and
			// Close shuts the wizard without the cancel prompt.
			if (workflows.Any(w => w.Platform == WorkflowEngineKind.SP2013) && !IsWorkflowServicesAvailable)
			{
				var workflows2010 = workflows.Where(w => w.Platform == WorkflowEngineKind.SP2010);
				var dlg = new NoWorkflowManagerDialog(false, workflows2010.Any());
				switch (dlg.ShowDialog(ParentForm))
				{
					case NoWorkflowManagerDialog.DialogResult.Continue:
						Wizard.Workflows = workflows2010.ToArray();
						RefreshDataGridControl();
						break;
					case NoWorkflowManagerDialog.DialogResult.Back:
						Wizard.MoveBackwardPage();
						break;
					case NoWorkflowManagerDialog.DialogResult.Close:
						Wizard.ShowCancelMessage = false;
						Wizard.Close();
						break;
				}
			}
		}

		private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Negative indexes come from header cells, which hold no workflow data.
			if (e.RowIndex < 0 || e.ColumnIndex < 0) { return; }

			// clear the error text from edited cell
			var cell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
			// Error text clears only once the cell has a value again, so a cell cleared back to
			// null keeps its error.
			if (!string.IsNullOrEmpty(cell.ErrorText) && cell.Value != null) { cell.ErrorText = String.Empty; }

			if ((Guid) dataGridView.Rows[e.RowIndex].Cells[HeaderId.Index].Value == ApplyToAllId)
			{
				// time to propagate some change to all other rows
				foreach (DataGridViewRow row in dataGridView.Rows)
				{
					if (row.Index != e.RowIndex)
					{
						var otherCell = row.Cells[e.ColumnIndex];
						// Setting a value here raises this handler again for that row; since it is
						// not the Apply To All row, nothing propagates further.
						if (!otherCell.ReadOnly) { otherCell.Value = cell.Value; }
					}
				}
			}

			// Revalidated after every committed change so the wizard's navigation state follows
			// the grid.
			Wizard.ValidatePage(this);
		}

		private WorkflowItemBase GetWorkflowItem(Guid id)
		{
			// Throws when no package has this id; rows are only built from Wizard.Workflows, so
			// each row id has a package.
			return Wizard.Workflows.Where(workflow => workflow.Id == id).First();
		}

		/// <summary>
		/// Maps a cell's display text back to a list id by scanning the column's table, or the
		/// table under its view, ignoring any view filter. The first row with that display name
		/// wins. Text matching no row, or a source that is neither DataTable nor DataView, throws.
		/// </summary>
		private Guid GetIdFromDataSource(DataGridViewComboBoxColumn col, DataGridViewRow row)
		{
			string displayName = row.Cells[col.Index].Value as string;
			DataTable dataSource = col.DataSource as DataTable;
			if (col.DataSource is DataView) { dataSource = (col.DataSource as DataView).Table; }
			if (dataSource == null) { throw new ArgumentException("dataSource argument should be valid DataTable."); }
			foreach (DataRow r in dataSource.Rows)
			{
				if (r[ColumnNames.DisplayName] as string == displayName) { return (Guid)r[ColumnNames.ID]; }
			}
			throw new Exception("Could not find an item with specified Display Name.");
		}

		/// <summary>
		/// Committing at once makes checkbox and combo changes raise CellValueChanged immediately
		/// instead of when the cell loses focus, so Apply To All propagates right away.
		/// </summary>
		private void dataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			//checking whether the current cell is dirty and value is changed
			if (dataGridView.IsCurrentCellDirty)
			{
				// This fires the cell value changed event handler
				dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		/// <summary>
		/// Handles cell begin edit event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellCancelEventArgs"/> instance containing the event data.</param>
		private void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			// Only the name cell of the Apply To All row is locked, keeping its label fixed while
			// its other cells stay editable.
			if (e.ColumnIndex != HeaderName.Index) { return; }
			if ((Guid) dataGridView.Rows[e.RowIndex].Cells[HeaderId.Index].Value == ApplyToAllId)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) { components.Dispose(); }
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change its contents with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSettingsMulti));
			this.dataGridView = new System.Windows.Forms.DataGridView();
			this.HeaderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.HeaderName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.HeaderAssociationList = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.HeaderHistoryList = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.HeaderTasksList = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.HeaderIsStartManually = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.HeaderIsStartOnCreate = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.HeaderIsStartOnChange = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
			this.panelRefreshStatus = new System.Windows.Forms.Panel();
			this.labelRefreshingLists = new System.Windows.Forms.Label();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this._tableTaskList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._tableHistoryList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._tableAssociationList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._tableContentType)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.panelRefreshStatus.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToResizeRows = false;
			this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
			this.dataGridView.BackgroundColor = System.Drawing.SystemColors.ButtonFace;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.HeaderId,
            this.HeaderName,
            this.HeaderAssociationList,
            this.HeaderHistoryList,
            this.HeaderTasksList,
            this.HeaderIsStartManually,
            this.HeaderIsStartOnCreate,
            this.HeaderIsStartOnChange});
			this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView.Location = new System.Drawing.Point(20, 6);
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.RowHeadersWidth = 20;
			this.dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGridView.Size = new System.Drawing.Size(430, 335);
			this.dataGridView.TabIndex = 0;
			this.dataGridView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView_CellBeginEdit);
			this.dataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellValueChanged);
			this.dataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView_CurrentCellDirtyStateChanged);
			// 
			// HeaderId
			// 
			this.HeaderId.HeaderText = "Id";
			this.HeaderId.Name = "HeaderId";
			this.HeaderId.ReadOnly = true;
			this.HeaderId.Visible = false;
			this.HeaderId.Width = 41;
			// 
			// HeaderName
			// 
			this.HeaderName.HeaderText = "Workflow Name";
			this.HeaderName.MaxInputLength = 255;
			this.HeaderName.Name = "HeaderName";
			this.HeaderName.Width = 108;
			// 
			// HeaderAssociationList
			// 
			this.HeaderAssociationList.HeaderText = "Association List";
			this.HeaderAssociationList.Name = "HeaderAssociationList";
			this.HeaderAssociationList.Visible = false;
			this.HeaderAssociationList.Width = 86;
			// 
			// HeaderHistoryList
			// 
			this.HeaderHistoryList.HeaderText = "History List";
			this.HeaderHistoryList.Name = "HeaderHistoryList";
			this.HeaderHistoryList.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.HeaderHistoryList.Width = 83;
			// 
			// HeaderTasksList
			// 
			this.HeaderTasksList.HeaderText = "Task List";
			this.HeaderTasksList.Name = "HeaderTasksList";
			this.HeaderTasksList.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.HeaderTasksList.Width = 75;
			// 
			// HeaderIsStartManually
			// 
			this.HeaderIsStartManually.HeaderText = "Start Manually";
			this.HeaderIsStartManually.Name = "HeaderIsStartManually";
			this.HeaderIsStartManually.Width = 80;
			// 
			// HeaderIsStartOnCreate
			// 
			this.HeaderIsStartOnCreate.HeaderText = "Start on Create";
			this.HeaderIsStartOnCreate.Name = "HeaderIsStartOnCreate";
			this.HeaderIsStartOnCreate.Width = 84;
			// 
			// HeaderIsStartOnChange
			// 
			this.HeaderIsStartOnChange.HeaderText = "Start on Change";
			this.HeaderIsStartOnChange.Name = "HeaderIsStartOnChange";
			this.HeaderIsStartOnChange.Width = 90;
			// 
			// panelRefreshStatus
			// 
			this.panelRefreshStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelRefreshStatus.Controls.Add(this.labelRefreshingLists);
			this.panelRefreshStatus.Location = new System.Drawing.Point(19, 347);
			this.panelRefreshStatus.Name = "panelRefreshStatus";
			this.panelRefreshStatus.Size = new System.Drawing.Size(408, 22);
			this.panelRefreshStatus.TabIndex = 9;
			// 
			// labelRefreshingLists
			// 
			this.labelRefreshingLists.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelRefreshingLists.BackColor = System.Drawing.SystemColors.Info;
			this.labelRefreshingLists.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelRefreshingLists.Location = new System.Drawing.Point(0, 0);
			this.labelRefreshingLists.Name = "labelRefreshingLists";
			this.labelRefreshingLists.Size = new System.Drawing.Size(405, 20);
			this.labelRefreshingLists.TabIndex = 0;
			this.labelRefreshingLists.Text = "Downloading data from the SharePoint website...";
			this.labelRefreshingLists.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.HeaderText = "Id";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.Visible = false;
			this.dataGridViewTextBoxColumn1.Width = 41;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.HeaderText = "Workflow Name";
			this.dataGridViewTextBoxColumn2.MaxInputLength = 255;
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.Width = 108;
			// 
			// PageSettingsMulti
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelRefreshStatus);
			this.Controls.Add(this.dataGridView);
			this.Description = resources.GetString("$this.Description");
			this.Name = "PageSettingsMulti";
			this.Padding = new System.Windows.Forms.Padding(17, 3, 20, 0);
			this.Title = "Settings";
			((System.ComponentModel.ISupportInitialize)(this._tableTaskList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._tableHistoryList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._tableAssociationList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._tableContentType)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.panelRefreshStatus.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#region Form Controls

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridView dataGridView;
		private System.ComponentModel.BackgroundWorker backgroundWorker;
		private System.Windows.Forms.Panel panelRefreshStatus;
		private System.Windows.Forms.Label labelRefreshingLists;
		/// <summary>
		/// Holds each workflow's id, or ApplyToAllId for the first row; hidden and read-only.
		/// </summary>
		private DataGridViewTextBoxColumn HeaderId;
		/// <summary>
		/// Input is capped at 255 characters; IsDataTableValid checks the rest through
		/// IsWorkflowNameValid.
		/// </summary>
		private DataGridViewTextBoxColumn HeaderName;
		/// <summary>
		/// Made visible in RefreshDataGridControl only for list workflows; its visibility also
		/// decides whether it is validated and read.
		/// </summary>
		private DataGridViewComboBoxColumn HeaderAssociationList;
		private DataGridViewComboBoxColumn HeaderHistoryList;
		private DataGridViewComboBoxColumn HeaderTasksList;
		private DataGridViewCheckBoxColumn HeaderIsStartManually;
		private DataGridViewCheckBoxColumn HeaderIsStartOnCreate;
		private DataGridViewCheckBoxColumn HeaderIsStartOnChange;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

		#endregion //Form Controls
	}
}
