using System;
using System.Linq;
using System.Threading;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    /// <summary>
    /// The folders of one or more libraries, read from the site when a node is first expanded;
    /// ExpandTo opens the tree down to given folder paths in the background.
    /// </summary>
    public class FolderListControl : TreeList
    {
        private ClientContextEx context;
        private volatile bool isExpandToCancelled;

        public FolderListControl()
        {
            BeforeExpand += (s, e) => LoadChildren(e.Node, true);
        }

        public class NodeModel
        {
            public string Title { get; set; }
            public string ItemCount { get; set; }
        }

        public class FolderNodeModel : NodeModel
        {
            public FolderNodeModel(Folder folder)
            {
                Folder = folder;
                Title = folder.Name;
                ItemCount = folder.ItemCount.ToString();
            }

            public Folder Folder { get; }
        }

        public class NewFolderNodeModel : NodeModel
        {
            public NewFolderNodeModel(string title)
            {
                Title = title;
            }
        }

        public class MessageNodeModel : NodeModel
        {
            public MessageNodeModel(string message)
            {
                Title = message;
            }
        }

        /// <summary>
        /// Check boxes on the nodes, for choosing folders.
        /// </summary>
        public bool IsCheckRootNodes
        {
            get => OptionsView.ShowCheckBoxes;
            set => OptionsView.ShowCheckBoxes = value;
        }

        public Folder[] RootFolders { get; private set; } = new Folder[0];

        public event EventHandler ExpandToCompleted;

        /// <summary>
        /// Reads the root folders from the site; a failure is shown as the only node.
        /// </summary>
        public void SetRootFolders(ClientContextEx context, Folder[] rootFolders)
        {
            this.context = context;
            RootFolders = rootFolders;
            NodeModel[] roots;
            try
            {
                lock (context)
                    context.Execute(() =>
                    {
                        foreach (var folder in rootFolders)
                            context.Load(folder);
                    });
                roots = rootFolders.Select(f => (NodeModel)new FolderNodeModel(f)).ToArray();
            }
            catch (Exception ex)
            {
                roots = new NodeModel[] { new MessageNodeModel(ex.Message) };
            }
            BeginUpdate();
            Nodes.Clear();
            foreach (var root in roots)
                AddNode(root, null);
            EndUpdate();
            Enabled = true;
        }

        public TreeListNode AddNode(NodeModel model, TreeListNode parent)
        {
            var node = AppendNode(model, parent);
            node.Tag = model;
            if (model is FolderNodeModel)
                AppendNode(new MessageNodeModel(Properties.Resources.StrLoadingTerms), node).Tag = new MessageNodeModel(null);
            return node;
        }

        /// <summary>
        /// Paths are separated by ';', relative to the root folder; with several roots each path
        /// starts with the root's name. "/" is the root itself. The last folder of each path is
        /// checked (with check boxes) or focused. The tree is disabled until then.
        /// </summary>
        public void ExpandTo(string paths)
        {
            isExpandToCancelled = false;
            Enabled = false;
            var targets = (paths ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            ThreadPool.QueueUserWorkItem(o =>
            {
                // A dialog may call this before its window exists; Invoke needs the handle.
                while (!IsHandleCreated && !IsDisposed)
                    Thread.Sleep(50);
                foreach (var path in targets)
                {
                    var segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    TreeListNode node = null;
                    Invoke((Action)(() => node = Nodes.FirstOrDefault(n => RootFolders.Length == 1 || (segments.Count > 0 && n.GetDisplayText(0) == segments[0]))));
                    if (RootFolders.Length > 1 && segments.Count > 0)
                        segments.RemoveAt(0);
                    foreach (var segment in segments)
                    {
                        if (node == null || isExpandToCancelled)
                            break;
                        LoadChildren(node, false);
                        Invoke((Action)(() => node = node.Nodes.FirstOrDefault(n => string.Equals(n.GetDisplayText(0), segment, StringComparison.OrdinalIgnoreCase))));
                    }
                    if (node != null && !isExpandToCancelled)
                        Invoke((Action)(() =>
                        {
                            if (IsCheckRootNodes)
                                node.Checked = true;
                            else
                                FocusedNode = node;
                        }));
                }
                if (!IsDisposed)
                    BeginInvoke((Action)(() =>
                    {
                        Enabled = true;
                        ExpandToCompleted?.Invoke(this, EventArgs.Empty);
                    }));
            });
        }

        public void CancelExpandTo()
        {
            isExpandToCancelled = true;
        }

        /// <summary>
        /// Replaces the loading placeholder with the subfolders, on a pool thread or in the calling
        /// one (which must not be the UI thread).
        /// </summary>
        private void LoadChildren(TreeListNode node, bool isAsync)
        {
            bool isPending = false;
            Folder folder = null;
            Action check = () =>
            {
                isPending = node?.Nodes.Count() == 1 && node.Nodes.First().Tag is MessageNodeModel m && m.Title == null;
                folder = (node?.Tag as FolderNodeModel)?.Folder;
            };
            if (InvokeRequired)
                Invoke(check);
            else
                check();
            if (!isPending || folder == null)
                return;
            WaitCallback load = o =>
            {
                NodeModel[] children;
                try
                {
                    var folders = folder.Folders;
                    lock (context)
                        context.Execute(() => context.Load(folders));
                    children = folders.Where(f => f.Name != "Forms").OrderBy(f => f.Name).Select(f => (NodeModel)new FolderNodeModel(f)).ToArray();
                }
                catch (Exception ex)
                {
                    children = new NodeModel[] { new MessageNodeModel(ex.Message) };
                }
                Invoke((Action)(() =>
                {
                    BeginUpdate();
                    DeleteNode(node.Nodes.First());
                    foreach (var child in children)
                        AddNode(child, node);
                    EndUpdate();
                }));
            };
            if (isAsync)
                ThreadPool.QueueUserWorkItem(load);
            else
                load(null);
        }
    }
}
