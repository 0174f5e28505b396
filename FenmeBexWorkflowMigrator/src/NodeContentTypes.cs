/*
 * Lists a site's visible content types in the migrator tree, loading them on a thread-pool thread
 * and sending results, progress and errors to the view through BeginInvoke or Invoke so that
 * controls are updated on the view's thread. RefreshData ignores new calls while
 * IsRefreshInProgress is set, and the background work clears that flag only in its last marshalled
 * callback. Deletion uses the same worker pattern and ends by starting a new refresh. Activating
 * and deactivating the node shows or hides the console's content type ribbon panel and upload
 * button. Column visibility is saved to MigratorConfig and restored on activation, and migrate,
 * load and save each open a modal wizard over the console window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowManagement.ContentTypes;
using System.Threading;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.MigrateContentTypeWizard;
using FenmeBex.WorkflowMigrator.SaveContentTypeWizard;
using NLog;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Config;

namespace FenmeBex.WorkflowMigrator
{
    public sealed class NodeContentTypes : NodeSiteChild
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public NodeContentTypes()
            : base(Properties.Resources.StrNodeContentTypes) 
        {
            View = new NodeContentTypesControlEx(this); 
            IconIndex = (int)TreeIconIndex.NodeContentTypes;
        }

        /// <summary>
        /// Casts base.View on every read, so any view assigned to the base must implement
        /// INodeContentTypesView or the getter throws InvalidCastException.
        /// </summary>
        private INodeContentTypesView View
        {
            get { return (INodeContentTypesView)base.View; }
            set { base.View = value; }
        }

        /// <summary>
        /// Reads the selection from the view on each access, so it is never cached by the node.
        /// </summary>
        public IEnumerable<ContentTypeItem> SelectedContentTypes
        {
            get { return View.SelectedContentTypes; }
        }

        public override NodeSiteType NodeType
        {
            get { return NodeSiteType.ContentTypes; }
        }

        public override void RefreshData()
        {
            // The flag is cleared only in the final UI callback of RefreshDataImpl, so calls made
            // while a refresh is still running are ignored.
            if (IsRefreshInProgress)
                return;
            base.RefreshData();
            // The header first shows the parent's cached site information; the worker updates it
            // again once fresh site information has been fetched.
            View.UpdateHeader(Parent.Title, Parent.SiteInformation);
            ThreadPool.QueueUserWorkItem(obj =>
                {
                    RefreshDataImpl();
                });
        }

        /// <summary>
        /// Runs on a worker thread. The result and any exception are held in locals that the final
        /// callback captures, so a failure still reaches the UI, hides the progress display and
        /// clears the refresh flag.
        /// </summary>
        private void RefreshDataImpl()
        {
            IEnumerable<ContentTypeItem> contentTypes = null;
            Exception getContentTypesException = null;
            try
            {
                CreateClientContext();
                SiteInformation siteInfo = GetSiteInformation();
                View.BeginInvoke(new Action(() => { View.UpdateHeader(Parent.Title, siteInfo); }));
                View.ShowProgress(Properties.Resources.StrRefreshing);
                var contentTypesCollection = ContentTypeManager.GetContentTypes(ClientContext, 
                    progress =>
                    {
                        // Each progress report is posted asynchronously, so the worker does not
                        // wait for the UI to repaint.
                        View.BeginInvoke(new Action(() => View.UpdateProgress(progress)));
                    });
                // An item is dropped if it is flagged Hidden or if it belongs to the group
                // "_Hidden", so an item that is not flagged Hidden but sits in that group is also
                // excluded.
                contentTypes = from item in contentTypesCollection where !item.Hidden && item.Group != "_Hidden" select item;
                // ToArray runs the query here, inside the try block, so errors raised while
                // enumerating are caught, and the UI thread receives an array rather than a
                // deferred query.
                contentTypes = contentTypes.ToArray();
            }
            catch (Exception e)
            {
                getContentTypesException = e;
            }
            finally
            {
                while (!View.Control.IsHandleCreated && !View.Control.IsDisposed) Thread.Sleep(500);
                // The loop above polls every 500 ms until the control has a window handle or has
                // been disposed, because BeginInvoke needs a handle before it can post to the
                // control.
                View.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            // contentTypes is still null when the fetch failed, and in that case
                            // the list keeps its previous contents.
                            if (contentTypes != null) View.UpdateContentTypes(contentTypes);
                            View.HideProgress();
                        }
                        catch (Exception e)
                        {
                            logger.Error(e);
                            // A failure while filling the view is recorded like a fetch failure,
                            // so it also leaves the panel disabled and raises the alert below.
                            getContentTypesException = e;
                        }
                        finally
                        {
                            IsRefreshInProgress = false;
                            // The content type panel is enabled only after a refresh that finished
                            // without any error; a failed refresh leaves it disabled until a later
                            // refresh succeeds.
                            Console.PanelContentType.Enabled = IsConnected && !IsRefreshInProgress && getContentTypesException == null;
                            // Runs after the list has changed so that controls depending on the
                            // selection are evaluated again.
                            View.OnSelectionChanged();
                            if (getContentTypesException != null)
                                View.ShowAlertMessage(Properties.Resources.StrCantGetItemsList, getContentTypesException.Message);
                        }
                    }));
            }
        }

        public void DeleteSelectedContentTypes()
        {
            View.ShowProgress(Properties.Resources.StrDeleting);
            ThreadPool.QueueUserWorkItem(o => DeleteSelectedContentTypesImpl());
        }

        /// <summary>
        /// Deletes the items one at a time. The first failure stops the loop, and items already
        /// deleted stay deleted.
        /// </summary>
        public void DeleteSelectedContentTypesImpl()
        {
            String selectedContentTypeTitle = String.Empty;
            try
            {
                int deletedCount = 0;
                IEnumerable<ContentTypeItem> selectedContentTypes = null;
                // Invoke is synchronous, so the snapshot is assigned before the loop reads it, and
                // later changes to the selection in the view do not affect the loop.
                View.Invoke(new Action(() => selectedContentTypes = View.SelectedContentTypes.ToArray()));
                View.Invoke(new Action(() => View.ShowProgress(Properties.Resources.StrDeleting)));
                foreach (var contentType in selectedContentTypes)
                {
                    // Records the title so the error message can name the content type whose
                    // deletion failed.
                    selectedContentTypeTitle = contentType.Title;
                    ContentTypeManager.DeleteContentType(ClientContext, contentType.ContentTypeId);
                    // deletedCount is incremented inside the posted callbacks, which run in order
                    // on the UI thread, and integer division rounds down: deleting three items
                    // reports 33, 66, then 100.
                    View.BeginInvoke(new Action(() => View.UpdateProgress(++deletedCount * 100 / selectedContentTypes.Count())));
                }
                View.BeginInvoke(new Action(() => View.UpdateProgress(100)));
                // Pauses for 400 ms after posting 100% before the finally block posts the refresh.
                Thread.Sleep(400);
            }
            catch (Exception e)
            {
                String msg = String.Format(Properties.Resources.StrDeleteContentTypeError, selectedContentTypeTitle);
                logger.Error(e, msg);
                // The message box is shown synchronously over the console window, so the worker
                // waits until it is closed before the refresh is posted.
                View.Invoke(new Action(() => MessageBox.Show(Console.Window, msg, Properties.Resources.StrDeleteList, MessageBoxButtons.OK, MessageBoxIcon.Error)));
            }
            finally
            {
                // The list is refreshed whether or not deletion succeeded, so it shows what the
                // server actually holds; the guard in RefreshData skips this call if a refresh is
                // already running.
                View.BeginInvoke(new Action(() => RefreshData()));
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Column visibility is restored on every activation, whether or not the node is
            // selected.
            RestoreColumnVisibility();
            if (IsSelected)
            {
                Console.Ribbon.SuspendUpdating();
                Console.PanelContentType.Visible = true;
                Console.ButtonContentTypeUpload.Visible = true;
                // Unlike the end of a refresh, this ignores any earlier fetch error, so activating
                // the node enables the panel whenever it is connected and idle.
                Console.PanelContentType.Enabled = IsConnected && !IsRefreshInProgress;
                Console.Ribbon.ResumeUpdating();
                View.OnSelectionChanged();
            }
        }
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            Console.Ribbon.SuspendUpdating();
            Console.PanelContentType.Visible = false;
            Console.ButtonContentTypeUpload.Visible = false;
            Console.Ribbon.ResumeUpdating(false);
        }

        public void StartMigrationWizard()
        {
            ThrowIfConsoleIsNull();
            // The target is the console's active node cast to NodeSite, which gives null when the
            // active node is not a NodeSite; the source is the parent site's URL.
            StartMigrationWizard(Console.ActiveNode as NodeSite, View.SelectedContentTypes, Parent.Url);
        }

        public void StartMigrationWizard(NodeSite targetSite, IEnumerable<ContentTypeItem> contentTypes, string itemsSource)
        {
            ThrowIfConsoleIsNull();
            NodeContentTypes.StartMigrationWizard(Console, targetSite, contentTypes, itemsSource);
        }

        /// <summary>
        /// Because the method is static it needs only a console, and the wizard it opens is modal
        /// over the console window.
        /// </summary>
        public static void StartMigrationWizard(MigratorConsole console, NodeSite targetSite, IEnumerable<ContentTypeItem> contentTypes, string itemsSource)
        {
            FenmeBex.WorkflowMigrator.MigrateContentTypeWizard.Wizard wizard =
                new FenmeBex.WorkflowMigrator.MigrateContentTypeWizard.Wizard(console, contentTypes, targetSite, itemsSource);
            wizard.ShowDialog(console.Window);
        }

        public void LoadContentTypes()
        {
            // Loading reuses the migration wizard with the parent site as target, and passes null
            // for both the content types and the source.
            StartMigrationWizard(this.Parent, null, null);
        }

        public void SaveContentTypes()
        {
            // The wizard receives a materialized copy of the selection, while the file name below
            // reads the live selection. With exactly one item titled "Invoice" the suggested name
            // is "Invoice." plus the extension; with any other count, including none, it is the
            // site title followed by " - Content Types." and the extension.
            using (SaveContentTypeWizard.Wizard wizard = new SaveContentTypeWizard.Wizard(Console, Parent, View.SelectedContentTypes.ToArray()))
            {
                if (View.SelectedContentTypes.Count() == 1)
                    wizard.SuggestedFilename = View.SelectedContentTypes.First().Title + "." + Globals.ExportedContentTypeExtension;
                else
                    wizard.SuggestedFilename = Parent.Title + " - Content Types." + Globals.ExportedContentTypeExtension;
                wizard.ShowDialog(Console.Window);
            }
        }

        /// <summary>
        /// The Obsolete attribute has its error flag set to true, so any call to this method fails
        /// to compile. The body returns unless exactly one content type is selected.
        /// </summary>
        [Obsolete("The method is deprecated.", true)]
        public void SaveContentTypesOld()
        {
            if (View.SelectedContentTypes.Count() != 1)
                return;
            using (var dlg = new SaveFileDialog())
            {
                dlg.Filter = Properties.Resources.StrPackageContentTypeFilter;
                dlg.OverwritePrompt = true;
                dlg.ValidateNames = true;                
                dlg.AddExtension = true;
                dlg.AutoUpgradeEnabled = true;
                dlg.CheckPathExists = true;
                if (View.SelectedContentTypes.Count() == 1)
                    dlg.FileName = View.SelectedContentTypes.First().Title + "." + Globals.ExportedContentTypeExtension;
                else
                    dlg.FileName = Parent.Title + " - Content Types." + Globals.ExportedContentTypeExtension;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    View.ShowProgress(Properties.Resources.StrSaving);
                    var packages = View.SelectedContentTypes.ToArray();
                    ThreadPool.QueueUserWorkItem(o =>
                    {
                        try
                        {
                            FenmeBex.WorkflowManagement.ZipPackage.Package pkg = new WorkflowManagement.ZipPackage.Package();
                            EventHandler<UpdateProgressEventArgs> handler = (object sender, UpdateProgressEventArgs e) =>
                                {
                                    View.BeginInvoke(new Action(() => View.UpdateProgress(e.PercentDone)));
                                };
                            pkg.SaveProgress += handler;
                            pkg.ContentTypes.AddRange(packages);
                            pkg.Save(dlg.FileName);
                            pkg.SaveProgress -= handler;
                            View.Invoke(new Action(() =>
                            {
                                View.HideProgress();
                                bool isOne = (View.SelectedContentTypes.Count() == 1);
                                String message = String.Format("{0} {1} {2}.", isOne ? Properties.Resources.StrContentType.ToLower() : Properties.Resources.StrContentTypes.ToLower(), 
                                    isOne ? Properties.Resources.StrPastOne : Properties.Resources.StrPastMultiple, Properties.Resources.StrSaved.ToLower());
                                // Uppercases only the first character of the composed message and
                                // leaves the rest unchanged.
                                message = message[0].ToString().ToUpper()[0] + message.Substring(1);
                                MessageBox.Show(Console.Window, message, Console.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }));
                        }
                        catch (Exception e)
                        {
                            View.Invoke(new Action(() =>
                            {
                                logger.Error(e, Properties.Resources.StrErrorSavingLists);
                                String msg = Properties.Resources.StrErrorSavingLists + " " + e.Message;
                                MessageBox.Show(Console.Window, msg, Console.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }));
                        }
                        finally
                        {
                            View.Invoke(new Action(() => View.HideProgress()));
                        }
                    });
                }
            }
        }

        protected override void OnColumnVisibilityChanged(string columnName, bool isVisible)
        {
            base.OnColumnVisibilityChanged(columnName, isVisible);
            // Works on a copy of the hidden column list. SaveColumnVisibility updates the copy and
            // reports whether it changed, and the configuration is written back and saved only
            // when it did.
            List<string> hiddenColumns = MigratorConfig.Default.ContentTypesHiddenColumns.ToList();
            if (SaveColumnVisibility(hiddenColumns, columnName, isVisible))
            {
                MigratorConfig.Default.ContentTypesHiddenColumns = hiddenColumns.ToArray();
                MigratorConfig.Default.Save();
            }
        }

        private void RestoreColumnVisibility()
        {
            // Only views that implement INodeSiteColumnView have their columns restored; any other
            // view is skipped without an error.
            var columnControl = View as INodeSiteColumnView;
            if (columnControl != null)
                columnControl.RestoreVisibility(MigratorConfig.Default.ContentTypesHiddenColumns);
        }
    }
}
