/*
 * Shows the subsites of the parent site in its view and reloads that list without blocking the UI
 * thread. RefreshData runs on the UI thread, shows the header from the parent's stored site
 * information and queues RefreshDataImpl on the thread pool. The worker creates a client context,
 * fetches fresh site information and the subsites, and marshals every view update back through
 * BeginInvoke. IsRefreshInProgress is shared state between the two threads: it stops overlapping
 * refreshes and is cleared only when the final UI callback finishes.
 */
using System;
using System.Threading;
using FenmeBex.Network;
using FenmeBex.WorkflowManagement;
using NLog;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Represents Subsites node.
    /// </summary>
    public sealed class NodeSubsites : NodeSiteChild
    {
        #region Constructor

        /// <summary>
        /// Initializes new instance of NodeSubsites class.
        /// </summary>
        /// <param name="retryHandlerFactory">Retry handler factory</param>
        public NodeSubsites(IRetryHandlerFactory retryHandlerFactory)
            : base(WorkflowMigrator.Properties.Resources.StrNodeSubsites)
        {
            // The view receives the retry handler factory and this node.
            View = new NodeSubsitesControl(retryHandlerFactory, this);
            IconIndex = (int)TreeIconIndex.NodeSubsites;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Hides the base View with a typed cast, so a base view that does not implement
        /// INodeSubsitesView makes the getter throw.
        /// </summary>
        private new INodeSubsitesView View
        {
            get => (INodeSubsitesView)base.View;
            set => base.View = value;
        }

        #endregion
        
        #region Public Properties

        /// <summary>
        /// Retrieves node type.
        /// </summary>
        public override NodeSiteType NodeType => NodeSiteType.Subsites;

        #endregion

        #region NodeBase Implementation

        /// <summary>
        /// Refreshes information in control.
        /// </summary>
        /// <remarks>
        /// This method is called on UI thread.
        /// Usually it performs refresh and start background thread to retrieve and update information.
        /// </remarks>
        public override void RefreshData()
        {
            // A second call before the UI callback in RefreshDataImpl clears the flag returns
            // without doing anything.
            if (IsRefreshInProgress)
                return;
            base.RefreshData();
            // The header first uses the parent's stored site information and is later replaced by
            // the freshly fetched one.
            View.UpdateHeader(Parent.Title, Parent.SiteInformation);
            // Network calls run on a pool thread so the UI stays responsive.
            ThreadPool.QueueUserWorkItem((obj) => RefreshDataImpl());
        }

        /// <summary>
        /// Implements refreshing of control data.
        /// </summary>
        private void RefreshDataImpl()
        {
            System.Collections.Generic.IEnumerable<Subsite> subsites = null;
            // Captured by the UI callback so a fetch failure is shown after the view has been
            // updated.
            Exception getSubsitesException = null;
            try
            {
                CreateClientContext();
                var siteInfo = this.GetSiteInformation();
                // The view may only be touched on its UI thread, so the update is posted there
                // with the fetched siteInfo captured.
                View.BeginInvoke(new Action(() => View.UpdateHeader(Parent.Title, siteInfo)));
                subsites = SubsiteManager.GetSubsites(ClientContext, ClientContext.Web);
            }
            catch (Exception e)
            {
                getSubsitesException = e;
            }
            finally
            {
                //Wait for control to reach beginvoke if it's not reached yet
                while (View.Control.IsHandleCreated == false && !View.Control.IsDisposed)
                {
                    Thread.Sleep(500);
                }

                // The handle is needed for BeginInvoke; the wait above polls every 500 ms and ends
                // early if the control is disposed.
                View.BeginInvoke(new Action(delegate()
                                    {
                                        try
                                        {
                                            // Subsites stay null when the fetch threw, so the list
                                            // is left unchanged while the progress indicator is
                                            // still hidden.
                                            if (subsites != null)
                                                View.UpdateSubsites(subsites);
                                            View.HideProgress();
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error(ex);
                                            // An error while updating the view replaces any fetch
                                            // error in the alert.
                                            getSubsitesException = ex;
                                        }
                                        finally
                                        {
                                            // Cleared in finally so refreshing works again after
                                            // any failure.
                                            IsRefreshInProgress = false;
                                            View.OnSelectionChanged();
                                            if (getSubsitesException != null)
                                                View.ShowAlertMessage(
                                                    WorkflowMigrator.Properties.Resources.StrCantGetSubsitesList,
                                                    getSubsitesException.Message);
                                        }
                                    }));
            }
        }

        /// <summary>
        /// Actions to perform when node is activated.
        /// </summary>
        public override void OnActivated()
        {
            base.OnActivated();
            if (IsSelected)
            {
                // Suspending the ribbon batches the panel change into one ribbon update.
                Console.Ribbon.SuspendUpdating();
                Console.PanelFolder.Visible = false;
                Console.Ribbon.ResumeUpdating();
                View.OnSelectionChanged();
            }
        }

        /// <summary>
        /// Actions to perform when node is deactivated.
        /// </summary>
        public override void OnDeactivated()
        {
            base.OnDeactivated();
        }

        #endregion

        /// <summary>
        /// Records exceptions raised while applying refresh results to the view.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
    }
}
