using System;
using System.ComponentModel;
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
	public partial class PageSettings : PageBase
	{
		private TermItem _item;

		/// <summary>
		/// Initializes a new instance of the <see cref="PageSettings"/> class.
		/// </summary>
		public PageSettings()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PageSettings"/> class with the specified wizard.
		/// </summary>
		/// <param name="wizard">The wizard that hosts the page.</param>
		public PageSettings(Wizard wizard)
			: base(wizard)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets whether the field values are valid.
		/// </summary>
		public override bool IsDataValid
		{
			get
			{
				if (Options == null) return false;
				if (string.IsNullOrEmpty(Options.NewTermTitle)) return false;
				// The page stays invalid while the worker may still be replacing Options.
				if (bwRefreshData.IsBusy) return false;
				return base.IsDataValid;
			}
		}

		/// <summary>
		/// Gets the selected term item.
		/// </summary>
		protected TermItem Item
		{
			get
			{
				// This page handles only the first selected term set, so Terms must hold at least
				// one item.
				return Wizard.Terms[0];
			}
		}

		/// <summary>
		/// Gets upload options.
		/// </summary>
		public TermItemUploadOptions Options { get; private set; }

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
		/// <returns>true if the page can be deactivated; otherwise, false.</returns>
		public override bool Deactivated()
		{
			UpdateOptions();
			// Only a forward move rebuilds the queued action and the summary. Apply-to-all is
			// turned off because there is a single item.
			if (Wizard.MoveForward)
			{
				Wizard.PageActions.ClearInitialActions();
				var keeper = new OverwriteOptionKeeper(Wizard, true) { EnableApplyToAllOption = false };
				var action = new ActionMigrateTerm(Item, keeper, Options, Wizard.IsLicensed);
				Wizard.PageActions.AddInitialAction(action);
				Wizard.PageSummary.SummaryItems.Clear();
				Wizard.PageSummary.SummaryItems.Add(new ItemSummary(Item, Options.NewTermTitle));
			}
			return base.Deactivated();
		}

		/// <summary>
		/// Updates the form controls.
		/// </summary>
		protected void UpdateControls()
		{
			if (Options == null) return;
			// Setting the text raises TextChanged, which writes the value back to Options and
			// revalidates.
			textTermTitle.Text = Options.NewTermTitle;
		}

		/// <summary>
		/// Updates options.
		/// </summary>
		protected void UpdateOptions()
		{
			if (Options == null) return;
			Options.NewTermTitle = textTermTitle.Text;
		}

		/// <summary>
		/// Loads data from the target SharePoint site.
		/// </summary>
		public void BeginRefreshData()
		{
			if (bwRefreshData.IsBusy) return;
			panelControls.Enabled = false;
			panelRefreshStatus.Visible = true;
			Wizard.ValidatePage(this);
			bwRefreshData.RunWorkerAsync();
		}

		private void bwRefreshData_DoWork(object sender, DoWorkEventArgs e)
		{
			// This runs on the worker thread. Options are rebuilt only on the first load or after
			// the target site URL, the target term or the item changes, so a title edited earlier
			// survives reactivation for the same site, target and item.
			if (Options == null || Options.TargetSiteContext.Url != Wizard.TargetClientContext.Url || Options.TargetTerm.Id != Wizard.TargetTerm.Id || _item != Item)
			{
				Options = new TermItemUploadOptions(Wizard.TargetClientContext.Clone(), Item.Title, Wizard.TargetTerm, Wizard.LogFile);
				_item = Item;
			}
		}

		private void bwRefreshData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// This runs on the UI thread after the worker is no longer busy, so this validation
			// can succeed.
			if (e.Error != null)
			{
				WriteLogFull(e.Error.ToString());
				MessageBox.Show(this, e.Error.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				UpdateControls();
			}
			panelControls.Enabled = true;
			panelRefreshStatus.Visible = false;
			Wizard.ValidatePage(this);
		}

		private void textTermTitle_TextChanged(object sender, EventArgs e)
		{
			UpdateOptions();
			ValidatePage();
		}
	}
}
