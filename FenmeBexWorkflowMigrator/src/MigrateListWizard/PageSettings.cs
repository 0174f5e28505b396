/*
 * Drives the list-migration options wizard page in two background phases. On activation it shows
 * or hides options by item type, then builds ListItemUploadOptions on backgroundWorkerRefresh and
 * copies them into the checkboxes. On Next, Deactivated writes the controls back into Options and,
 * while list dependencies are still pending, keeps the wizard on this page and runs
 * bwListDependencies. That worker builds migration actions, adds them to the actions and summary
 * pages on the UI thread, waits for term sets, and then moves the wizard forward itself. While
 * either worker runs, the panel is disabled and IsDataValid returns false.
 */
#region Usings

using FenmeBex.Migrator.UI.Model;
using FenmeBex.SharePointModel;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowMigrator.MigrateWorkflowWizard;
using PelriRia.ExchangeSearch.Controls;
using Microsoft.SharePoint.Client;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

#endregion Usings

namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
  public partial class PageSettings : PageBase
  {
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Limits the trial warning dialog to one showing per page instance, while the workflow boxes
    /// are still disabled on every check.
    /// </summary>
    private bool _wasWorkflowWarningDisplayed;

    /// <summary>
    /// The item the current Options were built for, compared by reference in the refresh worker to
    /// decide whether Options must be rebuilt.
    /// </summary>
    private FenmeBex.WorkflowManagement.Lists.ListItem _item;

    ///<summary>
    /// Constructor for Winform Designer support. Not for use
    ///</summary>
    public PageSettings()
    {
      InitializeComponent();
    }


    ///<summary>
    /// Preferred constructor
    ///</summary>
    ///<param name="wizard">The wizard that owns this page</param>
    public PageSettings(Wizard wizard) : base(wizard)
    {
      InitializeComponent();
    }

    /// <inheritdoc />
    public override bool IsDataValid
    {
      get
      {
        // Options stays null until the first refresh succeeds, so Next is blocked until then.
        if (Options == null)
          return false;
        if (string.IsNullOrEmpty(textListTitle.Text))
          return false;
        if (backgroundWorkerRefresh.IsBusy)
          return false;
        if (bwListDependencies.IsBusy)
          return false;
        // The panel is disabled during both background phases, and during a failed first refresh,
        // which leaves Options null.
        if (!panelControls.Enabled)
          return false;

        return base.IsDataValid;
      }
    }

    /// <summary>
    /// Upload options for the list that is being migrated
    /// </summary>
    public ListItemUploadOptions Options { get; private set; }

    /// <summary>
    /// The item that is being migrated
    /// </summary>
    protected FenmeBex.WorkflowManagement.Lists.ListItem Item
    {
      // The page always works on the first entry of Wizard.ListItems.
      get { return Wizard.ListItems[0]; }
    }



    /// <inheritdoc />
    public override void Activated()
    {
      base.Activated();

      // Reset on every visit, so the next Next recomputes actions from possibly changed options.
      _needListDependencies = true;

      // Only list items have attachments
      checkCopyAttachments.Visible = Item.Type == ListItemType.List;
      checkCopyFileVersionHistory.Visible = Item.Type == ListItemType.Library;
      // The folder filter also needs Item.Context, because the Browse button opens a folder dialog
      // on that context.
      checkCopySpecifiedFolders.Visible = Item.Type == ListItemType.Library && Item.Context != null;
      
      BeginRefreshData();
    }

    /// <summary>
    /// Disables copying workflows when the license is not valid
    /// </summary>
    protected void DisableWorflowsInTrial()
    {
      if (!Wizard.IsLicensed && !TrialLimitations.EnableWorkflowMigration)
      {
        if (!_wasWorkflowWarningDisplayed)
        {
          _wasWorkflowWarningDisplayed = true;
          var warningDialog = new MigrateWizard.TrialWarningDialog(string.Format(Properties.Resources.StrTrialWorkflowDisabled, Globals.ProductName));
          warningDialog.ShowDialog(Wizard);
        }
        // Unchecking raises CheckedChanged, which re-enters this method; the flag is already set,
        // so no second dialog appears and the boxes are already unchecked, which ends the
        // recursion.
        checkCopyListWorkflows.Enabled = false;
        checkCopyReusableWorkflows.Enabled = false;
        checkCopyListWorkflows.Checked = false;
        checkCopyReusableWorkflows.Checked = false;
      }
    }

    /// <inheritdoc />
    public override bool Deactivated()
    {
      // Runs on both Back and Next, so edits are kept in Options before the page is left.
      UpdateOptions();

      if (Wizard.MoveForward && _needListDependencies)
      {
        Wizard.PageActions.ClearInitialActions();
        Wizard.PageSummary.SummaryItems.Clear();

        CreateMigrationActionsAsync();
        // Returning false cancels this move; the completion handler clears _needListDependencies
        // and calls MoveForwardPage, so the second Deactivated reaches base.
        return false;
      }
      return base.Deactivated();
    }

    #region RefreshBackgorund

    // Gets new list title and sets upload options
    private void backgroundWorkerRefresh_DoWork(object sender, DoWorkEventArgs e)
    {
      // Options are rebuilt only when missing or when the target site URL or the list has changed
      // since they were made, so user edits survive a return to this page with the same list and
      // target.
      if (Options == null || Options.TargetSiteContext.Url != Wizard.TargetClientContext.Url || _item != Item)
      {
        Options = new ListItemUploadOptions(Wizard.TargetClientContext.Clone(), Item.Title, Wizard.LogFile);
        _item = Item;
      }
    }

    /// <summary>
    /// On error the controls are not reloaded, but the panel is re-enabled so the user can correct
    /// the input or go back.
    /// </summary>
    private void backgroundWorkerRefresh_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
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

    /// <summary>
    /// The panel is disabled before the worker starts, and ValidatePage then sees the busy worker
    /// and blocks Next.
    /// </summary>
    private void BeginRefreshData()
    {
      if (backgroundWorkerRefresh.IsBusy)
        return;

      panelControls.Enabled = false;
      panelRefreshStatus.Visible = true;
      Wizard.ValidatePage(this);

      backgroundWorkerRefresh.RunWorkerAsync();
    }

    #endregion
    private void checkCopyListItems_CheckedChanged(object sender, EventArgs e)
    {
      checkCopyAttachments.Enabled = checkCopyListItems.Checked;
      // Attachments follow list items: unchecking items unchecks and disables attachments, and
      // checking them enables and checks it again.
      checkCopyAttachments.Checked = checkCopyAttachments.Enabled;
    }

    private void textListTitle_TextChanged(object sender, EventArgs e)
    {
      Wizard.ValidatePage(this);
    }

    private void UpdateControls()
    {
      textListTitle.Text = Options.NewListTitle;
      checkCopyListItems.Checked = Options.IsCopyListItems;
      checkCopyPermissions.Checked = Options.IsCopyPermissions;
      checkCopyAttachments.Checked = Options.IsCopyAttachments;
      checkCopyContentTypes.Checked = Options.IsCopyContentTypes;
      checkCopyListWorkflows.Checked = Options.IsCopyListWorkflows;
      checkCopyReusableWorkflows.Checked = Options.IsCopyReusableWorkflows;
      checkCopyViews.Checked = Options.IsCopyViewPages;
      checkCopyLookupLists.Checked = Options.IsCopyLookupLists;
      checkCopyFileVersionHistory.Checked = Options.IsCopyFileVersions;

      // With no folders the text box keeps its previous contents.
      if (Options.SourceFolders.Any())
      {
        textSourceFolders.Text = string.Join(";", Options.SourceFolders);
      }
      
    }

    private void UpdateOptions()
    {
      if (Options == null)
        return;

      Options.NewListTitle = textListTitle.Text;
      Options.IsCopyListItems = checkCopyListItems.Checked;
      Options.IsCopyPermissions = checkCopyPermissions.Checked;
      Options.IsCopyAttachments = checkCopyAttachments.Checked;
      Options.IsCopyContentTypes = checkCopyContentTypes.Checked;
      Options.IsCopyListWorkflows = checkCopyListWorkflows.Checked;
      Options.IsCopyReusableWorkflows = checkCopyReusableWorkflows.Checked;
      Options.IsCopyViewPages = checkCopyViews.Checked;
      Options.IsCopyLookupLists = checkCopyLookupLists.Checked;
      Options.IsCopyFileVersions = checkCopyFileVersionHistory.Checked;

      // Otherwise SourceFolders keeps its earlier value. For example, "Docs\A;/;B;" becomes
      // "Docs/A;/;B;", splits into "Docs/A", "/" and "B", and the bare "/" is dropped.
      if (checkCopySpecifiedFolders.Checked && checkCopySpecifiedFolders.Visible && !string.IsNullOrEmpty(textSourceFolders.Text))
      {
        Options.SourceFolders = textSourceFolders.Text.Replace('\\', '/')
          .Split(new []{';'}, StringSplitOptions.RemoveEmptyEntries)
          .Select(s => s.Trim())
          .Where(s => s != "/");
      }
    }


    #region Dependencies

    /// <summary>
    /// Back is disabled as well, so the user cannot leave the page while actions are being built.
    /// </summary>
    private void CreateMigrationActionsAsync()
    {
      if (bwListDependencies.IsBusy)
        return;

      panelControls.Enabled = false;
      panelRefreshStatus.Visible = true;
      Wizard.ValidatePage(this);
      Wizard.EnableBackButton(false);
      bwListDependencies.RunWorkerAsync();
    }

    private void bwListDependencies_DoWork(object sender, DoWorkEventArgs e)
    {
      // Shows the apply-to-all choice but leaves it disabled, because this page migrates one item.
      var keeper = new OverwriteOptionKeeper(Wizard, showApplyToAll: true)
      {
        EnableApplyToAllOption = false
      };

      var actionFactory = new MigrateListActionFactory(Wizard.TargetClientContext, Wizard.AllLists, keeper, Wizard.LogFile, Wizard.IsLicensed);
      actionFactory.AddItem(Item, Options);
      var actions = actionFactory.GetActions();

      Exception asyncException = null;

      if (!IsDisposed)
      {
        // Invoke runs the delegate synchronously on the UI thread, because the wizard's pages are
        // changed here.
        Invoke(new Action(() =>
          {
            // The form may have been disposed or lost its handle between the outer check and the
            // marshalled call.
            if (IsDisposed || !IsHandleCreated)
              return;
            try
            {
              foreach (var action in actions)
              {
                Wizard.PageActions.AddInitialAction(action);

                var listAction = action as ActionMigrateList;
                if (listAction != null)
                {
                  Wizard.PageSummary.SummaryItems.Add(new ItemSummary(listAction.Item, listAction.Options.NewListTitle));
                }
              }
            }
            catch (Exception ex)
            {
              // Captured and rethrown on the worker thread, so the BackgroundWorker reports the
              // failure through e.Error.
              asyncException = ex;
            }
          }));

        if (asyncException != null)
          throw asyncException;
      }
      // Wait for term sets to finish loading
      while (!Wizard.IsTermSetsDownloadComplete)
        System.Threading.Thread.Sleep(200);
    }

    private void bwListDependencies_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // The error is logged and shown, and the page is enabled again without moving the wizard
      // forward, so Next tries again.
      if (e.Error != null)
      {
        // Actions already added to the wizard remain; Deactivated clears them before the next
        // attempt.
        logger.Error(e.Error, "Error getting list dependencies.");
        MessageBox.Show(this, e.Error.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        panelControls.Enabled = true;
        panelRefreshStatus.Visible = false;
        Wizard.ValidatePage(this);
        Wizard.EnableBackButton(true);
        return;
      }

      UpdateControls();

      panelControls.Enabled = true;
      panelRefreshStatus.Visible = false;
      Wizard.ValidatePage(this);
      Wizard.EnableBackButton(true);
      // Must be cleared before MoveForwardPage, which calls Deactivated again; if it is still
      // true, the worker restarts instead of the wizard moving on.
      _needListDependencies = false;
      Wizard.MoveForwardPage();
    }
    private bool _needListDependencies = true;
    #endregion
    private void checkCopySpecifiedFolders_CheckedChanged(object sender, EventArgs e)
    {
      // The folder box and Browse button can only be used while the filter is checked.
      panelFoldersToCopy.Enabled = checkCopySpecifiedFolders.Checked;
    }

    private void checkCopySpecifiedFolders_VisibleChanged(object sender, EventArgs e)
    {
      // The folder panel is hidden whenever the checkbox is hidden, for example for lists.
      panelFoldersToCopy.Visible = checkCopySpecifiedFolders.Visible;
    }
    private void buttonBrowseSourceFolders_Click(object sender, EventArgs e)
    {
      // Parses the current text into Options.SourceFolders first, so the dialog can preselect
      // those folders.
      UpdateOptions();
      var rootFolder = Item.Context.Web.Lists.GetById(Item.Id).RootFolder;
      var folderDialog = new WorkflowMigrator.FilesDownloadWizard.FolderSelectDialog(Item.Context, new[] {rootFolder});

      if (!string.IsNullOrEmpty(textSourceFolders.Text))
      {
        folderDialog.SelectedFolders = Options.SourceFolders;
      }

      if (folderDialog.ShowDialog() == DialogResult.OK)
      {
        // The chosen folders replace the list, and UpdateControls writes them back joined by ';'.
        Options.SourceFolders = folderDialog.SelectedFolders;
        UpdateControls();
      }

    }
    /// <summary>
    /// Both workflow checkboxes run the trial check, so checking either one in an unlicensed trial
    /// reverts both.
    /// </summary>
    private void checkCopyListWorkflows_CheckedChanged(object sender, EventArgs e)
    {
      DisableWorflowsInTrial();
    }

    private void checkCopyReusableWorkflows_CheckedChanged(object sender, EventArgs e)
    {
      DisableWorflowsInTrial();
    }
  }
}
