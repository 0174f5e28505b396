using System;
using System.Linq;
using System.Threading;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowMigrator;

namespace FenmeBex.WorkflowManagement.MigrateUI
{
    /// <summary>
    /// Term stores and their children down to TermItemNotExpandType, read when a node is first
    /// expanded under a loading placeholder. Each node's Tag is its TermItem (or a placeholder).
    /// </summary>
    public class TermsListControl : TreeList
    {
        private TermStore[] termStores = new TermStore[0];

        public TermsListControl()
        {
            BeforeExpand += (s, e) => LoadChildren(e.Node);
        }

        /// <summary>
        /// Items of this type get no children.
        /// </summary>
        public Type TermItemNotExpandType { get; set; }

        /// <summary>
        /// Term stores themselves may not be chosen: they are shown without being selectable.
        /// </summary>
        public bool IsDisableTermStoreSelection { get; set; }

        public TermStore[] TermStores
        {
            get => termStores;
            set
            {
                termStores = value ?? new TermStore[0];
                BeginUnboundLoad();
                Nodes.Clear();
                foreach (var store in termStores)
                    AddNode(store, null);
                EndUnboundLoad();
            }
        }

        private void AddNode(TermItem item, TreeListNode parent)
        {
            var node = AppendNode(new object[] { item.Title }, parent);
            node.Tag = item;
            if (item.HasChildren && (TermItemNotExpandType == null || !TermItemNotExpandType.IsInstanceOfType(item)))
            {
                var loading = new DisplayLoadingFakeTerm();
                AppendNode(new object[] { loading.Title }, node).Tag = loading;
            }
        }

        private void LoadChildren(TreeListNode node)
        {
            if (node == null || node.Nodes.Count() != 1 || !(node.Nodes.First().Tag is DisplayLoadingFakeTerm))
                return;
            var item = (TermItem)node.Tag;
            ThreadPool.QueueUserWorkItem(o =>
            {
                TermItem[] children;
                try
                {
                    children = item.Children;
                }
                catch (Exception ex)
                {
                    children = new TermItem[] { new ErrorFakeTerm(ex.Message) };
                }
                if (IsDisposed)
                    return;
                BeginInvoke((Action)(() =>
                {
                    BeginUpdate();
                    DeleteNode(node.Nodes.First());
                    foreach (var child in children)
                        AddNode(child, node);
                    EndUpdate();
                }));
            });
        }
    }
}
