using System;
using System.Windows.Forms;

namespace FenmeBex.DesktopConsole
{
  /// <summary>
  /// What a node shows in the console's right pane. Invoke and BeginInvoke run the method on the
  /// control's UI thread, so node workers may call them.
  /// </summary>
  public interface INodeView
  {
    Control Control { get; }

    void Invoke(Action method);

    IAsyncResult BeginInvoke(Action method);

    /// <summary>
    /// Called after the view is shown for the selected node.
    /// </summary>
    void OnActivated();
  }
}
