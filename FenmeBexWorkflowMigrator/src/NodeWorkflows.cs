/*
 * Lists the SharePoint workflows of the parent site in a tree node and drives the refresh, delete,
 * save, load and migrate actions on them. Refresh and delete run on thread-pool threads and send
 * every view update back to the UI thread through View.BeginInvoke or View.Invoke. A refresh reads
 * 2010-style workflows and, on servers with major version 15 or higher, 2013-style workflows in
 * parallel, then looks up the default workflow history list. The IsRefreshInProgress flag stops
 * overlapping refreshes and is cleared on the UI thread once results are applied. A delete always
 * ends by starting a refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Config;
using Microsoft.SharePoint.Client;
using NLog;
using Globals = FenmeBex.WorkflowMigrator.Config.Globals;
using Logger = NLog.Logger;
using Resources = FenmeBex.WorkflowMigrator.Properties.Resources;
using Thread = System.Threading.Thread;
using ThreadPool = System.Threading.ThreadPool;
using WaitCallback = System.Threading.WaitCallback;

namespace FenmeBex.WorkflowMigrator
{
    public sealed class NodeWorkflows : NodeSiteChild
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public NodeWorkflows()
            : base(Resources.StrNodeWorkflows)
        {
            View = new NodeWorkflowsControlEx(this);
            IconIndex = (int)TreeIconIndex.NodeWorkflows;
        }

        /// <summary>
        /// Narrows base.View to the workflows view interface; the cast holds because the
        /// constructor assigns a NodeWorkflowsControlEx.
        /// </summary>
        private INodeWorkflowsView View
        {
            get { return ((INodeWorkflowsView)base.View); }
            set { base.View = value; }
        }

        public IEnumerable<WorkflowItemBase> SelectedWorkflows
        {
            get { return View.SelectedWorkflows; }
        }

        #region NodeMustHave's members

        public override NodeSiteType NodeType
        {
            get { return NodeSiteType.Workflows; }
        }

        /// <summary>
        /// The header first shows the parent's cached site information; RefreshDataImpl replaces it
        /// with freshly fetched information once it is loaded.
        /// </summary>
        public override void RefreshData()
        {
            if (IsRefreshInProgress)
                return;

            base.RefreshData();

            View.UpdateHeader(Parent.Title, Parent.SiteInformation);
            View.ShowProgress(Resources.StrRefreshing2010Workflows);

            ThreadPool.QueueUserWorkItem(o => RefreshDataImpl());
        }

        /// <summary>
        /// Runs on a worker thread. The locals below are captured by the closures posted to the UI
        /// thread in the finally block, so they carry the result or the error across threads.
        /// </summary>
        public void RefreshDataImpl()
        {
            IEnumerable<WorkflowItemBase> workflows = null;
            Exception getWorkflowsException = null;
            Guid defaultWorkflowHistoryList = Guid.Empty;

            try
            {
                CreateClientContext();
                
                SiteInformation siteInfo = GetSiteInformation();
                View.BeginInvoke(() => View.UpdateHeader(Parent.Title, siteInfo));

                // Both tasks are created unstarted, so the 2013 task can be swapped for a real
                // query before either one starts.
                var workflows2010Task = new System.Threading.Tasks.Task<IEnumerable<WorkflowItemBase>>(() => WorkflowManager.GetWorkflows(ClientContext, progress => View.BeginInvoke(() => View.UpdateProgress(progress, Resources.StrRefreshing2010Workflows))));
                var workflows2013Task = new System.Threading.Tasks.Task<IEnumerable<WorkflowItemBase>>(() => new WorkflowItemBase[0]);
                if (ClientContext.ServerVersion.Major >= 15)
                {
                    // Uses a cloned ClientContext so the two queries do not share one context
                    // while running at the same time. 2013 progress reports that arrive before the
                    // 2010 task completes are dropped, so the two progress streams never overwrite
                    // each other.
                    workflows2013Task = new System.Threading.Tasks.Task<IEnumerable<WorkflowItemBase>>(() => WorkflowManager13.GetWorkflows(ClientContext.Clone(), progress => View.BeginInvoke(() => { if (workflows2010Task.IsCompleted) View.UpdateProgress(progress); })));
                }

                workflows2010Task.Start();
                workflows2013Task.Start();

                workflows2010Task.Wait();

                if (ClientContext.ServerVersion.Major >= 15)
                {
                    // The progress caption switches to the 2013 message only after the 2010 query
                    // has finished.
                    View.BeginInvoke(() => View.ShowProgress(Resources.StrRefreshing2013Workflows));
                }

                workflows2013Task.Wait();

                // check exceptions in tasks
                if (workflows2010Task.IsFaulted)
                    throw workflows2010Task.Exception;
                if (workflows2013Task.IsFaulted)
                    throw workflows2013Task.Exception;

                // Union is deferred and drops duplicates under the default equality of
                // WorkflowItemBase; it is enumerated later, when the view consumes it on the UI
                // thread.
                workflows = workflows2010Task.Result.Union(workflows2013Task.Result);

                // checking default list using 2010 API, because it can be not full result set
                View.BeginInvoke(() =>
                    View.UpdateProgress(100, Resources.StrGettingDefaultHistoryList));
                var logWriter = new TraceLogWriter();
                var workflowListService = new WorkflowListService(ClientContext, logWriter);
                // If any earlier step throws, this is skipped and the value stays Guid.Empty.
                defaultWorkflowHistoryList = workflowListService.GetDefaultWorkflowHistoryList();
                View.BeginInvoke(() =>
                    View.UpdateProgress(100));

                // show 100% progress before hiding for a while
                Thread.Sleep(300);
            }
            catch (Exception e)
            {
                // The error is stored here and reported later on the UI thread.
                getWorkflowsException = e;
            }
            finally
            {
                // BeginInvoke needs a window handle; when the view has never been shown, the
                // refresh result would be lost, so this polls until the handle exists or the view
                // is disposed.
                while (!View.Control.IsHandleCreated && !View.Control.IsDisposed)
                    Thread.Sleep(500);

                // Delegates posted through BeginInvoke run in the order they are posted, so the
                // progress bar is hidden before the list is updated.
                View.BeginInvoke(() => 
                    View.HideProgress());

                // do it in View's thread
                View.BeginInvoke(() =>
                {
                    try
                    {
                        // workflows stays null when the fetch failed, so the list keeps its
                        // previous contents. DefaultHistoryList is still assigned, which leaves it
                        // at Guid.Empty unless the lookup completed.
                        if (workflows != null)
                        {
                            View.UpdateWorkflowsList(workflows);
                        }
                        View.DefaultHistoryList = defaultWorkflowHistoryList;
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e);
                        // An error raised while applying the results is handled like a fetch
                        // error: it disables the panel and is shown to the user below.
                        getWorkflowsException = e;
                    }
                    finally
                    {
                        IsRefreshInProgress = false;
                        // The flag was just cleared, so this reduces to being connected with no
                        // error.
                        Console.PanelWorkflow.Enabled = IsConnected && !IsRefreshInProgress && getWorkflowsException == null;

                        // Runs after the list has been replaced, so selection-dependent state
                        // reflects the new contents.
                        View.OnSelectionChanged();

                        if (getWorkflowsException != null)
                            View.ShowAlertMessage(Resources.StrCantGetItemsList, getWorkflowsException.Message);
                    }
                });
            }
        }

        public void DeleteSelectedWorkflows()
        {
            View.ShowProgress(Resources.StrDeleting);
            ThreadPool.QueueUserWorkItem(o => DeleteSelectedWorkflowsImpl());
        }

        public void DeleteSelectedWorkflowsImpl()
        {
            string currentWorkflowTitle = string.Empty;

            try
            {
                int deletedWorkflows = 0;

                IEnumerable<WorkflowItemBase> selectedWorkflows = null;

                // Invoke is synchronous, so the selection is copied with ToArray on the UI thread
                // before the loop starts. Later selection changes therefore do not affect which
                // workflows are deleted.
                View.Invoke(() => selectedWorkflows = View.SelectedWorkflows.ToArray());
                
                foreach (WorkflowItemBase workflow in selectedWorkflows)
                {
                    currentWorkflowTitle = workflow.Title;
                    // The first failure stops the loop and leaves the remaining workflows
                    // undeleted; currentWorkflowTitle then names the workflow that failed.
                    workflow.Delete();

                    // The increment runs inside the posted delegate. With 3 workflows selected,
                    // the second delegate computes 2 * 100 / 3 = 66 by integer division.
                    View.BeginInvoke(() => View.UpdateProgress(++deletedWorkflows * 100 / selectedWorkflows.Count(), Resources.StrDeleting));
                }

                View.BeginInvoke(() =>
                    View.UpdateProgress(100));

                // show 100% progress before hiding progress bar for a while
                Thread.Sleep(400);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Resources.StrDeleteWorkflowError, currentWorkflowTitle);

                _logger.Error(ex, errorMsg);
                // Invoke blocks this worker until the user dismisses the message box.
                View.Invoke(() => MessageBox.Show(Console.Window, errorMsg,
                   Resources.StrDeleteWorkflow, MessageBoxButtons.OK, MessageBoxIcon.Error));

            }
            finally
            {
                // Runs after success and after failure alike, so the list is reloaded and the
                // refresh's finally block hides the progress bar.
                View.BeginInvoke(() =>
                    RefreshData());
            }
        }

        #endregion NodeMustHave's members

        #region NodeMayHave's members

        /// <summary>
        /// Column visibility is restored on every activation, but the ribbon is changed only when
        /// this node is selected.
        /// </summary>
        public override void OnActivated()
        {
            base.OnActivated();

            RestoreColumnVisibility();

            if (!IsSelected)
                return;

            // it is used to make a little bit faster work of the Console.Ribbon
            Console.Ribbon.SuspendUpdating();

            Console.PanelWorkflow.Visible = true;
            // The workflow panel is enabled only while connected and with at least one workflow
            // selected.
            Console.PanelWorkflow.Enabled = IsConnected && View.SelectedWorkflows.Count() > 0;
            Console.ButtonWorkflowUpload.Visible = true;

            Console.Ribbon.ResumeUpdating();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            Console.Ribbon.SuspendUpdating();

            Console.ButtonWorkflowUpload.Visible = false;
            Console.PanelWorkflow.Visible = false;

            Console.Ribbon.ResumeUpdating(false);
        }

        public void StartWorkflowMigratorWizard()
        {
            IEnumerable<WorkflowItemBase> packages = View.SelectedWorkflows;
            // The as cast gives null when the active node is not a NodeSite.
            var targetSite = Console.ActiveNode as NodeSite;

            StartWorkflowMigratorWizard(targetSite, packages, Parent.Url);
        }

        public void StartWorkflowMigratorWizard(NodeSite targetSite, IEnumerable<WorkflowItemBase> packages, string itemsSource)
        {
            ThrowIfConsoleIsNull();
            StartWorkflowMigratorWizard(Console, targetSite, packages, itemsSource);
        }

        /// <summary>
        /// Static so that it can run without a node instance; the wizard is disposed once its modal
        /// dialog closes.
        /// </summary>
        public static void StartWorkflowMigratorWizard(MigratorConsole console, NodeSite targetSite, IEnumerable<WorkflowItemBase> packages, string itemsSource)
        {
            using (var wizard = new MigrateWorkflowWizard.Wizard(console, packages, targetSite, itemsSource))
            {
                wizard.ShowDialog(console.Window);
            }
        }

        public void SaveWorkflows()
        {
            using (var wizard = new SaveWorkflowWizard.Wizard(Console, Parent, View.SelectedWorkflows.ToArray()))
            {
                // A single workflow titled "Approval" suggests "Approval." followed by the
                // extension; any other count suggests the site title followed by " - Workflows."
                // and the extension.
                if (View.SelectedWorkflows.Count() == 1)
                {
                    wizard.SuggestedFilename = View.SelectedWorkflows.First().Title + "." + Globals.ExportedWorkflowExtension;
                }
                else
                {
                    wizard.SuggestedFilename = Parent.Title + " - Workflows." + Globals.ExportedWorkflowExtension;
                }

                wizard.ShowDialog(Console.Window);
            }
        }

        public void LoadWorkflows()
        {
            // Passes the parent site as the target, with no packages and no source.
            StartWorkflowMigratorWizard(Parent, null, null);
        }

        protected override void OnColumnVisibilityChanged(string columnName, bool isVisible)
        {
            base.OnColumnVisibilityChanged(columnName, isVisible);

            List<string> hiddenColumns = MigratorConfig.Default.WorkflowsHiddenColumns.ToList();
            // The setting is saved only when SaveColumnVisibility reports that the hidden-column
            // list changed.
            if (SaveColumnVisibility(hiddenColumns, columnName, isVisible))
            {
                MigratorConfig.Default.WorkflowsHiddenColumns = hiddenColumns.ToArray();
                MigratorConfig.Default.Save();
            }
        }

        private void RestoreColumnVisibility()
        {
            RestoreColumnVisibility(MigratorConfig.Default.WorkflowsHiddenColumns);
        }

        #endregion NodeMayHave's members
    }
}
