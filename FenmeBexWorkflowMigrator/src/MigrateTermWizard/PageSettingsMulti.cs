using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.MigrateWorkflowWizard;
using PageBase=FenmeBex.WorkflowMigrator.MigrateTermWizard.PageBase;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Taxonomy;

namespace FenmeBex.WorkflowMigrator.MigrateTermWizard
{
	/// <summary>
	/// Options page.
	/// </summary>
	public partial class PageSettingsMulti : PageBase
	{
		private TermItemUploadOptions[] _options;
		private TermItem[] _items;

		/// <summary>
		/// Initializes a new instance of the <see cref="PageSettingsMulti"/> class.
		/// </summary>
		public PageSettingsMulti()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PageSettingsMulti"/> class with the specified wizard.
		/// </summary>
		/// <param name="wizard">The wizard that hosts the page.</param>
		public PageSettingsMulti(Wizard wizard)
			: base(wizard)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets upload options.
		/// </summary>
		public TermItemUploadOptions[] Options
		{
			get
			{
				// This returns a copy of the array, but the option objects inside it are shared.
				// It is valid only after the first refresh has built _options.
				return (TermItemUploadOptions[]) _options.Clone();
			}
		}

		/// <summary>
		/// Gets the list of selected items.
		/// </summary>
		protected TermItem[] Items
		{
			get
			{
				return Wizard.Terms;
			}
		}

		/// <summary>
		/// Notifies the page that it is now the current page of the wizard.
		/// </summary>
		public override void Activated()
		{
			base.Activated();
			BeginRefreshData();
		}

		/// <summary>
		/// Notifies a page that it is no longer the current page of its parent wizard.
		/// </summary>
		/// <returns>True if the page can be deactivated, otherwise false.</returns>
		public override bool Deactivated()
		{
			UpdateOptions();
			if (Wizard.MoveForward)
			{
				// Empty titles block the forward move, and each empty cell is marked with an
				// error.
				if (!IsDataTableValid) return false;
				Wizard.PageActions.ClearInitialActions();
				Wizard.PageSummary.SummaryItems.Clear();
				// One keeper serves every action, and apply-to-all stays enabled, unlike the
				// single-item page.
				var keeper = new OverwriteOptionKeeper(Wizard, true);
				// Items, _options and grid rows share the same index. Entries without a target
				// context are left out.
				for (int i = 0; i < Items.Count(); i++)
				{
					var item = Items[i];
					var options = _options[i];
					if (options.TargetSiteContext != null)
					{
						var action = new ActionMigrateTerm(item, keeper, options, Wizard.IsLicensed);
						Wizard.PageActions.AddInitialAction(action);
						Wizard.PageSummary.SummaryItems.Add(new ItemSummary(item, options.NewTermTitle));
					}
				}
			}
			return base.Deactivated();
		}

		private void BeginRefreshData()
		{
			if (backgroundWorkerRefresh.IsBusy) return;
			// With no rows, IsDataValid reports false until the refresh finishes.
			dataGrid.Rows.Clear();
			panelControls.Enabled = false;
			panelRefreshStatus.Visible = true;
			Wizard.ValidatePage(this);
			backgroundWorkerRefresh.RunWorkerAsync();
		}

		private void backgroundWorkerRefresh_DoWork(object sender, DoWorkEventArgs e)
		{
			// Only the first entry is compared because all entries are built from the same target
			// context and term. Titles edited for the same site, target and items survive
			// reactivation.
			if (_options == null || _options[0].TargetSiteContext.Url != Wizard.TargetClientContext.Url || _options[0].TargetTerm.Id != Wizard.TargetTerm.Id || !_items.SequenceEqual(Items))
			{
				_options = new TermItemUploadOptions[Items.Length];
				for (int i = 0; i < Items.Count(); i++)
				{
					_options[i] = new TermItemUploadOptions(Wizard.TargetClientContext.Clone(), Items[i].Title, Wizard.TargetTerm, Wizard.LogFile);
				}
				_items = Items;
			}
		}

		/// <summary>
		/// Gets whether the field values are valid.
		/// </summary>
		public override bool IsDataValid
		{
			get
			{
				if (backgroundWorkerRefresh.IsBusy)
					return false;
				if (dataGrid.Rows.Count == 0)
					return false;
				foreach (DataGridViewRow row in dataGrid.Rows)
				{
					// This check marks no cells; IsDataTableValid sets the error texts.
					if (string.IsNullOrEmpty(row.Cells[columnTermTitle.Index].Value as string)) return false;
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
			// This adds one row per item in Items order, so row i shows _options[i].
			dataGrid.Rows.Add(Items.Length);
			dataGrid.ClearSelection();
			UpdateControls();
			panelControls.Enabled = true;
			panelRefreshStatus.Visible = false;
			Wizard.ValidatePage(this);
		}

		private void UpdateControls()
		{
			if (_options == null) return;
			for (int i = 0; i < _options.Length; i++)
			{
				var options = _options[i];
				dataGrid.Rows[i].SetValues(options.NewTermTitle);
			}
		}

		private void UpdateOptions()
		{
			// While the refresh runs, the rows are cleared and the options keep the values saved.
			if (_options == null || backgroundWorkerRefresh.IsBusy) return;
			for (int i = 0; i < _options.Length; i++)
			{
				var options = _options[i];
				var row = dataGrid.Rows[i];
				options.NewTermTitle = (string)row.Cells[columnTermTitle.Index].Value;
			}
		}

		private void dataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
			var cell = dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
			// The error mark clears once a value is entered, and it is re-evaluated on the next
			// forward move.
			if (!string.IsNullOrEmpty(cell.ErrorText) && cell.Value != null)
			{
				cell.ErrorText = string.Empty;
			}
			Wizard.ValidatePage(this);
		}

		private bool IsDataTableValid
		{
			get
			{
				var result = true;
				foreach (DataGridViewRow row in dataGrid.Rows)
				{
					if (string.IsNullOrEmpty(row.Cells[columnTermTitle.Index].Value as string))
					{
						row.Cells[columnTermTitle.Index].ErrorText = Properties.Resources.StrTitleCannotBeEmpty;
						result = false;
					}
					else
					{
						row.Cells[columnTermTitle.Index].ErrorText = string.Empty;
					}
				}
				return result;
			}
		}
	}
}
