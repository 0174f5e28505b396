using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Reachable from the files that do not import the Common namespace.
    /// </summary>
    public static class Interop
    {
        public static void OpenUrl(IntPtr owner, string url)
        {
            Common.Interop.OpenUrl(owner, url);
        }
    }

    public static class ListViewExtensions
    {
        /// <summary>
        /// Marks the sorted column with an arrow after its text; the other columns lose theirs.
        /// </summary>
        public static void SetSortIcon(this ListView listView, int column, SortOrder order)
        {
            foreach (ColumnHeader header in listView.Columns)
            {
                var text = header.Text.TrimEnd(' ', '\u25B2', '\u25BC');
                if (header.Index == column && order != SortOrder.None)
                    text += order == SortOrder.Ascending ? " \u25B2" : " \u25BC";
                header.Text = text;
            }
        }
    }

    public static class EmbeddedResourceStream
    {
        public static Stream ExportListViewHtmlTemplate => Get("ExportListViewTemplate.html");

        internal static Stream Get(string name)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
        }
    }
}

namespace FenmeBex.WorkflowMigrator.Common
{
    public static class Interop
    {
        /// <summary>
        /// Opens the address in the user's default browser (or file manager for a folder); the
        /// owner is not needed for that. Without an opener (no xdg-open) it is only logged.
        /// </summary>
        public static void OpenUrl(IntPtr owner, string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start("xdg-open", "\"" + url + "\"");
                else
                    Process.Start(url);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                NLog.LogManager.GetCurrentClassLogger().Warn(ex, "Could not open " + url);
            }
        }
    }
}

namespace FenmeBex.WorkflowMigrator.Html
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder AppendColumn(this StringBuilder sb, string html)
        {
            return sb.Append("<td>").Append(html).AppendLine("</td>");
        }
    }
}

namespace FenmeBex.WorkflowMigrator.UI.Controls
{
    internal static class NativeMethods
    {
        public struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        public delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        public static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);
    }
}

namespace FenmeBex.WorkflowMigrator.Common
{
    public static class StringUtils
    {
        /// <summary>
        /// Keeps the start and the end, e.g. "C:\a\very\long\name.txt" becomes "C:\a\v...name.txt".
        /// </summary>
        public static string TruncateMiddle(string text, int maxChars)
        {
            if (text == null || text.Length <= maxChars)
                return text;
            int head = (maxChars - 3) / 2;
            return text.Substring(0, head) + "..." + text.Substring(text.Length - (maxChars - 3 - head));
        }

        public static string RemoveInvalidFilenameChars(string name)
        {
            var invalid = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => Array.IndexOf(invalid, c) >= 0 ? '_' : c).ToArray());
        }

        /// <summary>
        /// Joins a folder and a relative path written with slashes.
        /// </summary>
        public static string CombinePath(string folder, string relativePath)
        {
            return Path.Combine(folder, relativePath.Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// The last segment of a path or URL, with either slash.
        /// </summary>
        public static string GetFileName(string path)
        {
            return string.IsNullOrEmpty(path) ? path : path.TrimEnd('/', '\\').Split('/', '\\').Last();
        }

        /// <summary>
        /// The name, or the name with " (2)", " (3)", ... that is not among the names given.
        /// </summary>
        public static string AppendNumericSuffix(string name, IEnumerable<string> existingNames)
        {
            var names = new HashSet<string>(existingNames, StringComparer.OrdinalIgnoreCase);
            var result = name;
            for (int i = 2; names.Contains(result); i++)
                result = name + " (" + i + ")";
            return result;
        }
    }
}

namespace FenmeBex.WorkflowMigrator.Common
{
    public static class UrlExtensions
    {
        /// <summary>
        /// Keeps the host and the end of the address, e.g. "http://host/.../Lists/Tasks".
        /// </summary>
        public static string ShortenUrl(this string url, int maxChars)
        {
            if (url == null || url.Length <= maxChars || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                return url;
            var head = uri.GetLeftPart(UriPartial.Authority) + "/...";
            int keep = maxChars - head.Length;
            return keep <= 0 ? head : head + url.Substring(url.Length - keep);
        }
    }
}
