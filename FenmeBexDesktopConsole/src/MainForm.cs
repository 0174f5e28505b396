using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenmeBex.DesktopConsole
{
  /// <summary>
  /// The console window: the ribbon on top, the node tree on the left and the selected node's view
  /// on the right. Tree and form events are handed to the console's and the nodes' virtuals.
  /// </summary>
  internal class MainForm : Form
  {
    internal TreeView treeView;
    internal SplitContainer splitContainer;
    internal Ribbon ribbon;

    private FenmeBexDesktopConsole _console;
    private Node _activeNode;

    public MainForm(FenmeBexDesktopConsole console)
    {
      _console = console;
      InitializeComponent();
    }

    /// <summary>
    /// Shows the view of the selected tree node and activates it, deactivating the node shown
    /// before unless it has been removed (RemoveNode deactivates it then).
    /// </summary>
    internal void RestoreSelection()
    {
      var node = GetNode(treeView.SelectedNode);
      if (_activeNode != null && _activeNode != node && _console.GetNode(_activeNode.Id) == _activeNode)
        _activeNode.OnDeactivated();
      _activeNode = node;
      if (node != null)
      {
        node.SetNodeView(_console);
        node.View.OnActivated();
      }
    }

    internal void SetNodeControl(Control control)
    {
      var panel = splitContainer.Panel2;
      if (panel.Controls.Contains(control))
        return;
      panel.SuspendLayout();
      panel.Controls.Clear();
      control.Dock = DockStyle.Fill;
      panel.Controls.Add(control);
      panel.ResumeLayout();
    }

    /// <summary>
    /// The nodes' refresh threads wait for the view's handle, so it is created here, on the UI
    /// thread, before the view is ever shown.
    /// </summary>
    internal void CreateControlHandle(Control control)
    {
      if (InvokeRequired)
        Invoke((Action)(() => CreateControlHandle(control)));
      else if (!control.IsHandleCreated)
      {
        var handle = control.Handle;
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      _console.OnStartup();
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      _console.OnFormClosing(e);
      base.OnFormClosing(e);
    }

    private Node GetNode(TreeNode treeNode)
    {
      return treeNode == null ? null : _console.GetNode(treeNode);
    }

    private Node GetNodeAt(DragEventArgs e)
    {
      return GetNode(treeView.GetNodeAt(treeView.PointToClient(new Point(e.X, e.Y))));
    }

    private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // During a console update batch the selection may jump while sorting; EndUpdate selects the
      // node again and RestoreSelection shows what is selected afterwards.
      if (!_console.IsUpdatingTreeview)
        RestoreSelection();
    }

    private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      if (e.Button != MouseButtons.Right)
        return;
      treeView.SelectedNode = e.Node;
      var node = GetNode(e.Node);
      var menu = node == null ? null : node.GetContextMenu();
      if (menu != null)
        menu.Show(treeView, e.Location);
    }

    private void InitializeComponent()
    {
      treeView = new TreeView();
      splitContainer = new SplitContainer();
      ribbon = new Ribbon();
      SuspendLayout();

      treeView.Dock = DockStyle.Fill;
      treeView.HideSelection = false;
      treeView.AllowDrop = true;
      treeView.ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
      treeView.AfterSelect += treeView_AfterSelect;
      treeView.NodeMouseClick += treeView_NodeMouseClick;
      treeView.BeforeExpand += (s, e) => GetNode(e.Node)?.OnExpand();
      treeView.AfterCollapse += (s, e) => GetNode(e.Node)?.OnCollapse();
      treeView.ItemDrag += (s, e) => _console.OnTreeItemDrag(GetNode(e.Item as TreeNode), e, treeView.DoDragDrop);
      treeView.DragEnter += (s, e) => _console.OnTreeViewDragEnter(GetNodeAt(e), e);
      treeView.DragOver += (s, e) => _console.OnTreeViewDragOver(GetNodeAt(e), e);
      treeView.DragDrop += (s, e) => _console.OnTreeViewDragDrop(GetNodeAt(e), e);
      treeView.DragLeave += (s, e) => _console.OnTreeViewDragLeave();
      treeView.DoubleClick += (s, e) => _console.OnTreeViewDoubleClick();

      splitContainer.Dock = DockStyle.Fill;
      splitContainer.FixedPanel = FixedPanel.Panel1;
      splitContainer.Panel1.Controls.Add(treeView);

      ClientSize = new Size(900, 600);
      Controls.Add(splitContainer);
      Controls.Add(ribbon);
      StartPosition = FormStartPosition.CenterScreen;
      ResumeLayout(false);
      PerformLayout();
      splitContainer.SplitterDistance = 260;
    }
  }
}
