/*
 * Finds the screen rectangle of a list view's header by enumerating the list view's child windows
 * and keeping the bounds of the first one visited. The callback writes a field that
 * GetHeaderRectangle then returns, so when nothing is visited, as off Windows NT, a fresh instance
 * returns Rectangle.Empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.UI.Controls
{
    internal class HeaderRect
    {
        private Rectangle headerRectangle;

        public HeaderRect()
        {
        }

        private bool EnumWindowCallBack(IntPtr hwnd, IntPtr lParam)
        {
            if (!NativeMethods.GetWindowRect(hwnd, out NativeMethods.RECT lpRect))
            {
                headerRectangle = Rectangle.Empty;
            }
            else
            {
                // RECT holds edges, so width and height are differences; e.g. left 10 and right
                // 310 give a width of 300.
                headerRectangle = new Rectangle(lpRect.Left, lpRect.Top, lpRect.Right - lpRect.Left, lpRect.Bottom - lpRect.Top);
            }

            // Returning false stops enumeration, so only the first child window's bounds are
            // recorded.
            return false;
        }

        public Rectangle GetHeaderRectangle(ListView listView)
        {
            if (listView == null)
            {
                throw new ArgumentNullException(nameof(listView));
            }

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                NativeMethods.EnumChildWindows(listView.Handle, EnumWindowCallBack, IntPtr.Zero);

            return headerRectangle;
        }
    }
}
