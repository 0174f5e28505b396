/*
 * Runs the migrator's main window on top of the desktop console base. The constructor reads the
 * trial state, fills the image list and builds one ribbon tab, whose buttons act on whichever tree
 * node is active. OnStartup restores the window layout and recent sites from MigratorConfig,
 * rebuilds the connection tree under a single root folder from saved settings, closes the window
 * when the trial has expired, and otherwise connects the sites flagged to connect on start.
 * OnFormClosing turns the tree back into settings, with passwords protected, and saves them. Drag
 * feedback and the drop handler both ask GetDropTarget, so they always agree on where an item may
 * land.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using FenmeBex.DesktopConsole;
using FenmeBex.Migrator.UI.AppConfig;
using FenmeBex.Network;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;
using Microsoft.Win32;
using NLog;
using Resources = FenmeBex.WorkflowMigrator.Properties.Resources;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// The desktop console of the migrator: the ribbon whose panels the nodes show and enable, the
    /// tree of folders and site connections kept in the settings, the trial state, and dropping
    /// lists, workflows and content types onto a site.
    /// </summary>
    public class MigratorConsole : FenmeBexDesktopConsole
    {
        /// <summary>
        /// Upper bound on recentSites; AddToRecentItems trims anything past it.
        /// </summary>
        private const int MaxRecentSites = 10;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly TrialMode trialMode;
        private NodeFolder rootFolder;
        /// <summary>
        /// Replaced by the list from the settings in OnStartup and written back in OnFormClosing.
        /// </summary>
        private List<RecentSite> recentSites = new List<RecentSite>();
        /// <summary>
        /// The node currently drawn as a drop target, remembered so the old one can be cleared when
        /// the cursor moves.
        /// </summary>
        private Node highlightedNode;

        public MigratorConsole(IRetryHandlerFactory retryHandlerFactory)
        {
            RetryHandlerFactory = retryHandlerFactory ?? throw new ArgumentNullException(nameof(retryHandlerFactory));
            GlobalDiagnosticsContext.Set("LogFolder", MigratorConfig.Default.LogFolderPath);
            // Keeps the log folder variable that NLog uses in step with later changes to the
            // setting, not just its value at start.
            MigratorConfig.Default.ConfigChanged += (s, e) =>
            {
                if (e.SettingId == DesktopConfigKeys.LogFolderPath)
                    GlobalDiagnosticsContext.Set("LogFolder", MigratorConfig.Default.LogFolderPath);
            };
            trialMode = new MigratorLicenseChecker().GetTrial(new MigratorLicenseFileManager());
            // Licensed exactly when the license check reports no trial.
            IsLicensed = !trialMode.IsTrialMode;
            IsDesignerInstalled = DetectDesigner();
            Title = trialMode.IsTrialMode ? string.Format(Resources.StrTrialTitle, Globals.ProductName, trialMode.DaysLeft) : Globals.ProductName;
            // The order fixes each image's index in the list; the site image is added twice, at
            // positions 1 and 5.
            foreach (var image in new[] { Resources.ImgFolder16, Resources.ImgSite16, Resources.ImgSiteWorkflow16, Resources.ImgList16,
                Resources.ImgContentType16, Resources.ImgSite16, Resources.ImgSiteActive16, Resources.ImgTermStore16 })
                ImageList.Images.Add(image);
            // Built in the constructor so that every panel and button property is set before
            // OnStartup or any node uses it.
            CreateRibbon();
        }

        public IRetryHandlerFactory RetryHandlerFactory { get; }

        public bool IsLicensed { get; }

        /// <summary>
        /// The site designer program is found through its registered application path.
        /// </summary>
        public bool IsDesignerInstalled { get; }

        public RibbonPanel PanelConnections { get; private set; }
        public RibbonPanel PanelFolder { get; private set; }
        public RibbonPanel PanelSite { get; private set; }
        public RibbonPanel PanelUpload { get; private set; }
        public RibbonPanel PanelWorkflow { get; private set; }
        public RibbonPanel PanelList { get; private set; }
        public RibbonPanel PanelContentType { get; private set; }
        public RibbonPanel PanelTerm { get; private set; }

        public RibbonButton ButtonAddSite { get; private set; }
        public RibbonButton ButtonAddFolder { get; private set; }
        public RibbonButton ButtonRemove { get; private set; }
        public RibbonButton ButtonSettings { get; private set; }
        public RibbonButton ButtonExport { get; private set; }
        public RibbonButton ButtonRecentSites { get; private set; }
        public RibbonButton ButtonFolderRename { get; private set; }
        public RibbonButton ButtonSiteConnect { get; private set; }
        public RibbonButton ButtonSiteRefresh { get; private set; }
        public RibbonButton ButtonSiteProperties { get; private set; }
        public RibbonButton ButtonSiteSignOut { get; private set; }
        public RibbonButton ButtonWorkflowUpload { get; private set; }
        public RibbonButton ButtonWorkflowDownload { get; private set; }
        public RibbonButton ButtonWorkflowMigrate { get; private set; }
        public RibbonButton ButtonWorkflowInformation { get; private set; }
        public RibbonButton ButtonWorkflowOpenInDesigner { get; private set; }
        public RibbonButton ButtonWorkflowDelete { get; private set; }
        public RibbonButton ButtonListUpload { get; private set; }
        public RibbonButton ButtonListUploadFiles { get; private set; }
        public RibbonButton ButtonListDownload { get; private set; }
        public RibbonButton ButtonListDownloadFiles { get; private set; }
        public RibbonButton ButtonListMigrate { get; private set; }
        public RibbonButton ButtonListInformation { get; private set; }
        public RibbonButton ButtonListOpenInDesigner { get; private set; }
        public RibbonButton ButtonListOpenInBrowser { get; private set; }
        public RibbonButton ButtonListDelete { get; private set; }
        public RibbonButton ButtonContentTypeUpload { get; private set; }
        public RibbonButton ButtonContentTypeDownload { get; private set; }
        public RibbonButton ButtonContentTypeMigrate { get; private set; }
        public RibbonButton ButtonContentTypeInformation { get; private set; }
        public RibbonButton ButtonContentTypeOpenInDesigner { get; private set; }
        public RibbonButton ButtonContentTypeDelete { get; private set; }
        public RibbonButton ButtonTermUpload { get; private set; }
        public RibbonButton ButtonTermCopy { get; private set; }
        public RibbonButton ButtonTermDownload { get; private set; }
        public RibbonButton ButtonTermDelete { get; private set; }
        public RibbonButton ButtonTermInformation { get; private set; }
        public RibbonButton ButtonTermStoreManager { get; private set; }

        /// <summary>
        /// Every site node of the tree, subsites included.
        /// </summary>
        public IEnumerable<NodeSite> Sites => AllNodes(Nodes).OfType<NodeSite>();

        public IEnumerable<string> GetAllNodesUrls()
        {
            // ToArray takes a snapshot, so later tree changes do not affect the returned sequence.
            return Sites.Select(s => s.Url).ToArray();
        }

        public NodeSite FindSite(string url)
        {
            return Sites.FirstOrDefault(s => string.Equals(s.Url.TrimEnd('/'), url.TrimEnd('/'), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Signs in as the current user when no credential is given, and loads the web.
        /// </summary>
        public ClientContextEx CreateClientContext(string url, NetworkCredential credential)
        {
            // Each context gets a new retry handler from the factory.
            var auth = new SharePointClientAuthenticator(url, RetryHandlerFactory.Create());
            if (credential != null)
                auth.Login(credential);
            else
                auth.Login();
            auth.TestConnection(null);
            var context = auth.CreateClientContext();
            // Web and current user are loaded in one round trip, so callers can read both from the
            // returned context.
            context.Execute(() =>
            {
                context.Load(context.Web);
                context.Load(context.Web.CurrentUser);
            });
            return context;
        }

        /// <summary>
        /// Puts the site first in the recent sites, which are kept when the console closes.
        /// </summary>
        public void AddToRecentItems(NodeSite site)
        {
            // Any existing entry for the same URL, compared ignoring case, is removed first, so a
            // site appears once and moves to the front.
            recentSites.RemoveAll(r => string.Equals(r.Url, site.Url, StringComparison.OrdinalIgnoreCase));
            recentSites.Insert(0, new RecentSite { Title = site.Title, Url = site.Url });
            // With 10 entries, a new site makes 11 and RemoveRange(10, 1) drops the oldest;
            // re-adding a site already in the list leaves 10 and drops nothing.
            if (recentSites.Count > MaxRecentSites)
                recentSites.RemoveRange(MaxRecentSites, recentSites.Count - MaxRecentSites);
        }

        /// <summary>
        /// Term sets can be copied and saved; anything below a store can be deleted.
        /// </summary>
        internal void UpdateTermButtons(TermItem item)
        {
            // With a null item every term button turns off, which is the state CreateRibbon starts
            // from.
            ButtonTermCopy.Enabled = ButtonTermDownload.Enabled = item is TermSet;
            ButtonTermDelete.Enabled = item is TermSet || item is TermGroup || item is Term;
            ButtonTermInformation.Enabled = item != null;
        }

        public override void OnStartup()
        {
            var config = MigratorConfig.Default;
            var layout = config.WindowLayout;
            // Without a saved layout, only the size is set to 1200 by 760 and the default start
            // position is kept.
            if (layout != null)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(layout.X, layout.Y);
                Size = new Size(layout.Width, layout.Height);
                IsMaximized = layout.IsMaximized;
                SplitterDistance = layout.SplitterDistance;
            }
            else
                Size = new Size(1200, 760);
            recentSites = config.RecentSites;

            // The saved tree is added between BeginUpdate and EndUpdate so the control is not
            // redrawn once per node.
            BeginUpdate();
            rootFolder = new NodeFolder(Resources.StrRootFolder, isRootFolder: true);
            AddNode(rootFolder);
            foreach (var setting in config.Connections)
                AddSavedNode(rootFolder, setting);
            EndUpdate(false);
            rootFolder.Expand();
            rootFolder.Select();

            // The tree is already built when the trial check runs; returning here skips the
            // automatic connections.
            if (trialMode.IsTrialMode && trialMode.IsExpired)
            {
                MessageBox.Show(Window, string.Format(Resources.StrTrialExpired, Globals.ProductName), Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Close();
                return;
            }
            // The site list is taken in full before any site connects, so connecting cannot
            // disturb the walk; nested folders and subsites are included.
            foreach (var site in rootFolder.Nodes.SelectMany(n => AllNodes(new[] { n })).OfType<NodeSite>().Where(s => s.IsConnectOnStart).ToArray())
                site.Connect();
        }

        public override void OnFormClosing(FormClosingEventArgs e)
        {
            var config = MigratorConfig.Default;
            // rootFolder is null only when OnStartup never ran, and then the saved connections are
            // left as they were; ToSetting's nulls for other node kinds are dropped.
            if (rootFolder != null)
                config.Connections = rootFolder.Nodes.Select(ToSetting).Where(s => s != null).ToList();
            config.RecentSites = recentSites;
            // Bounds are saved only from the normal window state; when maximized or minimized, the
            // last normal bounds stay and only the maximized flag is updated.
            if (!IsMaximized && !IsMinimized)
                config.WindowLayout = new WindowLayout { X = Location.X, Y = Location.Y, Width = Size.Width, Height = Size.Height, SplitterDistance = SplitterDistance };
            else if (config.WindowLayout != null)
            {
                config.WindowLayout.IsMaximized = IsMaximized;
                config.WindowLayout = config.WindowLayout;
            }
            // A failed save is logged and swallowed, so the window still closes.
            try
            {
                config.Save();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Could not save the settings.");
            }
        }

        public override ContextMenuStrip GetNodeContextMenu(Node node)
        {
            // Each panel becomes a section of the menu, in the order passed, with separators
            // between sections.
            if (node is NodeSite)
                return Merge(PanelSite, PanelUpload, PanelConnections);
            if (node is NodeFolder)
                return Merge(PanelConnections, PanelFolder);
            // Child nodes get a menu only when connected; a child type not named here gets just
            // the upload section, because Merge skips the null panel.
            if (node is NodeSiteChild child && child.IsConnected)
                return Merge(PanelUpload, child is NodeLists ? PanelList : child is NodeWorkflows ? PanelWorkflow
                    : child is NodeContentTypes ? PanelContentType : child is NodeTerms ? PanelTerm : null);
            return null;
        }

        public override void OnTreeViewDoubleClick()
        {
            if (ActiveNode is NodeSite site && !site.IsConnected && !site.IsConnectingInProgress)
                site.Connect();
        }

        public override void OnTreeItemDrag(Node node, ItemDragEventArgs e, DoDragDropDelegate doDragDrop)
        {
            // Only top-level sites and folders other than the root can be dragged; the payload is
            // stored under the full name of the Node type.
            if ((node is NodeSite site && !site.IsSubsite) || (node is NodeFolder && node != rootFolder))
                doDragDrop(new DataObject(typeof(Node).FullName, node), DragDropEffects.Move);
        }

        public override void OnTreeViewDragEnter(Node node, DragEventArgs e)
        {
            // Entering is handled like moving, so the effect and the highlight are set the moment
            // the cursor arrives.
            OnTreeViewDragOver(node, e);
        }

        public override void OnTreeViewDragOver(Node node, DragEventArgs e)
        {
            var target = GetDropTarget(node, e.Data);
            // Tree nodes move and dragged items copy; no valid target shows the "not allowed"
            // cursor.
            e.Effect = target == null ? DragDropEffects.None : e.Data.GetDataPresent(typeof(Node).FullName) ? DragDropEffects.Move : DragDropEffects.Copy;
            Highlight(target);
        }

        public override void OnTreeViewDragLeave()
        {
            Highlight(null);
        }

        /// <summary>
        /// A site or folder moves into a folder; lists, workflows and content types dragged from
        /// the selected node's view start copying to the connected site under the cursor.
        /// </summary>
        public override void OnTreeViewDragDrop(Node node, DragEventArgs e)
        {
            var target = GetDropTarget(node, e.Data);
            Highlight(null);
            if (target == null)
                return;
            // The setting is captured before Remove so the subtree, with its protected password,
            // can be rebuilt under the target. The rebuilt site is a new node and starts
            // disconnected.
            if (e.Data.GetData(typeof(Node).FullName) is Node moved)
            {
                var setting = ToSetting(moved);
                if (moved is NodeSite site)
                    site.Disconnect();
                moved.Remove();
                AddSavedNode((NodeFolder)target, setting);
                return;
            }
            // For item drops, GetDropTarget only returns connected sites, so this cast holds.
            var targetSite = (NodeSite)target;
            var source = ActiveNode as NodeSiteChild;
            // The source URL is the site owning the active node's view, or null when the active
            // node is not a site child.
            string sourceUrl = source?.Parent?.Url;
            // Lists also pass the source node's full list collection, or the dragged lists
            // themselves when the source is not a lists node.
            if (e.Data.GetData(typeof(ListItemCollection)) is ListItemCollection lists)
                NodeLists.StartMigrationWizard(this, targetSite, lists, (source as NodeLists)?.AllLists ?? lists, sourceUrl);
            else if (e.Data.GetData(typeof(WorkflowItemBaseCollection)) is WorkflowItemBaseCollection workflows)
                NodeWorkflows.StartWorkflowMigratorWizard(this, targetSite, workflows, sourceUrl);
            else if (e.Data.GetData(typeof(ContentTypeItemCollection)) is ContentTypeItemCollection contentTypes)
                NodeContentTypes.StartMigrationWizard(this, targetSite, contentTypes, sourceUrl);
        }

        private Node GetDropTarget(Node node, IDataObject data)
        {
            if (node == null)
                return null;
            if (data.GetData(typeof(Node).FullName) is Node moved)
            {
                // A drop on a site lands in its nearest folder. Walking up from that folder
                // rejects a drop into the moved folder or any folder inside it: dragging folder A
                // onto a site in A/B gives B, then A, which matches.
                var folder = node as NodeFolder ?? node.GetFirstParent<NodeFolder>();
                for (Node n = folder; n != null; n = n.Parent)
                    if (n == moved)
                        return null;
                // Dropping into the current parent is treated as no move.
                return folder == moved.Parent ? null : folder;
            }
            // An item drop targets the site under the cursor or the site owning that child node,
            // and only if that site is connected and the data holds lists, workflows or content
            // types.
            var site = node as NodeSite ?? (node as NodeSiteChild)?.Parent;
            bool isItems = data.GetDataPresent(typeof(ListItemCollection)) || data.GetDataPresent(typeof(WorkflowItemBaseCollection)) || data.GetDataPresent(typeof(ContentTypeItemCollection));
            return isItems && site != null && site.IsConnected ? site : null;
        }

        private void Highlight(Node node)
        {
            if (highlightedNode == node)
                return;
            // The GetNode check skips clearing a node that has since been removed from the tree.
            if (highlightedNode != null && GetNode(highlightedNode.Id) != null)
                highlightedNode.IsHighlighted = false;
            highlightedNode = node;
            if (node != null)
                node.IsHighlighted = true;
        }

        /// <summary>
        /// A lazy pre-order walk: each node comes before its descendants.
        /// </summary>
        private static IEnumerable<Node> AllNodes(IEnumerable<Node> nodes)
        {
            foreach (var node in nodes)
            {
                yield return node;
                foreach (var child in AllNodes(node.Nodes))
                    yield return child;
            }
        }

        private static bool DetectDesigner()
        {
            try
            {
                // Only the presence of the registered application path is checked; any error while
                // reading the registry counts as not installed.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\SPDESIGN.EXE"))
                    return key != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void AddSavedNode(Node parent, ConnectionSetting setting)
        {
            // A null Url marks a folder setting, whose children are rebuilt recursively.
            if (setting.Url == null)
            {
                var folder = new NodeFolder(setting.Title);
                parent.AddChildNode(folder);
                foreach (var child in setting.Nodes)
                    AddSavedNode(folder, child);
                return;
            }
            string password = null;
            // If the password cannot be unprotected, the failure is logged and the site is still
            // added, without a password.
            if (!string.IsNullOrEmpty(setting.Password))
            {
                try
                {
                    password = SecurityUtils.UnprotectString(setting.Password);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Could not read the saved password of " + setting.Url);
                }
            }
            parent.AddChildNode(new NodeSite(RetryHandlerFactory, setting.Title, setting.Url, setting.AuthenticationMethod, setting.Username, password)
            {
                IsConnectOnStart = setting.IsConnectOnStart
            });
        }

        private static ConnectionSetting ToSetting(Node node)
        {
            // Folders recurse; nodes that are neither folders nor sites give null, which callers
            // filter out.
            if (node is NodeFolder folder)
                return new ConnectionSetting { Title = folder.Title, Nodes = folder.Nodes.Select(ToSetting).Where(s => s != null).ToList() };
            if (!(node is NodeSite site))
                return null;
            string password = null;
            // If protecting the password fails, it is saved as null and the connection is kept.
            if (!site.IsPasswordEmpty)
            {
                try
                {
                    password = SecurityUtils.ProtectString(site.Password);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Could not protect the password of " + site.Url);
                }
            }
            return new ConnectionSetting
            {
                Title = site.Title,
                Url = site.Url,
                AuthenticationMethod = site.AuthenticationMethod,
                Username = site.Username,
                Password = password,
                IsConnectOnStart = site.IsConnectOnStart
            };
        }

        private static ContextMenuStrip Merge(params RibbonPanel[] panels)
        {
            var menu = new ContextMenuStrip();
            // Null panels and panels with no items are skipped, and a separator goes only between
            // non-empty groups: site, empty, connections gives two groups with one separator.
            foreach (var panel in panels.Where(p => p != null))
            {
                var items = CreateContextMenuFromRibbonPanel(panel).Items.Cast<ToolStripItem>().ToArray();
                if (items.Length == 0)
                    continue;
                if (menu.Items.Count > 0)
                    menu.Items.Add(new ToolStripSeparator());
                menu.Items.AddRange(items);
            }
            return menu;
        }

        private T Active<T>() where T : Node => ActiveNode as T;

        /// <summary>
        /// The active site, or the site owning the active child node.
        /// </summary>
        private NodeSite ActiveSite => Active<NodeSite>() ?? Active<NodeSiteChild>()?.Parent;

        private bool Confirm(string text)
        {
            return MessageBox.Show(Window, text, Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void ShowDetails(string title, object item)
        {
            if (item != null)
                using (var dialog = new DetailsDialog(title, item))
                    dialog.ShowDialog(Window);
        }

        private string PromptText(string title, string text)
        {
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(320, 86) })
            {
                var textBox = new TextBox { Text = text, Bounds = new Rectangle(12, 28, 296, 20) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(152, 56, 75, 24) };
                var cancel = new Button { Text = Resources.StrCancel, DialogResult = DialogResult.Cancel, Bounds = new Rectangle(233, 56, 75, 24) };
                form.Controls.AddRange(new Control[] { new Label { Text = Resources.StrFolderName, AutoSize = true, Location = new Point(12, 9) }, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // The text is trimmed; cancelling or leaving it blank gives null, so callers
                // change nothing. The label always reads as a folder name.
                return form.ShowDialog(Window) == DialogResult.OK && textBox.Text.Trim().Length > 0 ? textBox.Text.Trim() : null;
            }
        }

        private void AddSite(string url = null)
        {
            // The URLs already in the tree go to the dialog.
            using (var dialog = new SiteConnectionSettingsDialog(Icon, GetAllNodesUrls()))
            {
                if (url != null)
                    dialog.Url = url;
                if (dialog.ShowDialog(Window) != DialogResult.OK)
                    return;
                // The new site goes into the active folder, the nearest folder above the active
                // node, or the root.
                var parent = Active<NodeFolder>() ?? ActiveNode?.GetFirstParent<NodeFolder>() ?? rootFolder;
                var site = new NodeSite(RetryHandlerFactory, dialog.ConnectionName, dialog.Url, dialog.AuthenticationMethod, dialog.Username, dialog.Password)
                {
                    IsConnectOnStart = dialog.IsConnectOnProgramStart
                };
                parent.AddChildNode(site);
                site.Select();
            }
        }

        private void Remove()
        {
            var node = ActiveNode;
            // The same rule as dragging applies, and the user must confirm before anything is
            // removed.
            if (!((node is NodeSite site && !site.IsSubsite) || (node is NodeFolder && node != rootFolder)) || !Confirm(string.Format(Resources.StrConfirmRemove, node.Title)))
                return;
            // Every site inside the removed node, subsites included, is disconnected first; the
            // GetNode check skips sites no longer in the tree.
            foreach (var s in AllNodes(new[] { node }).OfType<NodeSite>().ToArray())
                if (GetNode(s.Id) != null && (s.IsConnected || s.IsConnectingInProgress))
                    s.Disconnect();
            node.Remove();
        }

        private void ShowRecentSites()
        {
            var menu = new ContextMenuStrip();
            foreach (var recent in recentSites)
            {
                var item = new ToolStripMenuItem(recent.Title + "  (" + recent.Url + ")");
                item.Click += (s, e) =>
                {
                    // A recent site already in the tree is selected and connected if idle;
                    // otherwise the add dialog opens with its URL filled in.
                    var site = FindSite(recent.Url);
                    if (site == null)
                    {
                        AddSite(recent.Url);
                        return;
                    }
                    site.Select();
                    if (!site.IsConnected && !site.IsConnectingInProgress)
                        site.Connect();
                };
                menu.Items.Add(item);
            }
            // With no recent sites, no menu is shown.
            if (menu.Items.Count > 0)
                menu.Show(Cursor.Position);
        }

        private void ShowSettings()
        {
            using (var dialog = new SettingsDialog { ShowHiddenLists = MigratorConfig.Default.ShowHiddenLists, LogFolderPath = MigratorConfig.Default.LogFolderPath })
            {
                if (dialog.ShowDialog(Window) != DialogResult.OK)
                    return;
                MigratorConfig.Default.ShowHiddenLists = dialog.ShowHiddenLists;
                MigratorConfig.Default.LogFolderPath = dialog.LogFolderPath;
                // Saved right away, without waiting for the window to close.
                MigratorConfig.Default.Save();
            }
        }

        private void Export()
        {
            var child = Active<NodeSiteChild>();
            // Export runs only for a connected child whose view implements IExportListView.
            if (child == null || !child.IsConnected || !(child.View is IExportListView view))
                return;
            using (var wizard = new UI.Wizards.ExportListViewWizard.Wizard(this, new SourceSite(child.Parent.Title, child.Parent.Url), child.NodeType, view.ExportData))
                wizard.ShowDialog(Window);
        }

        private RibbonPanel AddPanel(RibbonTab tab, string text, bool visible, params RibbonItem[] items)
        {
            var panel = new RibbonPanel(text) { Visible = visible };
            foreach (var item in items)
                panel.Items.Add(item);
            tab.Panels.Add(panel);
            return panel;
        }

        private static RibbonButton Button(string text, Action click, bool visible = true)
        {
            var button = new RibbonButton(text) { Visible = visible };
            // A null action gives a button that does nothing when clicked.
            if (click != null)
                button.Click += (s, e) => click();
            return button;
        }

        private void CreateRibbon()
        {
            var tab = new RibbonTab(Resources.StrTabHome);
            Ribbon.Tabs.Add(tab);
            // Updating stays suspended while all panels are added and resumes at the end of this
            // method.
            Ribbon.SuspendUpdating();

            ButtonAddSite = Button(Resources.StrAddSiteButton, () => AddSite());
            ButtonAddFolder = Button(Resources.StrAddFolderButton, () =>
            {
                var name = PromptText(Resources.StrAddFolderButton, Resources.StrNewFolder);
                if (name != null)
                    (Active<NodeFolder>() ?? ActiveNode?.GetFirstParent<NodeFolder>() ?? rootFolder).AddChildNode(new NodeFolder(name));
            });
            ButtonRemove = Button(Resources.StrRemoveButton, Remove);
            ButtonSettings = Button(Resources.StrSettingsButton, ShowSettings);
            ButtonExport = Button(Resources.StrExportButton, Export);
            ButtonRecentSites = Button(Resources.StrRecentSitesButton, ShowRecentSites);
            // Connections and Upload start visible; the other panels are created hidden.
            PanelConnections = AddPanel(tab, Resources.StrPanelConnections, true, ButtonAddSite, ButtonAddFolder, ButtonRemove, ButtonRecentSites, ButtonExport, ButtonSettings);

            ButtonFolderRename = Button(Resources.StrRenameButton, () =>
            {
                var folder = Active<NodeFolder>();
                var name = folder == null ? null : PromptText(Resources.StrRenameButton, folder.Title);
                if (name != null)
                    folder.Title = name;
            });
            PanelFolder = AddPanel(tab, Resources.StrPanelFolder, false, ButtonFolderRename);

            ButtonSiteConnect = Button(Resources.StrConnect, () =>
            {
                var site = Active<NodeSite>();
                if (site == null)
                    return;
                if (site.IsConnected || site.IsConnectingInProgress)
                    site.Disconnect();
                else
                    site.Connect();
            });
            ButtonSiteRefresh = Button(Resources.StrRefreshButton, () => Active<NodeSite>()?.Refresh());
            ButtonSiteProperties = Button(Resources.StrPropertiesButton, () => Active<NodeSite>()?.OpenSitePropertiesDialog());
            // Sign-out starts hidden.
            ButtonSiteSignOut = Button(Resources.StrSignOutButton, () => Active<NodeSite>()?.SignOutFromSharePointOnline(), false);
            PanelSite = AddPanel(tab, Resources.StrPanelSite, false, ButtonSiteConnect, ButtonSiteRefresh, ButtonSiteProperties, ButtonSiteSignOut);

            ButtonWorkflowUpload = Button(Resources.StrUploadWorkflowButton, () =>
            {
                // Acts on the active workflows node; with a site active instead, the wizard starts
                // with no source workflows.
                if (Active<NodeWorkflows>() is NodeWorkflows node)
                    node.LoadWorkflows();
                else if (Active<NodeSite>() is NodeSite site)
                    NodeWorkflows.StartWorkflowMigratorWizard(this, site, null, null);
            }, false);
            ButtonListUpload = Button(Resources.StrUploadListButton, () =>
            {
                if (Active<NodeLists>() is NodeLists node)
                    node.LoadLists();
                else if (Active<NodeSite>() is NodeSite site)
                    NodeLists.StartMigrationWizard(this, site, null, null, null);
            }, false);
            // Either uploads into the active lists node from a folder, or starts the upload wizard
            // for the active site with no source.
            ButtonListUploadFiles = Button(Resources.StrUploadFilesButton, () =>
            {
                if (Active<NodeLists>() is NodeLists node)
                    node.UploadItemsFromFolder();
                else if (Active<NodeSite>() is NodeSite site)
                    new FilesUploadWizard.Wizard(this, site, null).ShowDialog(Window);
            }, false);
            ButtonContentTypeUpload = Button(Resources.StrUploadContentTypeButtonLong, () =>
            {
                if (Active<NodeContentTypes>() is NodeContentTypes node)
                    node.LoadContentTypes();
                else if (Active<NodeSite>() is NodeSite site)
                    NodeContentTypes.StartMigrationWizard(this, site, null, null);
            }, false);
            ButtonTermUpload = Button(Resources.StrUploadTermButton, () =>
                (Active<NodeTerms>() ?? ActiveSite?.GetFirstChild<NodeTerms>())?.UploadTerms(true), false);
            PanelUpload = AddPanel(tab, Resources.StrPanelUpload, true, ButtonWorkflowUpload, ButtonListUpload, ButtonListUploadFiles, ButtonContentTypeUpload, ButtonTermUpload);

            ButtonWorkflowDownload = Button(Resources.StrDownloadWorkflowButton, () => Active<NodeWorkflows>()?.SaveWorkflows());
            ButtonWorkflowMigrate = Button(Resources.StrCopyWorkflowButton, () => Active<NodeWorkflows>()?.StartWorkflowMigratorWizard());
            ButtonWorkflowInformation = Button(Resources.StrInformationButton, () =>
                ShowDetails(Resources.StrWorkflow, Active<NodeWorkflows>()?.SelectedWorkflows.FirstOrDefault()));
            // The designer buttons here get no click action.
            ButtonWorkflowOpenInDesigner = Button(Resources.StrOpenInDesignerButton, null);
            ButtonWorkflowDelete = Button(Resources.StrDeleteButton, () =>
            {
                if (Confirm(Resources.StrConfirmDelete))
                    Active<NodeWorkflows>()?.DeleteSelectedWorkflows();
            });
            PanelWorkflow = AddPanel(tab, Resources.StrPanelWorkflows, false, ButtonWorkflowDownload, ButtonWorkflowMigrate, ButtonWorkflowInformation, ButtonWorkflowOpenInDesigner, ButtonWorkflowDelete);

            ButtonListDownload = Button(Resources.StrDownloadListButton, () => Active<NodeLists>()?.SaveLists());
            ButtonListDownloadFiles = Button(Resources.StrDownloadFilesButton, () => Active<NodeLists>()?.SaveItemsToFolder());
            ButtonListMigrate = Button(Resources.StrCopyListButton, () => Active<NodeLists>()?.StartMigrationWizard());
            ButtonListInformation = Button(Resources.StrInformationButton, () =>
                ShowDetails(Resources.StrList, Active<NodeLists>()?.SelectedLists.FirstOrDefault()));
            ButtonListOpenInDesigner = Button(Resources.StrOpenInDesignerButton, null);
            ButtonListOpenInBrowser = Button(Resources.StrOpenInBrowserButton, () =>
            {
                // With no lists node active, the empty array means nothing opens; otherwise each
                // selected list opens by its absolute URL.
                foreach (var list in Active<NodeLists>()?.SelectedLists ?? new ListItem[0])
                    Interop.OpenUrl(Window.Handle, list.SourceAbsoluteUrl);
            });
            ButtonListDelete = Button(Resources.StrDeleteButton, () =>
            {
                if (Confirm(Resources.StrConfirmDelete))
                    Active<NodeLists>()?.DeleteSelectedLists();
            });
            PanelList = AddPanel(tab, Resources.StrPanelLists, false, ButtonListDownload, ButtonListDownloadFiles, ButtonListMigrate, ButtonListInformation, ButtonListOpenInDesigner, ButtonListOpenInBrowser, ButtonListDelete);

            ButtonContentTypeDownload = Button(Resources.StrDownloadContentTypeButton, () => Active<NodeContentTypes>()?.SaveContentTypes());
            ButtonContentTypeMigrate = Button(Resources.StrMigrate, () => Active<NodeContentTypes>()?.StartMigrationWizard());
            ButtonContentTypeInformation = Button(Resources.StrInformationButton, () =>
                ShowDetails(Resources.StrContentType, Active<NodeContentTypes>()?.SelectedContentTypes.FirstOrDefault()));
            ButtonContentTypeOpenInDesigner = Button(Resources.StrOpenInDesignerButton, null);
            ButtonContentTypeDelete = Button(Resources.StrDeleteButton, () =>
            {
                if (Confirm(Resources.StrConfirmDelete))
                    Active<NodeContentTypes>()?.DeleteSelectedContentTypes();
            });
            PanelContentType = AddPanel(tab, Resources.StrPanelContentTypes, false, ButtonContentTypeDownload, ButtonContentTypeMigrate, ButtonContentTypeInformation, ButtonContentTypeOpenInDesigner, ButtonContentTypeDelete);

            ButtonTermCopy = Button(Resources.StrCopyTermButton, () => Active<NodeTerms>()?.UploadTerms(false));
            ButtonTermDownload = Button(Resources.StrDownloadTermButton, () => Active<NodeTerms>()?.SaveTerms());
            ButtonTermDelete = Button(Resources.StrDeleteButton, () =>
            {
                if (Confirm(Resources.StrConfirmDelete))
                    Active<NodeTerms>()?.DeleteSelectedTerms();
            });
            ButtonTermInformation = Button(Resources.StrInformationButton, () =>
            {
                // The first selected term goes to the node's own details dialog, not ShowDetails.
                var item = Active<NodeTerms>()?.SelectedTerms.FirstOrDefault();
                if (item != null)
                    Active<NodeTerms>().ShowDetailsDialog(item);
            });
            ButtonTermStoreManager = Button(Resources.StrTermStoreManagerButton, () =>
            {
                if (Active<NodeTerms>() is NodeTerms node)
                    Interop.OpenUrl(Window.Handle, node.TermStoreManagerUrl);
            });
            PanelTerm = AddPanel(tab, Resources.StrPanelTerms, false, ButtonTermCopy, ButtonTermDownload, ButtonTermDelete, ButtonTermInformation, ButtonTermStoreManager);
            // All term buttons start disabled, as no term is selected yet.
            UpdateTermButtons(null);

            Ribbon.ResumeUpdating();
        }
    }
}
