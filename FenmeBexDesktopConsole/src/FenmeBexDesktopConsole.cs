/*
 * Hosts a tree of Node objects in a MainForm window and exposes the window's size, position,
 * ribbon and title. Every added node is stored in two maps keyed by its Guid: one maps to the Node
 * and one to its TreeNode. The TreeNode's Name holds the Guid as a string, so a TreeNode can be
 * mapped back to its Node. AddNode, RemoveNode and EndUpdate keep the maps and the tree in step
 * and re-sort through NodeComparer; between BeginUpdate and EndUpdate the per-change sorting is
 * skipped and done once at the end. Subclasses react through the virtual On… hooks and can supply
 * node context menus.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenmeBex.DesktopConsole
{
  public abstract class FenmeBexDesktopConsole
  {
    private MainForm _window;

    public FenmeBexDesktopConsole()
    {
      _window = new MainForm(this);
      // The comparer looks Nodes up through this console, so registered tree items are ordered by
      // Node.CompareTo.
      _window.treeView.TreeViewNodeSorter = new NodeComparer(this);
    }

    public Node ActiveNode
    {
      get
      {
        // Null when nothing is selected in the tree.
        var selectedTreeNode = TreeView.SelectedNode;
        if (selectedTreeNode != null)
          return GetNode(selectedTreeNode);
        return null;
      }
    }

    public System.Drawing.Icon Icon
    {
      get { return _window.Icon; }
      set { _window.Icon = value; }
    }

    public ImageList ImageList
    {
      get { return _window.treeView.ImageList; }
    }

    public System.Drawing.Size Size
    {
      get { return _window.Size; }
      set { _window.Size = value; }
    }

    public System.Drawing.Point Location
    {
      get { return _window.Location; }
      set { _window.Location = value; }
    }

    public FormStartPosition StartPosition
    {
      get { return _window.StartPosition; }
      set { _window.StartPosition = value; }
    }

    public bool IsMaximized
    {
      get { return _window.WindowState == FormWindowState.Maximized; }
      set
      {
        // Setting false restores Normal only when the window is currently maximized, so a
        // minimized window stays minimized.
        if (value)
          _window.WindowState = FormWindowState.Maximized;
        else if (_window.WindowState == FormWindowState.Maximized)
          _window.WindowState = FormWindowState.Normal;
      }
    }

    public bool IsMinimized
    {
      get { return _window.WindowState == FormWindowState.Minimized; }
      set
      {
        // Setting false restores Normal only when the window is currently minimized, so a
        // maximized window stays maximized.
        if (value)
          _window.WindowState = FormWindowState.Minimized;
        else if (_window.WindowState == FormWindowState.Minimized)
          _window.WindowState = FormWindowState.Normal;
      }
    }

    public int SplitterDistance
    {
      get { return _window.splitContainer.SplitterDistance; }
      set { _window.splitContainer.SplitterDistance = value; }
    }

    public IEnumerable<Node> Nodes
    {
      get
      {
        foreach (TreeNode item in TreeView.Nodes)
          yield return GetNode(item);
      }
    }

    public Ribbon Ribbon
    {
      get { return _window.ribbon; }
    }

    public string Title
    {
      get { return _window.Text; }
      set { _window.Text = value; }
    }

    public IWin32Window Window
    {
      get { return _window; }
    }

    internal TreeView TreeView
    {
      get { return _window.treeView; }
    }

    /// <summary>
    /// Builds a menu that copies the panel as it is now. Each visible RibbonButton becomes an item
    /// with the button's text, image, check state and enabled state, and each RibbonSeparator
    /// becomes a ToolStripSeparator. Hidden buttons and other item types are left out. Later button
    /// changes are not reflected, but clicking an item still calls the button's PerformClick.
    /// </summary>
    public static ContextMenuStrip CreateContextMenuFromRibbonPanel(RibbonPanel panel)
    {
      var contextMenuStrip = new ContextMenuStrip();
      foreach (RibbonItem item in panel.Items)
      {
        if (item is RibbonButton button)
        {
          if (button.Visible)
          {
            var menuItem = new ToolStripMenuItem(item.Text);
            menuItem.Tag = item;
            menuItem.Click += (sender, e) => button.PerformClick();
            menuItem.Image = button.SmallImage;
            menuItem.CheckOnClick = button.CheckOnClick;
            menuItem.Checked = button.Checked;
            menuItem.Enabled = button.Enabled;
            contextMenuStrip.Items.Add(menuItem);
          }
        }
        else if (item is RibbonSeparator)
          contextMenuStrip.Items.Add(new ToolStripSeparator());
      }
      return contextMenuStrip;
    }

    public static void Run(FenmeBexDesktopConsole console)
    {
      // Blocks on the window's message loop until the window closes.
      Application.Run(console._window);
    }

    public Node AddNode(Node node)
    {
      return AddNode(node, null);
    }

    public void BeginInvoke(Delegate method)
    {
      _window.BeginInvoke(method);
    }

    private Node _activeNodeBeforeUpdate;
    private bool _beginUpdateCalled;

    /// <summary>
    /// Repeated calls before EndUpdate do nothing, so the selection snapshot comes from the first
    /// call and a single EndUpdate ends the update.
    /// </summary>
    public void BeginUpdate()
    {
      if (_beginUpdateCalled)
        return;
      _beginUpdateCalled = true;
      _activeNodeBeforeUpdate = ActiveNode;
    }

    internal bool IsUpdatingTreeview
    {
      get { return _beginUpdateCalled; }
    }

    public void Close()
    {
      _window.Close();
    }

    public bool HasFocus
    {
      get { return _window.ContainsFocus; }
    }

    public bool IsUpdating
    {
      get { return _beginUpdateCalled; }
    }

    /// <summary>
    /// Sorts once for every change made since BeginUpdate. When restoreSelection is true and the
    /// selection moved, it reselects the node that was active at BeginUpdate. Returns at once
    /// without a prior BeginUpdate.
    /// </summary>
    public void EndUpdate(bool restoreSelection = true)
    {
      if (!_beginUpdateCalled)
        return;

      // The tree's own BeginUpdate/EndUpdate pair suppresses repainting while sorting and
      // reselecting.
      TreeView.BeginUpdate();

      TreeView.Sort();

      if (restoreSelection && _activeNodeBeforeUpdate != null && ActiveNode != _activeNodeBeforeUpdate)
        _activeNodeBeforeUpdate.Select();

      _beginUpdateCalled = false;

      TreeView.EndUpdate();
    }

    public Node GetNode(TreeNode treeNode)
    {
      // The Name is the Node's Guid string; a Name that is not a Guid makes the Guid constructor
      // throw FormatException.
      return GetNode(new Guid(treeNode.Name));
    }

    public Node GetNode(Guid id)
    {
      Node node;
      // Returns null for an unknown id instead of throwing.
      _nodes.TryGetValue(id, out node);
      return node;
    }

    public virtual ContextMenuStrip GetNodeContextMenu(Node node)
    {
      return null;
    }

    public void Invoke(Delegate method)
    {
      _window.Invoke(method);
    }

    public virtual void OnFormClosing(FormClosingEventArgs e)
    {
    }

    public virtual void OnStartup()
    {
    }

    public virtual void OnTreeItemDrag(Node node, ItemDragEventArgs e, DoDragDropDelegate doDragDrop)
    {
    }

    public virtual void OnTreeViewDragDrop(Node node, DragEventArgs e)
    {
    }

    public virtual void OnTreeViewDragEnter(Node node, DragEventArgs e)
    {
    }

    public virtual void OnTreeViewDragLeave()
    {
    }

    public virtual void OnTreeViewDoubleClick()
    {
    }

    public virtual void OnTreeViewDragOver(Node node, DragEventArgs e)
    {
    }

    public void RemoveNode(Node node)
    {
      // Children are removed depth-first before the node itself. node.Nodes is a List built before
      // the loop, so removing tree nodes inside the loop does not disturb the enumeration.
      foreach (var item in node.Nodes)
        RemoveNode(item);
      RemoveNode(node.Id);
    }

    public void RestoreSelection()
    {
      _window.RestoreSelection();
    }

    public void ShowConsole()
    {
      _window.ShowDialog();
    }

    /// <summary>
    /// Throws ApplicationException for a reused Guid before the tree is touched. The TreeNode is
    /// created under the parent's TreeNode, or at the root, and named with the Guid; then both maps
    /// are filled. Console is set before AddToConsole runs because AddToConsole looks up its
    /// TreeNode through Console.
    /// </summary>
    internal Node AddNode(Node node, Node parent)
    {
      if (_nodes.ContainsKey(node.Id))
        throw new ApplicationException(Resources.StrErrorNodeAlreadyExist);

      TreeNode treeNode = null;
      if (parent != null)
      {
        node.Parent = parent;
        treeNode = GetTreeNode(parent.Id).Nodes.Add(node.Id.ToString(), node.Title);
      }
      else
        treeNode = TreeView.Nodes.Add(node.Id.ToString(), node.Title);

      // Ribbon updates and tree repainting stay suspended through the whole registration, nested
      // calls included. The finally block resumes them even if a step throws.
      Ribbon.SuspendUpdating();
      TreeView.BeginUpdate();

      try
      {
        _treeNodes.Add(node.Id, treeNode);
        _nodes.Add(node.Id, node);
        node.Console = this;
        node.AddToConsole(this);

        foreach (var item in node.Nodes)
          AddNode(item, node);

        // Sorting waits while BeginUpdate is active; EndUpdate sorts instead.
        if (!_beginUpdateCalled)
          TreeView.Sort();
      }
      finally
      {
        TreeView.EndUpdate();
        Ribbon.ResumeUpdating();
      }

      return node;
    }

    /// <summary>
    /// Reads the children in their current tree order and copies them into a new list.
    /// </summary>
    internal IEnumerable<Node> GetChildNodes(Node node)
    {
      var treeNode = GetTreeNode(node.Id);
      var nodes = new List<Node>(treeNode.Nodes.Count);
      foreach (TreeNode item in treeNode.Nodes)
        nodes.Add(GetNode(new Guid(item.Name)));
      return nodes;
    }

    internal TreeNode GetTreeNode(Guid id)
    {
      // Once the window is disposed, every lookup returns null.
      if (_window.IsDisposed)
        return null;
      TreeNode treeNode = null;
      _treeNodes.TryGetValue(id, out treeNode);
      return treeNode;
    }

    internal TreeNode GetTreeNode(Node node)
    {
      return GetTreeNode(node.Id);
    }

    internal void SetNodeControl(Control control)
    {
      _window.SetNodeControl(control);
    }

    internal void CreateControlHandle(Control control)
    {
      _window.CreateControlHandle(control);
    }

    private System.Collections.Generic.Dictionary<Guid, Node> _nodes = new System.Collections.Generic.Dictionary<Guid, Node>();
    private Dictionary<Guid, TreeNode> _treeNodes = new Dictionary<Guid, TreeNode>();

    /// <summary>
    /// Unknown ids are ignored. A known node gets OnDeactivated before it leaves both maps and the
    /// tree.
    /// </summary>
    private void RemoveNode(Guid id)
    {
      TreeNode treeNode;
      if (!_treeNodes.TryGetValue(id, out treeNode))
        return;

      _nodes[id].OnDeactivated();
      _nodes.Remove(id);
      _treeNodes.Remove(id);
      
      treeNode.Remove();

      if (!_beginUpdateCalled)
        TreeView.Sort();
    }

    public delegate DragDropEffects DoDragDropDelegate(object item, DragDropEffects effects);
  }
}
