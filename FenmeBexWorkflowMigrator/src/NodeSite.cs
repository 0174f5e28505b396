/*
 * Represents one SharePoint site connection as a node in the migrator console tree, holding its
 * URL, authentication choice and credentials, and owning the client context that its child nodes
 * work through. Connect picks the credentials or browser cookies for the chosen authentication
 * method, then RefreshConnection queues a thread-pool work item that builds the context, tests the
 * sites web service, loads site information and creates or refreshes the workflow, list, subsite,
 * term and content type children. Console and tree changes made from that work item are routed
 * through View.Invoke or View.BeginInvoke. The _clientContext field doubles as the connected flag,
 * and _isDisconnect lets a Disconnect issued during a connect take effect once the background work
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using FenmeBex.DesktopConsole;
using FenmeBex.Network;
using FenmeBex.WorkflowManagement.WebServiceWrappers;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.UI.Dialogs;
using Microsoft.SharePoint.Client;
using NLog;

using Resources = FenmeBex.WorkflowMigrator.Properties.Resources;

namespace FenmeBex.WorkflowMigrator
{
    public class NodeSite : Node
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Non-null exactly when the node counts as connected (IsConnected tests this field), so
        /// every path that disposes it also sets it to null.
        /// </summary>
        private ClientContextEx _clientContext;
        /// <summary>
        /// Set by Disconnect while a connect is still running, so the background work item
        /// disconnects instead of reporting Connected when it finishes; that work item clears it
        /// again in its finally block.
        /// </summary>
        private bool _isDisconnect;
        /// <summary>
        /// Asked for a fresh retry handler each time a client context or authenticator is built,
        /// including for subsite nodes, which receive the same factory.
        /// </summary>
        private readonly IRetryHandlerFactory retryFactory;

        /// <summary>
        /// Starts disconnected with an empty SavedNodes list; SiteInformation is first built from
        /// the URL alone and replaced by one built from the live context after a successful
        /// connect.
        /// </summary>
        public NodeSite(IRetryHandlerFactory retryFactory, string title, string url,
            SiteAuthenticationMethod authenticationMethod, string username, string password)
            : base(title)
        {
            IsExpandOnConnect = true;
            SavedNodes = new List<NodeSite>();
            this.retryFactory = retryFactory ?? throw new ArgumentNullException(nameof(retryFactory));
            View = new NodeSiteControl(this);
            View.SetConnectionState(NodeConnectionState.Disconnected);
            Url = url;
            AuthenticationMethod = authenticationMethod;
            Username = username;
            Password = password;
            this.SiteInformation = new SiteInformation(url);
            IconIndex = (int)TreeIconIndex.NodeSite; //On-premise
        }

        protected INodeSiteView View
        {
            get { return (INodeSiteView)base.View; }
            set { base.View = value; }
        }

        public void SetConnectionState(NodeConnectionState state)
        {
            View.SetConnectionState(state);
        }

        public ClientContextEx ClientContext
        {
            get
            {
                if (!IsConnected)
                    return null;
                return _clientContext;
            }
        }

        public new MigratorConsole Console
        {
            get { return base.Console as MigratorConsole; }
        }

        public bool IsConnectOnStart { get; set; }

        public CookieCollection Cookies { get; set; }

        public bool IsConnected
        {
            get { return _clientContext != null; }
        }

        public bool IsSubsite
        {
            get { return Parent is NodeSubsites; }
        }

        public SiteAuthenticationMethod AuthenticationMethod { get; set; }
        public bool IsExpandOnConnect { get; set; }
        public bool IsConnectingInProgress { get; private set; }
        public bool IsPasswordEmpty { get { return string.IsNullOrEmpty(Password); } }
        public string Password { internal get; set; }
        public List<NodeSite> SavedNodes { get; private set; }
        public string Url { get; set; }
        public string Username { get; set; }
        public SiteInformation SiteInformation { get; set; }
        public string CurrentUsername { get; private set; }
        public string CurrentPassword { get; private set; }

        public bool IsSharePointOnlineBrowserLogin
        {
            get
            {
                if (AuthenticationMethod == SiteAuthenticationMethod.WebBrowser && Url.IndexOf("sharepoint.com", StringComparison.OrdinalIgnoreCase) > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public void Connect()
        {
            Connect(null, null);
        }

        /// <summary>
        /// Returns at once if already connected; otherwise marks the node as connecting, chooses
        /// credentials, and hands the rest to the background connection work, so the method returns
        /// before the connection is established.
        /// </summary>
        public void Connect(string username, string password)
        {
            if (IsConnected)
                return;
            _isDisconnect = false;
            Console.AddToRecentItems(this);
            IconIndex = (int)TreeIconIndex.NodeSiteActive; //Connecting...

            IsConnectingInProgress = true;
            View.SetConnectionState(NodeConnectionState.ConnectingInProgress);

            // A context left over from an earlier attempt is disposed so the new connection always
            // builds its own.
            if (_clientContext != null)
            {
                _clientContext.Dispose();
                _clientContext = null;
            }

            logger.Info(string.Format("Using site auth {0} to connect to {1}", AuthenticationMethod, Url));
            switch (AuthenticationMethod)
            {
                case SiteAuthenticationMethod.LoginPassword:
                    // Explicit arguments win only when both are non-empty; otherwise the stored
                    // Username and Password are used, so passing just a username falls back to
                    // both stored values.
                    if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                    {
                        CurrentUsername = username;
                        CurrentPassword = password;
                    }
                    else
                    {
                        CurrentUsername = Username;
                        CurrentPassword = Password;
                    }
                    break;
                case SiteAuthenticationMethod.Ntlm:
                    // With no password set, CreateClientContext calls auth.Login() without a
                    // NetworkCredential.
                    CurrentUsername = null;
                    CurrentPassword = null;
                    break;
                case SiteAuthenticationMethod.WebBrowser:
                    // The cookies captured by the dialog are what CreateClientContext checks
                    // first; a non-empty collection takes the cookie path instead of a login.
                    using (InteractiveLoginDialog dialog = new InteractiveLoginDialog(this.SiteInformation?.Title ?? Title, Url))
                    {
                        dialog.ShowDialog(Console.Window);
                        this.Cookies = dialog.Cookies;
                    }
                    break;
            } //end switch

            RefreshConnection(true);
        } //end connect

        public void Disconnect()
        {
            Disconnect(null);
        }

        /// <summary>
        /// Tears down the context and all child nodes, reselects this node if it is still in the
        /// console, and shows the Disconnected state with the optional details text, such as an
        /// exception message from a failed connect.
        /// </summary>
        public void Disconnect(string details)
        {
            IconIndex = (int)TreeIconIndex.NodeSite;
            if (_clientContext != null)
            {
                _clientContext.Dispose();
                _clientContext = null;
            }
            // If a connect is under way, the flag tells the background work item to call
            // Disconnect again when it finishes, so its late results do not mark the node
            // Connected.
            if (IsConnectingInProgress)
                _isDisconnect = true;
            else
                _isDisconnect = false;
            try
            {
                Console.BeginUpdate();
                // Removes children one at a time from the front until none remain.
                while (Nodes.Count() > 0)
                    Nodes.First().Remove();

                if (Console.GetNode(Id) != null)
                    Select();

                IsConnectingInProgress = false;
                View.SetConnectionState(NodeConnectionState.Disconnected, details);
                Activated();
            }
            finally
            {
                Console.EndUpdate(true);
            }
        } //end disconnect

        /// <summary>
        /// Disconnects first, then runs the sign-out dialog and replaces Cookies with an empty
        /// collection, so the next connect does not take the cookie path.
        /// </summary>
        public void SignOutFromSharePointOnline()
        {
            this.Disconnect();
            using (var dialog = new InteractiveSignoutDialog(this.SiteInformation?.Title ?? Title, Url))
            {
                dialog.ShowDialog(Console.Window);
                this.Cookies = new CookieCollection();
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();
            Activated();
        }

        /// <summary>
        /// Hides the site-specific panels and upload buttons that Activated shows, with ribbon
        /// updating suspended around the changes.
        /// </summary>
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            Console.Ribbon.SuspendUpdating();
            Console.PanelSite.Visible = false;
            Console.PanelWorkflow.Visible = false;
            Console.ButtonSiteSignOut.Visible = false;
            Console.ButtonWorkflowUpload.Visible = false;
            Console.ButtonListUpload.Visible = false;
            Console.ButtonListUploadFiles.Visible = false;
            Console.ButtonContentTypeUpload.Visible = false;
            Console.ButtonTermUpload.Visible = false;
            Console.Ribbon.ResumeUpdating(false);
        }
        /// <summary>
        /// Ignored when disconnected or already connecting; it passes false to RefreshConnection,
        /// so the existing context is reused unless it has become null.
        /// </summary>
        public void Refresh()
        {
            if (!IsConnected || IsConnectingInProgress)
                return;
            IsConnectingInProgress = true;
            Activated();
            RefreshConnection(false);
        }

        /// <summary>
        /// Only changes the ribbon when this node is selected; upload buttons are enabled only once
        /// connected and no connect or refresh is running, and the connect button shows Disconnect
        /// while connected or connecting.
        /// </summary>
        private void Activated()
        {
            if (IsSelected)
            {
                Console.Ribbon.SuspendUpdating();
                Console.PanelFolder.Visible = false;
                Console.PanelSite.Visible = true;
                Console.PanelWorkflow.Enabled = IsConnected && !IsConnectingInProgress;

                bool isConnectedOrConnecting = IsConnected || IsConnectingInProgress;
                Console.ButtonSiteSignOut.Visible = IsSharePointOnlineBrowserLogin;
                Console.ButtonSiteConnect.Text = isConnectedOrConnecting ? Resources.StrDisconnect : Resources.StrConnect;
                Console.ButtonSiteRefresh.Enabled = IsConnected;
                Console.ButtonSiteProperties.Enabled = !IsSubsite;
                Console.ButtonWorkflowUpload.Enabled = IsConnected && !IsConnectingInProgress;
                Console.ButtonListUpload.Enabled = IsConnected && !IsConnectingInProgress;
                Console.ButtonListUploadFiles.Enabled = IsConnected && !IsConnectingInProgress;
                Console.ButtonContentTypeUpload.Enabled = IsConnected && !IsConnectingInProgress;
                Console.ButtonTermUpload.Enabled = IsConnected && !IsConnectingInProgress;
                Console.ButtonTermUpload.Visible = true;
                Console.ButtonContentTypeUpload.Visible = true;
                Console.ButtonWorkflowUpload.Visible = true;
                Console.ButtonListUpload.Visible = true;
                Console.ButtonListUploadFiles.Visible = true;
                Console.Ribbon.ResumeUpdating();
            }
        }

        /// <summary>
        /// Prefers browser cookies when any are present, loading only the Site; otherwise it logs
        /// in with the current credentials or without them, tests the connection, loads the Web and
        /// current user, and then may switch the context to a working alternate URL.
        /// </summary>
        private SharePointClientAuthenticator.Authentication CreateClientContext()
        {
            if (Cookies != null && Cookies.Count > 0)
            {
                logger.Info("Creating client context using cookies.");
                _clientContext = new ClientContextEx(SharePointClientAuthenticator.Redirect(this.Url), this.Cookies, this.retryFactory.Create());
                _clientContext.Execute(() =>
                {
                    _clientContext.Load(_clientContext.Site);
                });
                return SharePointClientAuthenticator.Authentication.Cookie;
            }
            else
            {
                logger.Info("Creating client context using login/password.");
                var auth = new SharePointClientAuthenticator(Url, this.retryFactory.Create());

                if (!String.IsNullOrEmpty(CurrentPassword))
                {
                    auth.Login(new NetworkCredential(CurrentUsername, CurrentPassword));
                }
                else
                {
                    auth.Login(); //built-in WS auth
                }
                auth.TestConnection(null);

                _clientContext = auth.CreateClientContext();
                _clientContext.Execute(() =>
                {
                    _clientContext.Load(_clientContext.Web);
                    _clientContext.Load(_clientContext.Web.CurrentUser);
                });

                // May replace _clientContext with one built for a different alternate URL.
                ValidateAlternateUrls(auth);

                return auth.AuthenticationMethod;
            }
        }

        /// <summary>
        /// Tries the URLs from GetAlternateUrls in order and keeps the first whose web service test
        /// passes. Example: for [A, B, C], if A fails and B passes, the context stays on B; if all
        /// three fail, the exception from A is thrown, not the one from C.
        /// </summary>
        private void ValidateAlternateUrls(SharePointClientAuthenticator auth)
        {
            string[] alternateUrls = GetAlternateUrls();
            Exception firstIssue = null;

            for (int i = 0; i < alternateUrls.Length; i++)
            {
                string url = alternateUrls[i];
                try
                {
                    logger.Info("Testing alt url: " + url);
                    // The first entry is the context's own trimmed URL, so usually only later
                    // entries cause a new context to be built.
                    if (_clientContext.Url.TrimEnd('/') != url)
                    {
                        auth.Url = new Uri(url);
                        _clientContext.Dispose();
                        _clientContext = auth.CreateClientContext();
                        _clientContext.Execute(() =>
                        {
                            _clientContext.Load(_clientContext.Web);
                            _clientContext.Load(_clientContext.Web.CurrentUser);
                        });
                    }
                    TestWebServiceConnection();
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Alternate url is broken: " + url);
                    if (i == 0)
                    {
                        firstIssue = ex;
                    }
                    if (i == alternateUrls.Length - 1)
                    {
                        throw firstIssue;
                    }
                    continue;
                }
                break; //found working url
            }
        }

        /// <summary>
        /// Loads the site URL and subwebs, and builds a NodeSite for each subweb that carries this
        /// node's authentication method, credentials and cookies; if the server refuses access, it
        /// returns the nodes built so far, which can be an empty list.
        /// </summary>
        private List<NodeSite> GetSubsiteNodes(ClientContextEx ctx)
        {
            if (_clientContext == null)
                throw new ArgumentNullException(nameof(ctx));
            var loadedSubsites = new List<NodeSite>();
            try
            {
                ctx.Execute(() =>
                {
                    ctx.Load(ctx.Site, s => s.Url);
                    ctx.Load(ctx.Web.Webs);
                });
                foreach (Web subsiteWeb in ctx.Web.Webs)
                {
                    // Each node is built through View.Invoke because the NodeSite constructor
                    // creates its NodeSiteControl view.
                    View.Invoke(() =>
                    {
                        loadedSubsites.Add(new NodeSite(this.retryFactory, subsiteWeb.Title,
                            ctx.Site.Url + subsiteWeb.ServerRelativeUrl, AuthenticationMethod, Username, Password)
                        {
                            Cookies = this.Cookies
                        });
                    });
                }
            }
            catch (ServerUnauthorizedAccessException)
            {
            }
            return loadedSubsites;
        }

        /// <summary>
        /// Marks the node as connecting before the work is queued, so Refresh and Activated see it
        /// as busy right away.
        /// </summary>
        private void RefreshConnection(bool isConnectFirst)
        {
            IsConnectingInProgress = true;
            logger.Info("RefreshConnection called, site url=" + Url);
            StartConnectionThread(isConnectFirst);
        }

        private void StartConnectionThread(bool isConnectFirst)
        {
            // All network calls below run on the thread-pool thread; console and tree work is
            // wrapped in View.Invoke, and the final state changes use View.BeginInvoke.
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    // A first connect always builds a new context; a refresh does so only if the
                    // context has been lost.
                    if (isConnectFirst || _clientContext == null)
                    {
                        CreateClientContext();
                    }

                    if (_clientContext != null)
                    {
                        TestWebServiceConnection();

                        Node selectedNode = null;
                        // The active node is captured before BeginUpdate so that it can be
                        // reselected after the children are rebuilt, but only if it still exists
                        // in the console.
                        View.Invoke(() =>
                        {
                            selectedNode = Console.ActiveNode;
                            Console.BeginUpdate();
                        });
                        try
                        {
                            this.SiteInformation = new SiteInformation(this.ClientContext);
                        }
                        catch (Exception ex)
                        {
                            // If site details cannot be read, the node falls back to URL-only
                            // information rather than failing the connect.
                            this.SiteInformation = new SiteInformation(this.Url);
                            logger.Error(ex, "Could not get site information, folderUrl=" + this.ClientContext.Url);
                        }
                        try
                        {
                            RefreshChildren();
                            IsExpandOnConnect = true;

                            if (selectedNode != null)
                            {
                                View.Invoke(() =>
                                {
                                    if (Console.GetNode(selectedNode.Id) != null)
                                    {
                                        selectedNode.Select();
                                    }
                                });
                            }
                        }
                        finally
                        {
                            View.Invoke(() => { Console.EndUpdate(true); });
                        }
                    }
                    IsConnectingInProgress = false;

                    // A Disconnect requested during the connect takes effect here instead of the
                    // Connected state.
                    if (!_isDisconnect)
                    {
                        View.BeginInvoke(() => View.SetConnectionState(NodeConnectionState.Connected));
                        View.BeginInvoke(() => Activated());
                    }
                    else
                    {
                        View.BeginInvoke(() => Disconnect());
                    }
                }
                // restricted UI if site is not authorized
                catch (ClientContextUnauthorizedException ex)
                {
                    logger.Error(ex, "Could not connect to the target site. Unauthorized.");

                    View.BeginInvoke(() =>
                    {
                        if (_clientContext != null)
                        {
                            _clientContext.Dispose();
                            _clientContext = null;
                        }

                        this.Disconnect();
                        View.DisplayNotAuthorizedMessage();
                    });

                    return;
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Could not connect to the target site.");

                    IsConnectingInProgress = false;
                    // Any other failure disconnects the node with the exception message shown as
                    // the status details.
                    View.Invoke(() =>
                    {
                        Disconnect(ex.Message);
                    });
                }
                finally
                {
                    _isDisconnect = false;
                }
            });
        }

        /// <summary>
        /// Calls GetUpdatedFormDigestInformation on the sites web service as a probe. HTTP 401 or
        /// 403 responses and UnauthorizedAccessException become ClientContextUnauthorizedException,
        /// flagged by whether the context carried any cookies; every other WebException is rethrown
        /// unchanged.
        /// </summary>
        private void TestWebServiceConnection()
        {
            try
            {
                using (SitesWebService sitesWS = new SitesWebService(_clientContext))
                {
                    sitesWS.GetUpdatedFormDigestInformation();
                }
                logger.Info("Web service is available.");
            }
            catch (WebException wex)
            {
                logger.Error(wex, "Web service is not available.");
                if (wex.Response is HttpWebResponse)
                {
                    HttpStatusCode statusCode = (wex.Response as HttpWebResponse).StatusCode;
                    if (statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.Forbidden)
                    {
                        throw new ClientContextUnauthorizedException((_clientContext.Cookies != null) && (_clientContext.Cookies.Count() > 0));
                    }
                    else
                    {
                        throw;
                    }
                }
                else
                {
                    throw;
                } //end if wex.Response is HttpWebResponse
            }
            catch (UnauthorizedAccessException uaex)
            {
                logger.Error(uaex, "Web service is not available.");
                throw new ClientContextUnauthorizedException((_clientContext.Cookies != null) && (_clientContext.Cookies.Count() > 0));
            }
        }

        private string[] GetAlternateUrls()
        {
            List<string> alternates = new List<string>();

            alternates.Add(_clientContext.Url.TrimEnd('/'));

            try
            {
                using (Webs vti = new Webs(_clientContext))
                {
                    string[] returnAlts = vti.GetAlternateUrls(_clientContext.Url);

                    if (returnAlts != null)
                    {
                        foreach (string url in returnAlts.Distinct())
                        {
                            string trimmed = url.TrimEnd('/');
                            if (!alternates.Contains(trimmed, StringComparer.OrdinalIgnoreCase))
                            {
                                alternates.Add(trimmed);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Could not get alternate urls collection.");
            }

            return alternates.ToArray();
        }

        /// <summary>
        /// Replaces the text of the menu item whose Tag is the content type upload ribbon button
        /// with the longer label.
        /// </summary>
        public override ContextMenuStrip GetContextMenu()
        {
            ContextMenuStrip result = base.GetContextMenu();

            foreach (ToolStripItem item in result.Items)
            {
                if ((item.Tag as RibbonButton) == Console.ButtonContentTypeUpload)
                    item.Text = Resources.StrUploadContentTypeButtonLong;
            }

            return result;
        }

        /// <summary>
        /// Each child type is fetched or created and then refreshed, in a fixed order, with each
        /// call made through View.Invoke.
        /// </summary>
        private void RefreshChildren()
        {
            View.Invoke(() => RefreshChildNode<NodeWorkflows>(() => new NodeWorkflows()));
            View.Invoke(() => RefreshChildNode<NodeLists>(() => new NodeLists()));
            View.Invoke(() => RefreshChildNode<NodeSubsites>(() => new NodeSubsites(this.retryFactory)));
            View.Invoke(() => RefreshChildNode<NodeTerms>(() => new NodeTerms()));
            View.Invoke(() => RefreshChildNode<NodeContentTypes>(() => new NodeContentTypes()));
        }

        /// <summary>
        /// An existing child of type T is reused, so repeated refreshes never add a second node of
        /// the same type; create is only called when none exists.
        /// </summary>
        private void RefreshChildNode<T>(Func<T> create)
            where T : NodeSiteChild
        {
            if (create == null)
                throw new ArgumentNullException("create");
            var node = GetFirstChild<T>();
            if (node == null)
            {
                node = create();
                AddChildNode(node);
            }
            node.RefreshData();
        }

        /// <summary>
        /// Copies the node settings into the dialog and back on OK. The URL is editable only when
        /// the parent is not a NodeSite, and the stored password is replaced only when the dialog
        /// no longer shows the placeholder password.
        /// </summary>
        public void OpenSitePropertiesDialog()
        {
            NodeSite node = this;
            using (var form = new SiteConnectionSettingsDialog(
                Console.Icon, Console.GetAllNodesUrls()))
            {
                form.ConnectionName = node.Title;
                form.Url = node.Url;
                form.AuthenticationMethod = node.AuthenticationMethod;
                form.Username = node.Username;
                form.IsShowDummyPassword = !node.IsPasswordEmpty;
                form.IsConnectOnProgramStart = node.IsConnectOnStart;
                form.IsUrlModificationEnabled = node.Parent == null || !(node.Parent is NodeSite);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    node.Title = form.ConnectionName;
                    node.Url = form.Url;
                    node.IsConnectOnStart = form.IsConnectOnProgramStart;
                    node.AuthenticationMethod = form.AuthenticationMethod;
                    node.Username = form.Username;
                    if (!form.IsShowDummyPassword)
                        node.Password = form.Password;
                }
            }
        }

        /// <summary>
        /// Against any NodeFolder this returns 1, so a site sorts after folders under the usual
        /// sign convention of Compare; all other pairs use the base ordering.
        /// </summary>
        protected override int Compare(Node other)
        {
            if (other is NodeFolder)
                return 1;
            return base.Compare(other);
        }
    }
}
