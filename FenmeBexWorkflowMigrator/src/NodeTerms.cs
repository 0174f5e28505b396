/*
 * This is the tree node for a site's terms. Activation shows the term ribbon panel and
 * deactivation hides it. RefreshData fetches the term stores on a thread-pool thread and marshals
 * every view update back through View.BeginInvoke. Deletion also runs in the background and always
 * ends by calling RefreshData. Upload, save and details each open a modal dialog.
 * IsRefreshInProgress is the state shared across threads: RefreshData checks it, and the UI-thread
 * completion callback clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowManagement;
using NLog;
using Resources = FenmeBex.WorkflowMigrator.Properties.Resources;
using System.Threading;

namespace FenmeBex.WorkflowMigrator
{
    public sealed class NodeTerms : NodeSiteChild
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public NodeTerms()
            : base(Resources.StrNodeTerms)
        {
            // The View property below casts base.View to INodeTermsView, so the view assigned here
            // must implement that interface.
            this.View = new NodeTermsControl(this);
            this.IconIndex = (int)TreeIconIndex.NodeTerms;
        }

        INodeTermsView View
        {
            get { return (INodeTermsView)base.View; }
            set { base.View = value; }
        }
        
        public IEnumerable<TermItem> SelectedTerms => View.SelectedTerms;

        /// <summary>
        /// This is derived from the node's own Url on every read.
        /// </summary>
        public string TermStoreManagerUrl => GetTermStoreManagerUrl(Url);

        public override NodeSiteType NodeType => NodeSiteType.Terms;

        public override void OnActivated()
        {
            base.OnActivated();

            // The ribbon is only touched when this node is selected. The suspend and resume calls
            // bracket the visibility changes.
            if (IsSelected)
            {
                this.Console.Ribbon.SuspendUpdating();
                this.Console.PanelTerm.Visible = true;
                this.Console.ButtonTermUpload.Visible = true;
                // The panel stays disabled until the node is connected.
                Console.PanelTerm.Enabled = this.IsConnected;
                this.Console.Ribbon.ResumeUpdating();

                this.View.OnSelectionChanged();
            }
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();

            // Unlike activation, this hides the panel whether or not the node is selected.
            this.Console.Ribbon.SuspendUpdating();
            this.Console.PanelTerm.Visible = false;
            this.Console.ButtonTermUpload.Visible = false;			
			this.Console.Ribbon.ResumeUpdating(false);
        }
        
        public override void RefreshData()
        {
            // A second call made while a fetch is running is dropped, not queued.
            if (IsRefreshInProgress)
            {
                return;
            }

            base.RefreshData();
            // The header shows the cached site information at once and is updated again with fresh
            // information from the worker.
            View.UpdateHeader(Parent.Title, Parent.SiteInformation);
            View.ShowProgress(Resources.StrRefreshing);

            // All network work runs off the UI thread from here.
            ThreadPool.QueueUserWorkItem(obj => RefreshDataImpl());
        }

        private void RefreshDataImpl()
        {
            // termStores stays null if anything in the try block throws. The completion callback
            // uses that to skip UpdateTerms.
            TermStore[] termStores = null;
            Exception getTermsException = null;

            try
            {
                CreateClientContext();
                SiteInformation siteInfo = GetSiteInformation();
                View.BeginInvoke(() => View.UpdateHeader(Parent.Title, siteInfo));
                // The progress callback fires on the worker thread, so each update is marshalled
                // to the view.
                termStores = TermManager.GetTermStores(ClientContext, progress => View.BeginInvoke(() => View.UpdateProgress(progress)));                
            }
            catch (Exception exc)
            {
                getTermsException = exc;
            }
            finally
            {
                // BeginInvoke needs a window handle, so this polls every 500 ms until one exists,
                // or until the view is disposed.
                while (!View.Control.IsHandleCreated && !View.Control.IsDisposed)
                {
                    Thread.Sleep(500);
                }

                // The completion callback is queued on success and failure alike, so the progress
                // indicator is always hidden and the refresh flag always cleared.
                View.BeginInvoke(() =>
                {
                    try
                    {
                        if (termStores != null)
                        {
                            View.UpdateTerms(termStores);
                        }
                        
                        View.HideProgress();
                    }
                    catch (Exception exc)
                    {
                        logger.Error(exc);
                        // A failure while filling the view is reported through the same alert as a
                        // fetch failure.
                        getTermsException = exc;
                    }
                    finally
                    {
                        this.IsRefreshInProgress = false;
                        // IsRefreshInProgress was just set to false, so in effect the panel is
                        // enabled only when the node is connected and no error occurred.
                        this.Console.PanelTerm.Enabled = IsConnected && !IsRefreshInProgress && getTermsException == null;
                        View.OnSelectionChanged();

                        if (getTermsException != null)
                        {
                            View.ShowAlertMessage(Resources.StrCantGetTerms, getTermsException.Message);
                        }
                    }
                });
            }
        }

        public void UploadTerms(bool uploadFile = false)
        {
            // The target is the active site node, or the parent site when a site child is active.
            // For any other node, null is passed on.
            NodeSite targetSite = this.Console.ActiveNode as NodeSite;
            if (this.Console.ActiveNode is NodeSiteChild)
            {
                targetSite = ((NodeSiteChild)this.Console.ActiveNode).Parent;
            }

            this.UploadTerms(targetSite, uploadFile);
        }

        public void UploadTerms(NodeSite targetSite, bool uploadFile = false)
        {
            // In file mode, both the terms and the source URL are passed as null.
            var terms = uploadFile ? null : this.View.SelectedTerms;
            UploadTerms(targetSite, terms, !uploadFile ? Parent.Url : null);
        }

        public void UploadTerms(NodeSite targetSite, TermItem[] terms, string source)
        {
            MigrateTermWizard.Wizard wizard = new MigrateTermWizard.Wizard(this.Console, terms, targetSite, source);
            wizard.ShowDialog(this.Console.Window);
        }

        public void DeleteSelectedTerms()
        {
            View.ShowProgress(Resources.StrDeleting);
            System.Threading.ThreadPool.QueueUserWorkItem(o => DeleteSelectedTermsImpl());
        }

        /// <summary>
        /// This runs on a worker thread. Every view access goes through Invoke or BeginInvoke.
        /// </summary>
        public void DeleteSelectedTermsImpl()
        {
            string termTitle = string.Empty;

            try
            {
                int counter = 0;
                var selectedTerms = new TermItem[0];
                // Invoke blocks until the UI thread has copied the selection, so the loop works on
                // a stable snapshot.
                this.View.Invoke(() => selectedTerms = this.View.SelectedTerms.ToArray());
                var itemsCount = selectedTerms.Count();
                foreach (var term in selectedTerms)
                {
                    // termTitle tracks the term being deleted, so the error message names the one
                    // that failed. Terms deleted before the failure stay deleted.
                    termTitle = term.Title;
                    term.DeleteItem();
                    // counter is incremented inside each queued callback, and they run in order.
                    // With 4 terms the view shows 25, 50, 75 and then 100. With 0 terms the loop
                    // body never runs, so there is no division by zero.
                    this.View.BeginInvoke(() => View.UpdateProgress(++counter * 100 / itemsCount));
                }
                this.View.BeginInvoke(() => View.UpdateProgress(100));
                // This holds the bar at 100 for 400 ms before the refresh replaces it.
                System.Threading.Thread.Sleep(400);
            }
            catch (Exception ex)
            {
                string msg = string.Format(Resources.StrDeleteTermError, termTitle);
                logger.Error(ex, msg);
                this.View.Invoke(() => System.Windows.Forms.MessageBox.Show(this.Console.Window, msg, Resources.StrDeleteTerm, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error));
            }
            finally
            {
                // The tree is reloaded on the UI thread after both success and failure.
                this.View.BeginInvoke(() => this.RefreshData());
            }
        }

        public void SaveTerms()
        {
            // The using block disposes the wizard once its modal dialog closes.
            using (SaveTermWizard.Wizard wizard = new SaveTermWizard.Wizard(this.Console, Parent, this.View.SelectedTerms.ToArray()))
            {
                if (this.View.SelectedTerms.Count() == 1)
                {
                    // For example, a single selected term titled "Colors" gives "Colors." followed
                    // by the exported term-set extension.
                    wizard.SuggestedFilename = this.View.SelectedTerms.First().Title + "." + Globals.ExportedTermSetExtension;
                }
                else
                {
                    // With several terms selected, or none, the name is built from the site title
                    // instead.
                    wizard.SuggestedFilename = Parent.Title + " - Term Sets." + Globals.ExportedTermSetExtension;
                }
                wizard.ShowDialog(this.Console.Window);
            }
        }
        
        public static string GetTermStoreManagerUrl(string webUrl)
        {
            // Trailing slashes are trimmed first, so "site/a/" and "site/a" both give
            // "site/a/_Layouts/termstoremanager.aspx".
            return webUrl.TrimEnd('/') + "/_Layouts/termstoremanager.aspx";
        }

        public void ShowDetailsDialog(TermItem item)
        {
            System.Windows.Forms.Form dlg = null;

            // Items that are none of these four types open no dialog.
            if (item is TermStore)
            {
                dlg = new TermStoreDetailsDialog(item as TermStore, this.TermStoreManagerUrl);
            }
            else if (item is TermGroup)
            {
                dlg = new TermGroupDetailsDialog(item as TermGroup);
            }
            else if (item is TermSet)
            {
                dlg = new TermSetDetailsDialog(item as TermSet);
            }
            else if (item is Term)
            {
                dlg = new TermDetailsDialog(item as Term);
            }

            if (dlg != null)
            {
                dlg.ShowDialog(this.Console.Window);
            }
        }
    }
}
