/*
 * Base for file-copy failure dialogs that holds the failed filename, the error, which skip buttons
 * to show and the chosen result, leaving ShowDialog to subclasses. The public constructor first
 * chains to the private one, which turns both skip buttons on, and then rejects a missing filename
 * or error. Result starts as SkipAll until a subclass sets it. The task dialog callback opens
 * clicked http or https links and reports them as handled.
 */
using System;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;
using TaskDialogInterop;

namespace FenmeBex.WorkflowMigrator
{
    internal abstract class FileCopyFailedDialogAbstract : IFileCopyFailedDialog
    {
        /// <summary>
        /// SkipAll is what callers read if the dialog never sets a result.
        /// </summary>
        private FileCopyFailedDialogResult _dialogResult = FileCopyFailedDialogResult.SkipAll;

        protected FileCopyFailedDialogAbstract(string filename, Exception error)
            : this()
        {
            // An empty filename is rejected too, but it is still reported as
            // ArgumentNullException.
            if (String.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            if (error == null)
            {
                throw new ArgumentNullException("error");
            }

            Filename = filename;
            Error = error;
        }

        /// <summary>
        /// Runs before the argument checks because of the this() chain, so both skip buttons
        /// default to shown.
        /// </summary>
        private FileCopyFailedDialogAbstract()
        {
            IsShowSkipButton = true;
            IsShowSkipAllButton = true;
        }

        public Exception Error { get; protected set; }

        public string Filename { get; protected set; }

        public bool IsShowSkipButton { get; set; }

        public bool IsShowSkipAllButton { get; set; }

        public FileCopyFailedDialogResult Result
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                _dialogResult = value;
            }
        }

        protected bool OnTaskDialogCallback(IActiveTaskDialog dlg, VistaTaskDialogNotificationArgs args, object data)
        {
            // Only links starting with "http", in any letter case, are opened; any other
            // notification returns false.
            if (args.Notification == VistaTaskDialogNotification.HyperlinkClicked
                && !string.IsNullOrEmpty(args.Hyperlink)
                && args.Hyperlink.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                // The callback data must be a boxed IntPtr window handle, or the cast throws
                // InvalidCastException.
                Interop.OpenUrl((IntPtr)data, args.Hyperlink);

                return true;
            }

            return false;
        }

        public abstract bool ShowDialog(IWin32Window owner);
    }
}
