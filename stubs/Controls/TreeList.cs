// Replaces the tree list of DevExpress (XtraTreeList), which no registry serves, with a TreeView: the
// first column is the node text, further columns are drawn at the right under a caption row. Nodes
// with check boxes, expanding (BeforeExpand lets a subclass load children lazily), focus, and in-place
// editing of the first column with validation. It has only the members the folder and term dialogs use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList
{
    public class TreeList : Control, ISupportInitialize
    {
        internal readonly TreeView Tree = new TreeView();
        private readonly Panel header = new Panel();
        private readonly ErrorProvider errorProvider = new ErrorProvider();
        private readonly List<TreeListNode> appended = new List<TreeListNode>();
        private bool editing;
        private TreeNode focusedNode;
        private string columnError;

        /// <summary>
        /// Set while code changes a check box, so the check events follow only the user's clicks.
        /// </summary>
        internal bool IsCheckingByCode;

        public TreeList()
        {
            Columns = new List<TreeListColumn>();
            Nodes = new TreeListNodes(Tree.Nodes);
            NodesIterator = new TreeListNodesIterator(this);
            OptionsView = new TreeListOptionsView(Tree);
            OptionsBehavior = new TreeListOptionsBehavior();
            LookAndFeel = new TreeListLookAndFeel();
            Tree.Dock = DockStyle.Fill;
            Tree.HideSelection = false;
            Tree.DrawMode = TreeViewDrawMode.OwnerDrawText;
            header.Dock = DockStyle.Top;
            header.Height = 20;
            Controls.Add(Tree);
            Controls.Add(header);
            header.Paint += (sender, e) =>
            {
                for (int i = 0; i < Columns.Count; i++)
                    if (i == 0 || Columns[i].Visible)
                        TextRenderer.DrawText(e.Graphics, Columns[i].Caption, Font, GetColumnBounds(i, header.Height), ForeColor, TextFormatFlags.VerticalCenter);
            };
            Tree.DrawNode += (sender, e) =>
            {
                // Mono draws no selected node itself (white text, no background).
                e.DrawDefault = (e.State & TreeNodeStates.Selected) == 0;
                if (!e.DrawDefault)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                    TextRenderer.DrawText(e.Graphics, e.Node.Text, Font, e.Bounds, SystemColors.HighlightText, TextFormatFlags.VerticalCenter);
                }
                for (int i = 1; i < Columns.Count; i++)
                    if (Columns[i].Visible)
                    {
                        var bounds = GetColumnBounds(i, e.Bounds.Height);
                        bounds.Y = e.Bounds.Y;
                        TextRenderer.DrawText(e.Graphics, GetNode(e.Node).GetDisplayText(i), Font, bounds, ForeColor, TextFormatFlags.VerticalCenter);
                    }
            };
            Tree.AfterSelect += (sender, e) =>
            {
                focusedNode = e.Node;
                if (FocusedNodeChanged != null)
                    FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(GetNode(e.Node)));
                if (SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
            };
            Tree.BeforeCheck += (sender, e) =>
            {
                // Handlers cannot stop the check here, since these args carry no CanCheck, unlike
                // XtraTreeList's BeforeCheckNode args, whose CanCheck set to false keeps the
                // state.
                if (!IsCheckingByCode && BeforeCheckNode != null)
                    BeforeCheckNode(this, new CheckNodeEventArgs(GetNode(e.Node)));
            };
            Tree.AfterCheck += (sender, e) =>
            {
                if (!IsCheckingByCode && AfterCheckNode != null)
                    AfterCheckNode(this, new NodeEventArgs(GetNode(e.Node)));
            };
            Tree.BeforeExpand += (sender, e) =>
            {
                if (BeforeExpand != null)
                    BeforeExpand(this, new NodeEventArgs(GetNode(e.Node)));
            };
            Tree.BeforeLabelEdit += (sender, e) => e.CancelEdit = !editing;
            Tree.AfterLabelEdit += Tree_AfterLabelEdit;
            Tree.MouseUp += (sender, e) => OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, e.X + Tree.Left, e.Y + Tree.Top, e.Delta));
        }

        public List<TreeListColumn> Columns { get; private set; }

        public TreeListNodes Nodes { get; private set; }

        public TreeListNodesIterator NodesIterator { get; private set; }

        public TreeListOptionsView OptionsView { get; private set; }

        public TreeListOptionsBehavior OptionsBehavior { get; private set; }

        public TreeListLookAndFeel LookAndFeel { get; private set; }

        /// <summary>
        /// Kept when the tree's window goes (as a closed dialog's does), where Mono's TreeView forgets it.
        /// </summary>
        public TreeListNode FocusedNode
        {
            get { return GetNode(Tree.SelectedNode ?? (focusedNode?.TreeView == Tree ? focusedNode : null)); }
            set { Tree.SelectedNode = focusedNode = value == null ? null : value.TreeNode; }
        }

        /// <summary>
        /// One node at most: the focused one.
        /// </summary>
        public IList<TreeListNode> Selection
        {
            get { return FocusedNode == null ? new TreeListNode[0] : new[] { FocusedNode }; }
        }

        public TreeListState State
        {
            get { return editing ? TreeListState.Editing : TreeListState.Regular; }
        }

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event EventHandler SelectionChanged;
        public event CheckNodeEventHandler BeforeCheckNode;
        public event NodeEventHandler AfterCheckNode;
        public event NodeEventHandler BeforeExpand;
        public event ValidateNodeEventHandler ValidateNode;
        public event InvalidNodeExceptionEventHandler InvalidNodeException;

        /// <summary>
        /// nodeData is an object[] of column values, or an object whose properties named by the
        /// columns' FieldName give them (editing writes the first one back).
        /// </summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            var node = new TreeListNode(this, appended.Count, nodeData);
            appended.Add(node);
            (parentNode == null ? Tree.Nodes : parentNode.TreeNode.Nodes).Add(node.TreeNode);
            return node;
        }

        /// <summary>
        /// A negative parentNodeId appends at the root. The images are not shown.
        /// </summary>
        public TreeListNode AppendNode(object nodeData, int parentNodeId, int imageIndex, int selectImageIndex, int stateImageIndex)
        {
            return AppendNode(nodeData, parentNodeId < 0 ? null : appended[parentNodeId]);
        }

        public void DeleteNode(TreeListNode node)
        {
            node.TreeNode.Remove();
        }

        public void BeginUpdate()
        {
            Tree.BeginUpdate();
        }

        public void EndUpdate()
        {
            Tree.EndUpdate();
        }

        public void BeginUnboundLoad()
        {
            Tree.BeginUpdate();
        }

        public void EndUnboundLoad()
        {
            Tree.EndUpdate();
        }

        /// <summary>
        /// Only None or Cell is reported, so a point over a node's expand button or check box also
        /// gives Cell, where XtraTreeList reports those parts and others such as the indicator as
        /// their own hit types.
        /// </summary>
        public TreeListHitInfo CalcHitInfo(Point point)
        {
            var node = GetNode(Tree.GetNodeAt(point.X - Tree.Left, point.Y - Tree.Top));
            return new TreeListHitInfo { Node = node, HitInfoType = node == null ? HitInfoType.None : HitInfoType.Cell };
        }

        /// <summary>
        /// Opens the editor on the focused node's first column; ValidateNode is raised when it
        /// closes, and an invalid value opens it again.
        /// </summary>
        public void ShowEditor()
        {
            if (FocusedNode == null || !OptionsBehavior.Editable)
                return;
            editing = true;
            Tree.LabelEdit = true;
            FocusedNode.TreeNode.BeginEdit();
        }

        /// <summary>
        /// The column argument is ignored: one error icon is shown beside the whole control, and
        /// the text is kept for the message box after a failed edit, where XtraTreeList shows the
        /// error icon in the column's cell of the focused node. An empty text clears it.
        /// </summary>
        public void SetColumnError(TreeListColumn column, string errorText)
        {
            columnError = errorText;
            errorProvider.SetError(this, errorText);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        private void Tree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            editing = false;
            var node = GetNode(e.Node);
            if (e.Label != null)
                node.SetValue(0, e.Label);
            var validate = new ValidateNodeEventArgs(node);
            if (ValidateNode != null)
                ValidateNode(this, validate);
            if (validate.Valid)
            {
                SetColumnError(null, string.Empty);
                return;
            }
            var invalid = new InvalidNodeExceptionEventArgs();
            if (InvalidNodeException != null)
                InvalidNodeException(this, invalid);
            if (invalid.ExceptionMode == ExceptionMode.DisplayError)
                MessageBox.Show(this, columnError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            BeginInvoke((Action)(() =>
            {
                editing = true;
                e.Node.BeginEdit();
            }));
        }

        /// <summary>
        /// The first column takes the room the other visible columns leave at the right.
        /// </summary>
        private Rectangle GetColumnBounds(int index, int height)
        {
            int right = Tree.ClientSize.Width;
            for (int i = Columns.Count - 1; i > 0; i--)
            {
                if (!Columns[i].Visible)
                    continue;
                int width = Math.Max(Columns[i].Width, Columns[i].MinWidth);
                if (i == index)
                    return new Rectangle(right - width, 0, width, height);
                right -= width;
            }
            return new Rectangle(0, 0, right, height);
        }

        private static TreeListNode GetNode(TreeNode treeNode)
        {
            return treeNode == null ? null : (TreeListNode)treeNode.Tag;
        }
    }

    public class TreeListOptionsView
    {
        private readonly TreeView tree;

        internal TreeListOptionsView(TreeView tree)
        {
            this.tree = tree;
        }

        /// <summary>
        /// The value is only kept, and no indicator column is drawn, unlike XtraTreeList, which
        /// shows one at the left of the rows when this is true.
        /// </summary>
        public bool ShowIndicator { get; set; }

        public bool ShowCheckBoxes
        {
            get { return tree.CheckBoxes; }
            set { tree.CheckBoxes = value; }
        }
    }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    /// <summary>
    /// Skins are not drawn; the values are kept only.
    /// </summary>
    public class TreeListLookAndFeel
    {
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; }
    }

    public enum TreeListState { Regular, Editing }

    public enum HitInfoType { None, Cell }

    public class TreeListHitInfo
    {
        public HitInfoType HitInfoType { get; internal set; }
        public TreeListNode Node { get; internal set; }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; private set; }
    }

    public class CheckNodeEventArgs : NodeEventArgs
    {
        public CheckNodeEventArgs(TreeListNode node) : base(node) { }
    }

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode node) : base(node) { }
    }

    public class ValidateNodeEventArgs : NodeEventArgs
    {
        public ValidateNodeEventArgs(TreeListNode node) : base(node) { }

        public bool Valid { get; set; } = true;
    }

    public class InvalidNodeExceptionEventArgs : EventArgs
    {
        public ExceptionMode ExceptionMode { get; set; }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);
    public delegate void CheckNodeEventHandler(object sender, CheckNodeEventArgs e);
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
    public delegate void ValidateNodeEventHandler(object sender, ValidateNodeEventArgs e);
    public delegate void InvalidNodeExceptionEventHandler(object sender, InvalidNodeExceptionEventArgs e);
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// Only two of the library's modes are present. ThrowException and Ignore are absent, and any
    /// value other than DisplayError shows no message here.
    /// </summary>
    public enum ExceptionMode { DisplayError, NoAction }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        public TreeListColumn()
        {
            OptionsColumn = new TreeListOptionsColumn();
            Visible = true;
            Width = 75;
        }

        public string Caption { get; set; }
        public string FieldName { get; set; }
        public int MinWidth { get; set; }
        public string Name { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; private set; }
        /// <summary>
        /// The value is only kept, and nodes are not sorted by it, unlike XtraTreeList, which
        /// orders the rows by a column whose SortOrder is set.
        /// </summary>
        public SortOrder SortOrder { get; set; }
        public bool Visible { get; set; }
        /// <summary>
        /// The value is only kept. Columns are laid out in their list order and hidden only through
        /// Visible, where XtraTreeList orders visible columns by VisibleIndex and hides a column
        /// set to -1.
        /// </summary>
        public int VisibleIndex { get; set; }
        public int Width { get; set; }
    }

    public class TreeListOptionsColumn
    {
        /// <summary>
        /// AllowEdit and ReadOnly are only kept: ShowEditor consults OptionsBehavior.Editable
        /// alone, unlike XtraTreeList, where either of them can keep a column's editor from
        /// opening.
        /// </summary>
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        internal readonly TreeNode TreeNode = new TreeNode();
        private readonly TreeList treeList;
        private readonly object data;

        internal TreeListNode(TreeList treeList, int id, object data)
        {
            this.treeList = treeList;
            this.data = data;
            Id = id;
            TreeNode.Tag = this;
            TreeNode.Text = GetDisplayText(0);
            Nodes = new TreeListNodes(TreeNode.Nodes);
        }

        public int Id { get; private set; }

        public object Tag { get; set; }

        public TreeListNodes Nodes { get; private set; }

        public TreeListNode ParentNode
        {
            get { return TreeNode.Parent == null ? null : (TreeListNode)TreeNode.Parent.Tag; }
        }

        public bool Checked
        {
            get { return TreeNode.Checked; }
            set
            {
                treeList.IsCheckingByCode = true;
                try
                {
                    TreeNode.Checked = value;
                }
                finally
                {
                    treeList.IsCheckingByCode = false;
                }
            }
        }

        public bool Expanded
        {
            get { return TreeNode.IsExpanded; }
            set
            {
                if (value)
                    TreeNode.Expand();
                else
                    TreeNode.Collapse();
            }
        }

        public string GetDisplayText(int columnIndex)
        {
            var values = data as object[];
            if (values != null)
                return columnIndex < values.Length ? Convert.ToString(values[columnIndex]) : string.Empty;
            var property = GetProperty(columnIndex);
            return property == null ? string.Empty : Convert.ToString(property.GetValue(data, null));
        }

        internal void SetValue(int columnIndex, string value)
        {
            var values = data as object[];
            var property = GetProperty(columnIndex);
            if (values != null && columnIndex < values.Length)
                values[columnIndex] = value;
            else if (property != null && property.CanWrite)
                property.SetValue(data, value, null);
            if (columnIndex == 0)
                TreeNode.Text = value;
        }

        private System.Reflection.PropertyInfo GetProperty(int columnIndex)
        {
            if (data == null || data is object[] || columnIndex >= treeList.Columns.Count || treeList.Columns[columnIndex].FieldName == null)
                return null;
            return data.GetType().GetProperty(treeList.Columns[columnIndex].FieldName);
        }
    }

    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly TreeNodeCollection nodes;

        internal TreeListNodes(TreeNodeCollection nodes)
        {
            this.nodes = nodes;
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public TreeListNode this[int index]
        {
            get { return (TreeListNode)nodes[index].Tag; }
        }

        public void Clear()
        {
            nodes.Clear();
        }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            foreach (TreeNode node in nodes)
                yield return (TreeListNode)node.Tag;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    /// <summary>
    /// CanContinueIteration false ends the whole traversal; NeedsVisitChildren false skips the
    /// node's children. Children are visited below expanded nodes only, or below all nodes when
    /// NeedsFullIteration.
    /// </summary>
    public abstract class TreeListOperation
    {
        public abstract void Execute(TreeListNode node);

        public virtual bool CanContinueIteration(TreeListNode node)
        {
            return true;
        }

        public virtual bool NeedsVisitChildren(TreeListNode node)
        {
            return true;
        }

        public virtual bool NeedsFullIteration
        {
            get { return false; }
        }
    }

    public class TreeListNodesIterator
    {
        private readonly TreeList treeList;

        internal TreeListNodesIterator(TreeList treeList)
        {
            this.treeList = treeList;
        }

        public void DoOperation(TreeListOperation operation)
        {
            DoLocalOperation(operation, treeList.Nodes);
        }

        public void DoLocalOperation(TreeListOperation operation, TreeListNodes nodes)
        {
            Iterate(operation, nodes);
        }

        /// <summary>
        /// False once CanContinueIteration has ended the traversal.
        /// </summary>
        private static bool Iterate(TreeListOperation operation, TreeListNodes nodes)
        {
            foreach (var node in nodes)
            {
                if (!operation.CanContinueIteration(node))
                    return false;
                operation.Execute(node);
                if (operation.NeedsVisitChildren(node) && (operation.NeedsFullIteration || node.Expanded) && !Iterate(operation, node.Nodes))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Visits the nodes and all their children.
        /// </summary>
        public void DoLocalOperation(Action<TreeListNode> operation, TreeListNodes nodes)
        {
            foreach (var node in nodes)
            {
                operation(node);
                DoLocalOperation(operation, node.Nodes);
            }
        }
    }
}
