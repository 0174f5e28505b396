/*
 * Wraps three Win32 tasks for the console. It gives a control the Explorer visual theme, brings an
 * existing top-level window to the front by class name and caption, and turns on double-buffered
 * drawing for a tree view through its extended style.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenmeBex.DesktopConsole
{
  public class ConsoleInterop
  {
    [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
    private static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, int pszSubIdList);

    public static void SetExplorerTheme(Control control)
    {
      // The call runs only on Windows NT platforms and is skipped elsewhere; the final 0 passes a
      // null sub-id list.
      if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        SetWindowTheme(control.Handle, "EXPLORER", 0);
    }

    [DllImport("user32")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    [DllImport("user32", SetLastError = true)]
    private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

    [DllImport("user32")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

    private const int TVM_SETEXTENDEDSTYLE = 0x112C;
    private const int TVM_GETEXTENDEDSTYLE = 0x112D;
    private const int TVS_EX_DOUBLEBUFFER = 0x0004;

    /// <summary>
    /// Returns true whenever FindWindow finds a match, whatever SetForegroundWindow returns.
    /// Returns false when no window matches or the platform is not Windows NT.
    /// </summary>
    public static bool ActivateWindow(string className, string caption)
    {
      if (Environment.OSVersion.Platform != PlatformID.Win32NT)
        return false;
      var handle = FindWindow(className, caption);
      if (handle != IntPtr.Zero)
      {
        SetForegroundWindow(handle);
        return true;
      }
      return false;
    }

    public static void EnableDoubleBuffering(IntPtr windowHandle)
    {
      // wParam is the style mask and lParam the new value, so only the double-buffer bit is turned
      // on and the other extended styles keep their values.
      SendMessage(windowHandle, TVM_SETEXTENDEDSTYLE,
          (IntPtr)TVS_EX_DOUBLEBUFFER, (IntPtr)TVS_EX_DOUBLEBUFFER);
    }
  }
}
