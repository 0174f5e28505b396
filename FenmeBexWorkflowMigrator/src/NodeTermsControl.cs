/*
 * Shows a site's term stores as a tree filled on demand. UpdateTerms rebuilds the top level, and
 * each item that reports children gets one placeholder child so the node can be expanded.
 * Expanding a node that still holds only its placeholder reads the children on a pool thread and
 * swaps them in through BeginInvoke; a read failure becomes a single error node. Placeholder and
 * error items are kept out of SelectedTerms and ExportData and are not opened by a double-click.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FenmeBex.DesktopConsole;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// The term stores as a tree (store, group, term set, term); the children of a node are read
    /// on a pool thread when it is first expanded, under a "loading" placeholder.
    /// </summary>
    public class NodeTermsControl : NodeSiteChildControl, INodeTermsView
    {
        private TreeView treeView;

        public NodeTermsControl(NodeTerms node)
            : base(node)
        {
            InitializeComponent();
        }

        protected new NodeTerms Node => base.Node as NodeTerms;

        public TermItem[] SelectedTerms
        {
            get
            {
                // No selection, a placeholder or an error node all give an empty array; at most
                // one term is returned.
                var item = treeView.SelectedNode?.Tag as TermItem;
                return item == null || item is FakeTerm ? new TermItem[0] : new[] { item };
            }
        }

        /// <summary>
        /// The nodes shown so far, one row each.
        /// </summary>
        public override ExportData ExportData => new ExportData
        {
            Items = Flatten(treeView.Nodes).Select(n => (TermItem)n.Tag).Where(t => !(t is FakeTerm)).ToArray(),
            Fields = new[] { new ExportField("Title", "Title"), new ExportField("Path", "Path"), new ExportField("Id", "Id") }
        };

        public void UpdateTerms(TermStore[] termStores)
        {
            treeView.BeginUpdate();
            // Mono's TreeView keeps a cleared node selected, which would leave its buttons enabled.
            treeView.SelectedNode = null;
            treeView.Nodes.Clear();
            foreach (var store in termStores)
                treeView.Nodes.Add(CreateNode(store));
            treeView.EndUpdate();
            // An empty array shows the no-items label over the tree.
            ShowNoItems(termStores.Length == 0);
        }

        public override void OnSelectionChanged()
        {
            // Skipped while the node is not selected so this view does not change the shared term
            // buttons; a fake item is passed on as it is.
            if (Node == null || !Node.IsSelected)
                return;
            Node.Console.UpdateTermButtons(treeView.SelectedNode?.Tag as TermItem);
        }

        public override void ShowControls(bool show)
        {
            base.ShowControls(show);
            treeView.Visible = show;
        }

        protected override void EnableControls(bool enable)
        {
            base.EnableControls(enable);
            treeView.Enabled = enable;
        }

        private static TreeNode CreateNode(TermItem item)
        {
            var node = new TreeNode(item.Title) { Tag = item };
            if (item.HasChildren)
                node.Nodes.Add(new TreeNode(new DisplayLoadingFakeTerm().Title) { Tag = new DisplayLoadingFakeTerm() });
            return node;
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> Flatten(TreeNodeCollection nodes)
        {
            // Depth-first, each parent before its children, over only what is loaded; an
            // unexpanded branch yields its placeholder, which ExportData filters out.
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (var child in Flatten(node.Nodes))
                    yield return child;
            }
        }

        private void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            var node = e.Node;
            // Only a node whose single child is the placeholder is loaded. After the swap,
            // expanding again does nothing, and a node holding an error node is not retried.
            if (node.Nodes.Count != 1 || !(node.Nodes[0].Tag is DisplayLoadingFakeTerm))
                return;
            var item = (TermItem)node.Tag;
            // The read runs off the UI thread, and the tree itself is changed only inside
            // BeginInvoke.
            ThreadPool.QueueUserWorkItem(o =>
            {
                TreeNode[] children;
                try
                {
                    children = item.Children.Select(CreateNode).ToArray();
                }
                catch (Exception ex)
                {
                    var error = new ErrorFakeTerm(ex.Message);
                    children = new[] { new TreeNode(error.Title) { Tag = error } };
                }
                BeginInvoke(() =>
                {
                    treeView.BeginUpdate();
                    node.Nodes.Clear();
                    node.Nodes.AddRange(children);
                    treeView.EndUpdate();
                });
            });
        }

        /// <summary>
        /// The tree starts at y 62 under the header. A right-click first selects the clicked node,
        /// so the buttons and the menu built from the term panel act on it.
        /// </summary>
        private void InitializeComponent()
        {
            treeView = new TreeView();
            SuspendLayout();
            treeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            treeView.SetBounds(0, 62, 449, 288);
            treeView.HideSelection = false;
            treeView.BeforeExpand += treeView_BeforeExpand;
            treeView.AfterSelect += (s, e) => OnSelectionChanged();
            treeView.NodeMouseDoubleClick += (s, e) =>
            {
                if (e.Node.Tag is TermItem item && !(item is FakeTerm))
                    Node.ShowDetailsDialog(item);
            };
            treeView.NodeMouseClick += (s, e) =>
            {
                if (e.Button != MouseButtons.Right)
                    return;
                treeView.SelectedNode = e.Node;
                OnSelectionChanged();
                FenmeBexDesktopConsole.CreateContextMenuFromRibbonPanel(Node.Console.PanelTerm).Show(treeView, e.Location);
            };
            Controls.Add(treeView);
            Controls.SetChildIndex(header, 0);
            Controls.SetChildIndex(treeView, 0);
            ResumeLayout(false);
        }
    }
}
