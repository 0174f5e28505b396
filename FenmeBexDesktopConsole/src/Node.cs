/*
 * Base class for items shown in the console tree. A Node keeps its own Guid, title, icon index and
 * optional view. Once the console adds it and sets Console, members that touch the tree look up
 * its TreeNode through Console by that Guid, and most of them throw via ThrowIfConsoleIsNull until
 * then. Children and expanded or selected state are read from the tree rather than stored here.
 * Nodes are ordered by title, then by Guid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace FenmeBex.DesktopConsole
{
  [DebuggerDisplay("Title = {Title}")]
  public abstract class Node : IComparable<Node>
  {
    private static readonly System.Drawing.Color HighlightColor = System.Drawing.SystemColors.Highlight;

    private int _iconIndex;
    private bool _isHighlighted;
    private string _title;

    private INodeView view;

    public Node(string title)
    {
      this.Id = Guid.NewGuid();
      this.Title = title;
    }

    public INodeView View
    {
      get
      {
        return view;
      }

      set
      {
        // Every assignment, null included, calls OnViewCreated.
        view = value;
        OnViewCreated();
      }
    }

    public FenmeBexDesktopConsole Console
    {
      get;
      internal set;
    }

    public int IconIndex
    {
      get
      {
        return _iconIndex;
      }

      set
      {
        // Before the node is added, only the field is stored; AddToConsole copies it to the
        // TreeNode later.
        _iconIndex = value;
        if (Console != null)
        {
          var treeNode = Console.GetTreeNode(this);
          treeNode.ImageIndex = value;
          treeNode.SelectedImageIndex = value;
          treeNode.StateImageIndex = value;
        }
      }
    }

    public Guid Id
    {
      get;
      set;
    }

    public bool IsExpanded
    {
      get
      {
        this.ThrowIfConsoleIsNull();
        if (Console.GetTreeNode(this) == null)
          return false;
        // A node without children reports false even if its TreeNode is marked expanded.
        return Nodes.Count() > 0 && Console.GetTreeNode(this).IsExpanded;
      }
    }

    public bool IsHighlighted
    {
      get
      {
        return _isHighlighted;
      }

      set
      {
        // Throws if the node has not been added; false restores the normal window background
        // colour.
        ThrowIfConsoleIsNull();
        var treeNode = Console.GetTreeNode(this.Id);
        _isHighlighted = value;
        if (value)
          treeNode.BackColor = HighlightColor;
        else
          treeNode.BackColor = System.Drawing.SystemColors.Window;
      }
    }

    public bool IsSelected
    {
      get
      {
        this.ThrowIfConsoleIsNull();
        var treeNode = Console.GetTreeNode(this);
        if (treeNode == null)
          return false;
        return treeNode.IsSelected;
      }
    }

    public IEnumerable<Node> Nodes
    {
      get
      {
        this.ThrowIfConsoleIsNull();
        return Console.GetChildNodes(this);
      }
    }

    public Node Parent
    {
      get;
      internal set;
    }

    public string Title
    {
      get
      {
        return _title;
      }
      set
      {
        _title = value;
        // The tree text changes only while the node is attached and its TreeNode still exists.
        if (this.Console != null && this.Console.GetTreeNode(this) != null)
          Console.GetTreeNode(this).Text = _title;
      }
    }

    public void AddChildNode(Node node)
    {
      ThrowIfConsoleIsNull();
      // A node with the same Guid registered anywhere in the console causes an
      // InvalidOperationException, not only one under this parent.
      if (Console.GetNode(node.Id) != null)
        throw new InvalidOperationException("Node has been already added to the console.");
      Console.AddNode(node, this);
    }

    public void Expand()
    {
      this.ThrowIfConsoleIsNull();
      if (Console.GetTreeNode(this) != null)
        Console.GetTreeNode(this).Expand();
    }

    public void ExpandAll()
    {
      this.ThrowIfConsoleIsNull();
      if (Console.GetTreeNode(this) != null)
        Console.GetTreeNode(this).ExpandAll();
    }

    public virtual ContextMenuStrip GetContextMenu()
    {
      return this.Console.GetNodeContextMenu(this);
    }

    public T GetFirstChild<T>() where T : Node
    {
      return Nodes.OfType<T>().FirstOrDefault();
    }

    public T GetFirstChild<T>(string title) where T : Node
    {
      return Nodes.OfType<T>().FirstOrDefault(n => n.Title == title);
    }

    public T GetFirstParent<T>() where T : Node
    {
      return GetFirstParent<T>(null);
    }

    /// <summary>
    /// Walks the Parent chain upward from the immediate parent. A null or empty title matches the
    /// first ancestor of type T; otherwise both type and title must match. Returns null once the
    /// root is passed with no match.
    /// </summary>
    public T GetFirstParent<T>(string title) where T : Node
    {
      var parent = this.Parent;
      while (parent != null)
      {
        if (parent is T)
        {
          if (!String.IsNullOrEmpty(title))
          {
            if (parent.Title == title)
              return (T)parent;
          }
          else
            return (T)parent;
        }
        parent = parent.Parent;
      }
      return default(T);
    }

    public void SetNodeView(FenmeBexDesktopConsole console)
    {
      console.SetNodeControl(View.Control);
      OnActivated();
    }

    /// <summary>
    /// Called by the console's AddNode after Console is set. View must already be assigned because
    /// View.Control is read here. The control's handle is created before the icon index is copied
    /// to the TreeNode.
    /// </summary>
    public void AddToConsole(FenmeBexDesktopConsole console)
    {
      console.CreateControlHandle(View.Control);
      var treeNode = Console.GetTreeNode(this);
      treeNode.ImageIndex = IconIndex;
      treeNode.SelectedImageIndex = IconIndex;
      treeNode.StateImageIndex = IconIndex;
    }

    public virtual void OnActivated()
    {
    }

    public virtual void OnCollapse()
    {
    }

    public virtual void OnDeactivated()
    {
    }

    public virtual void OnExpand()
    {
    }

    public void Remove()
    {
      ThrowIfConsoleIsNull();
      Console.RemoveNode(this);
    }

    public void Select()
    {
      ThrowIfConsoleIsNull();
      if (Console.GetTreeNode(this) != null)
      {
        Console.TreeView.SelectedNode = Console.GetTreeNode(this);
        Console.TreeView.SelectedNode.EnsureVisible();
      }
    }

    protected void ThrowIfConsoleIsNull()
    {
      if (Console == null)
        throw new Exception("You must add node into FenmeBex Desktop Console tree before using this property.");
    }

    protected virtual int Compare(Node other)
    {
      // Titles are compared culture-sensitively first, so "Alpha" sorts before "Beta". Equal
      // titles fall back to the Guid, so two distinct nodes never compare equal.
      var titleCompare = this.Title.CompareTo(other.Title);
      if (titleCompare != 0)
        return titleCompare;
      return this.Id.CompareTo(other.Id);
    }

    public int CompareTo(Node other)
    {
      // A null argument sorts after this node.
      if (other == null)
        return 1;
      return Compare(other);
    }

    protected virtual void OnViewCreated()
    {
    }
  }
}
