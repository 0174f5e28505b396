/*
 * Manages a site's lists node in the migrator console. It loads the site's lists on a thread-pool
 * worker, deletes the selected lists, and opens wizards that migrate, export, upload or download
 * list contents. Worker code sends each UI update through View.Invoke or BeginInvoke, and
 * RefreshDataImpl waits for the control handle before posting its result. RefreshData and
 * RefreshDataImpl share IsRefreshInProgress: RefreshData returns early while it is set, and the UI
 * callback queued by RefreshDataImpl clears it once the list view and panel are updated. When
 * selected, activation shows the list ribbon panel and restores hidden columns from configuration;
 * column changes are saved back there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.FilesDownloadWizard;
using FenmeBex.WorkflowMigrator.FilesUploadWizard;
using FenmeBex.WorkflowMigrator.Properties;
using NLog;
using Microsoft.SharePoint.Client;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowMigrator.Common;
using Wizard = FenmeBex.WorkflowMigrator.FilesDownloadWizard.Wizard;
using ListItem = FenmeBex.WorkflowManagement.Lists.ListItem;
using ListItemCollection = FenmeBex.WorkflowManagement.Lists.ListItemCollection;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Console node for the lists of the parent site; its view is an INodeListsView created in the
    /// constructor.
    /// </summary>
    public sealed class NodeLists : NodeSiteChild
    {
        private INodeListsView View
        {
            get => (INodeListsView)base.View;
            set => base.View = value;
        }

        public IEnumerable<ListItem> SelectedLists
        {
            get { return View.SelectedLists; }
        }

        public IEnumerable<ListItem> AllLists
        {
            get { return View.AllLists; }
        }

        public override NodeSiteType NodeType
        {
            get { return NodeSiteType.Lists; }
        }

        public NodeLists() : base(Resources.StrNodeLists)
        {
            // The view starts with the current ShowHiddenLists setting, and the handler below
            // keeps it in step with the configuration.
            View = new NodeListsControlEx(this) { ShowHiddenLists = MigratorConfig.Default.ShowHiddenLists };
            IconIndex = (int)TreeIconIndex.NodeLists; // Lists

            // Only a change to the ShowHiddenLists key redraws the view; other configuration
            // changes are ignored here.
            MigratorConfig.Default.ConfigChanged += (s, a) =>
            {
                if (a.SettingId == Migrator.UI.AppConfig.DesktopConfigKeys.ShowHiddenLists)
                {
                    View.ShowHiddenLists = MigratorConfig.Default.ShowHiddenLists;
                    View.RedrawItems();
                }
            };
        }

        public void DeleteSelectedLists()
        {
            View.ShowProgress(Resources.StrDeleting);
            // Deletion runs on a pool thread so the UI stays responsive; the progress shown above
            // is advanced from that thread through BeginInvoke.
            ThreadPool.QueueUserWorkItem(o => DeleteSelectedListsImpl());
        }

        public void DeleteSelectedListsImpl()
        {
            var listTitle = string.Empty;
            try
            {
                int listsDeleted = 0;
                IEnumerable<ListItem> selectedLists = new ListItem[0];
                // The selection is read synchronously on the UI thread and copied with ToArray, so
                // the loop below works on a fixed snapshot even if the user changes the selection.
                View.Invoke(new Action(() => selectedLists = View.SelectedLists.ToArray()));
                int listsCount = selectedLists.Count();

                foreach (ListItem list in selectedLists)
                {
                    // Kept outside the loop so the catch block can name the list whose deletion
                    // failed.
                    listTitle = list.Title;
                    ListManager.DeleteList(ClientContext, list.Id);
                    // The counter is incremented inside the posted delegate, so it advances on the
                    // UI thread in queue order; with 3 lists the bar reads 33, 66, then 100. With
                    // no lists the loop never runs, so the division by zero is never reached.
                    View.BeginInvoke(new Action(() => View.UpdateProgress(++listsDeleted * 100 / listsCount)));
                }

                View.BeginInvoke(new Action(() => View.UpdateProgress(100)));

                // Pauses the worker after posting 100 percent, so the refresh in the finally block
                // is queued only after that delay.
                Thread.Sleep(800);
            }
            catch (Exception ex)
            {
                string msg = string.Format(Resources.StrDeleteListError, listTitle);
                logger.Error(ex, msg);
                View.Invoke(new Action(() =>
                    MessageBox.Show(Console.Window, msg, Resources.StrDeleteList, MessageBoxButtons.OK, MessageBoxIcon.Error)));
            }
            finally
            {
                // Runs after success or failure, so the view always reloads and shows which lists
                // remain.
                View.BeginInvoke(new Action(RefreshData));
            }
        }

        #region Loading lists of source site

        public void LoadLists()
        {
            // Passes the parent site as the target with no lists and no source;
            // StartMigrationWizard's null-conditional turns the missing lists into a null array.
            StartMigrationWizard(Parent, null, null, null);
        }

        #endregion

        #region NodeSite abstract members

        public override void OnActivated()
        {
            base.OnActivated();

            RestoreColumnVisibility();

            if (IsSelected)
            {
                // Ribbon changes are batched between Suspend and ResumeUpdating so the panel is
                // redrawn once.
                Console.Ribbon.SuspendUpdating();
                Console.PanelList.Visible = true;

                Console.ButtonListUpload.Visible = true;
                Console.ButtonListUploadFiles.Visible = true;

                // The panel is visible but disabled until the node is connected.
                Console.PanelList.Enabled = IsConnected;
                Console.Ribbon.ResumeUpdating();

                View.OnSelectionChanged();
            }
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();

            Console.Ribbon.SuspendUpdating();
            Console.PanelList.Visible = false;

            Console.ButtonListUpload.Visible = false;
            Console.ButtonListUploadFiles.Visible = false;

            Console.Ribbon.ResumeUpdating(false);
        }

        public override void RefreshData()
        {
            // A second call while a refresh is pending does nothing; the flag is cleared in
            // RefreshDataImpl's UI callback.
            if (IsRefreshInProgress)
                return;

            base.RefreshData();

            // The header first shows the cached site information; RefreshDataImpl replaces it
            // after fetching fresh data.
            View.UpdateHeader(Parent.Title, Parent.SiteInformation);
            View.ShowProgress(Resources.StrRefreshing);

            ThreadPool.QueueUserWorkItem(obj => RefreshDataImpl());
        }

        #endregion

        #region Saving lists items

        public void SaveLists()
        {
            using (var wizard = new SaveListWizard.Wizard(Console, Parent, View.SelectedLists.ToArray(), View.AllLists.ToArray()))
            {
                // One selected list suggests its own title as the file name, and any other count
                // uses the site title, e.g. "Team - Lists." plus the export extension.
                if (View.SelectedLists.Count() == 1)
                    wizard.SuggestedFilename = View.SelectedLists.First().Title + "." + Globals.ExportedListExtension;
                else
                    wizard.SuggestedFilename = Parent.Title + " - Lists." + Globals.ExportedListExtension;

                wizard.ShowDialog(Console.Window);
            }
        }

        public void UploadItemsFromFolder()
        {
            ListItem list = null;
            // With nothing selected the wizard receives a null list.
            if (View.SelectedLists.Any())
                list = View.SelectedLists.First();

            using (var dlg = new FilesUploadWizard.Wizard(Console, Parent, list))
            {
                // The view is reloaded only when the wizard ends with OK.
                if (dlg.ShowDialog() == DialogResult.OK)
                    RefreshData();
            }
        }

        public void SaveItemsToFolder()
        {
            // Without a selection no download wizard is shown.
            if (!View.SelectedLists.Any())
                return;

            using (var dlg = new Wizard(Console, Parent, View.SelectedLists.ToArray()))
            {
                dlg.ShowDialog(Console.Window);
            }
        }

        private void SaveItems(int listsSaved, int listsCount, ListItem list, string folder)
        {
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            var startTime = DateTime.UtcNow;

            var itemsSaved = 0;
            foreach (var item in list.Items)
            {
                string filename = item.FileRef;
                int i;
                // For "/sites/Docs/a.txt" the second slash is at index 6, so the name becomes
                // "Docs/a.txt"; a path with no second slash, or one ending in it, is kept as is.
                if ((i = filename.IndexOf('/', 1)) > 0 && i != filename.Length - 1) // Remove site collection name from relative path
                    filename = filename.Substring(i + 1);

                filename = StringUtils.CombinePath(folder, filename);
                if (!Directory.Exists(Path.GetDirectoryName(filename)))
                    Directory.CreateDirectory(Path.GetDirectoryName(filename));

                if (item.File != null)
                {
                    // FileMode.CreateNew throws if the target file already exists, so an existing
                    // local file ends the save with an exception.
                    using (Stream stream = item.File.GetContentReadStream())
                    using (var fs = new FileStream(filename, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                        stream.CopyTo(fs);
                }
                else if (item.FileSystemObjectType == FileSystemObjectType.Folder)
                {
                    if (!Directory.Exists(filename))
                        Directory.CreateDirectory(filename);
                }

                if ((DateTime.UtcNow - startTime).TotalSeconds > 2) // Update progress every 2 second
                {
                    // An empty list counts as 100 percent; otherwise 50 of 200 items gives 25, and
                    // the cap below keeps the value at 100 if more items are saved than ItemCount
                    // reports.
                    var listProgress = (list.ItemCount != 0 ? ((itemsSaved * 100) / (list.ItemCount)) : 100);
                    if (listProgress > 100)
                        listProgress = 100;
                    // The fully saved lists and the current list's percent, shared among all
                    // lists, e.g. 1 of 4 lists done and 50% of the second gives (100 + 50) / 4 = 37.
                    var overallProgress = (listProgress + listsSaved * 100) / listsCount;
                    startTime = DateTime.UtcNow;
                    View.BeginInvoke(new Action(() =>
                        View.UpdateProgress(overallProgress, list.Title + ": " + string.Format(Resources.StrItemsSaved, itemsSaved, list.ItemCount))));
                }

                itemsSaved++;
            }
        }

        private string ShowFolderSelectDlg(string prompt)
        {
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.ShowNewFolderButton = true;
                dlg.Description = prompt;
                // Cancelling the dialog returns null.
                return (dlg.ShowDialog() == DialogResult.OK ? dlg.SelectedPath : null);
            }
        }

        #endregion

        /// <summary>
        /// Opens dialog with lists migration wizard.
        /// </summary>
        public void StartMigrationWizard()
        {
            ThrowIfConsoleIsNull();
            // If the active node is not a NodeSite the target is null; the current site's URL is
            // passed as the items source.
            StartMigrationWizard(Console.ActiveNode as NodeSite, View.SelectedLists, View.AllLists, Parent.Url);
        }

        public void StartMigrationWizard(NodeSite targetSite, IEnumerable<ListItem> lists, IEnumerable<ListItem> allLists, string itemsSource)
        {
            ThrowIfConsoleIsNull();
            StartMigrationWizard(Console, targetSite, lists, allLists, itemsSource);
        }

        public static void StartMigrationWizard(MigratorConsole console, NodeSite targetSite, IEnumerable<ListItem> lists, IEnumerable<ListItem> allLists, string itemsSource)
        {
            // Only the selected lists are copied to an array; a null selection stays null.
            using (var wizard = new MigrateListWizard.Wizard(console, lists?.ToArray(), allLists, targetSite, itemsSource))
            {
                wizard.ShowDialog(console.Window);
            }
        }

        #region Implementation

        private void RefreshDataImpl()
        {
            ListItemCollection lists = null;
            Exception getListsException = null;
            try
            {
                // The client context is created first because both the site information and the
                // list query below use it.
                CreateClientContext();

                SiteInformation siteInfo = GetSiteInformation();
                View.BeginInvoke(new Action(() => View.UpdateHeader(Parent.Title, siteInfo)));

                // Each progress report from ListManager is posted to the UI thread, since the
                // callback runs on this worker.
                lists = ListManager.GetLists(ClientContext, (int progress) => View.BeginInvoke(new Action(() => View.UpdateProgress(progress))));
            }
            catch (Exception ex)
            {
                // The exception is kept rather than shown here, so the UI callback below reports
                // it on the UI thread.
                getListsException = ex;
            }
            finally
            {
                // BeginInvoke needs a window handle; the worker waits for it so the result is
                // never posted to a control that has not been created yet, nor waits for one that
                // is disposed.
                while (!View.Control.IsHandleCreated && !View.Control.IsDisposed)
                    Thread.Sleep(500);

                View.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // Lists stay null when loading failed, and the view then keeps its
                        // previous items.
                        if (lists != null)
                            View.UpdateLists(lists);
                            
                        View.HideProgress();
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                        // A failure while filling the view is reported through the same alert as a
                        // failure while loading.
                        getListsException = ex;
                    }
                    finally
                    {
                        // Cleared on the UI thread after the view is updated, so RefreshData calls
                        // made before this point are ignored.
                        IsRefreshInProgress = false;

                        // List actions are enabled only when connected and the last refresh
                        // completed without error.
                        Console.PanelList.Enabled = IsConnected && !IsRefreshInProgress && getListsException == null;
                        View.OnSelectionChanged();
                        if (getListsException != null)
                            View.ShowAlertMessage(Resources.StrCantGetItemsList, getListsException.Message);
                    }
                }));
            }
        }
        #endregion

        protected override void OnColumnVisibilityChanged(string columnName, bool isVisible)
        {
            base.OnColumnVisibilityChanged(columnName, isVisible);

            // Works on a copy of the stored hidden columns; the configuration is replaced and
            // saved only when SaveColumnVisibility returns true.
            var hiddenCols = MigratorConfig.Default.ListsHiddenColumns.ToList();
            if (SaveColumnVisibility(hiddenCols, columnName, isVisible))
            {
                MigratorConfig.Default.ListsHiddenColumns = hiddenCols.ToArray();
                MigratorConfig.Default.Save();
            }
        }

        private void RestoreColumnVisibility()
        {
            // Only views that implement INodeSiteColumnView can restore hidden columns; other
            // views keep their current columns.
            if (View is INodeSiteColumnView listsView)
                listsView.RestoreVisibility(MigratorConfig.Default.ListsHiddenColumns);
        }

        /// <summary>
        /// One logger shared by all nodes of this class.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

    }
}
