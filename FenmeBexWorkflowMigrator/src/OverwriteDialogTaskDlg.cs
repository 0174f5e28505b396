using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Win32;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    ///     User dialog that appears on copy an item and that item exists in the target location.
    ///     Should provide deside an action with that item.
    /// </summary>
    internal class OverwriteDialogTaskDlg : IOverwriteDialog
    {
        // question text on the dialog
        protected string _questionText;

        // mandatory for TaskDlg
        protected string _mainInstructionText;

        // flags for TaskDlg
        protected bool _enableMerge;

        protected bool _enableApplyToAll;

        protected bool _isApplyToAll;

        /// <summary>
        ///     Initialize new instance of overwrite dialog.
        /// </summary>
        /// <param name="questionText">Overwrite dialog text.</param>
        /// <exception cref="System.ArgumentNullException">
        ///     questionText
        ///     Value cannot be null.
        /// </exception>
        public OverwriteDialogTaskDlg(string questionText)
        {
            // Apply-to-all starts checked, so the checkbox is ticked by default whenever it is
            // shown.
            _isApplyToAll = true;
            // An empty question is rejected as well as null, because the task dialog needs a main
            // instruction.
            if (string.IsNullOrEmpty(questionText))
                throw new ArgumentNullException("questionText");

            _mainInstructionText = questionText;
            EnableApplyToAllOption = false;
            EnableMergeOption = false;
        }

        /// <summary>
        ///     Initialize new instance of overwrite dialog.
        /// </summary>
        /// <param name="itemType">Item type that will be shown.</param>
        /// <param name="itemName">Item name that will be shown.</param>
        /// <param name="sourceUrl">Source url</param>
        /// <param name="targetUrl">Target url.</param>
        public OverwriteDialogTaskDlg(string itemType, string itemName, string sourceUrl, string targetUrl)
            : this(string.Format(Resources.StrItemAlreadyExists, itemType.ToLower(), itemName))
        {
            // These checks run only after the chained constructor, so a null itemType throws
            // NullReferenceException from ToLower before it reaches this guard.
            if (string.IsNullOrEmpty(itemType))
                throw new ArgumentNullException("itemType");
            if (string.IsNullOrEmpty(itemName))
                throw new ArgumentNullException("itemName");
            if (string.IsNullOrEmpty(sourceUrl))
                throw new ArgumentNullException("sourceUrl");
            if (string.IsNullOrEmpty(targetUrl))
                throw new ArgumentNullException("targetUrl");

            SourceUrl = sourceUrl;
            TargetUrl = targetUrl;

            // Each URL is passed twice, in full and shortened to 50 characters, so the resource
            // format can use one as a link target and the other as visible text.
            _questionText = string.Format(Resources.StrCopyingItem, itemType,
                sourceUrl, sourceUrl.ShortenUrl(50), targetUrl, targetUrl.ShortenUrl(50));

            // The newline splits each command button into a title line and a smaller description
            // line.
            OverwriteButtonText = string.Format(Resources.StrOverwriteLong, itemType) + "\n" +
                                  string.Format(Resources.StrOverwriteLongDesc, itemType);
            MergeButtonText = string.Format(Resources.StrMergeLong, itemType) + "\n" +
                              string.Format(Resources.StrMergeLongDesc, itemType);
            RenameButtonText = string.Format(Resources.StrRenameLong, itemType) + "\n" +
                               string.Format(Resources.StrRenameLongDesc, itemType);
            SkipButtonText = string.Format(Resources.StrSkipLong, itemType) + "\n" +
                             string.Format(Resources.StrSkipLongDesc, itemType);
            CancelButtonText = Resources.StrCancel;

            Title = Globals.ProductShortName;
        }

        #region IOverwriteDialog Members

        /// <summary>
        ///     True to enable 'Apply to all' option.
        /// </summary>
        public bool EnableApplyToAllOption
        {
            get { return _enableApplyToAll; }
            set { _enableApplyToAll = value; }
        }

        /// <summary>
        ///     True to enable 'Merge' option.
        /// </summary>
        public bool EnableMergeOption
        {
            get { return _enableMerge; }
            set { _enableMerge = value; }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the choice applies to all items.
        /// </summary>
        public bool IsApplyToAll
        {
            get { return _isApplyToAll; }
            set { _isApplyToAll = value; }
        }

        /// <summary>
        ///     Gets or sets the custom text to replace the 'Overwrite' button text.
        /// </summary>
        public string OverwriteButtonText { get; set; }

        /// <summary>
        ///     Gets or sets the custom text to replace the 'Merge' button text.
        /// </summary>
        public string MergeButtonText { get; set; }

        /// <summary>
        ///     Gets or sets the 'Rename' button text.
        /// </summary>
        public string RenameButtonText { get; set; }

        /// <summary>
        ///     Gets or sets the custom text to replace the 'Skip' button text.
        /// </summary>
        public string SkipButtonText { get; set; }

        /// <summary>
        ///     Gets or sets the custom text to replace the 'Cancel' button.
        /// </summary>
        public string CancelButtonText { get; set; }

        /// <summary>
        ///     Gets or sets the overwrite dialog result.
        /// </summary>
        public OverwriteDialogResult Result { get; private set; }


        public string SourceUrl { get; protected set; }

        public string TargetUrl { get; protected set; }


        public string Title { get; set; }


        public bool ShowDialog(IWin32Window owner)
        {
            var options = new TaskDialogInterop.TaskDialogOptions
            {
                MainInstruction = _mainInstructionText,
                Content = _questionText,
                Title = Title,
                AllowDialogCancellation = true
            };

            // The callback opens hyperlinks from the content; the owner handle is passed as
            // callback data so the browser launch has a parent window.
            options.Callback += OnTaskDialogCallback;
            options.CallbackData = owner.Handle;

            // optional checkbox
            if (EnableApplyToAllOption)
            {
                options.VerificationText = Resources.StrApplyToAllItems;
                options.VerificationByDefault = IsApplyToAll;
            }

            // The list index of each button is the index the dialog returns, so Merge being
            // optional shifts the buttons after it; results are looked up by index, never by a
            // fixed number.
            var buttons = new List<CommandButton>();

            buttons.Add(new CommandButton(OverwriteDialogResult.Overwrite, OverwriteButtonText));
            if (EnableMergeOption)
                buttons.Add(new CommandButton(OverwriteDialogResult.Merge, MergeButtonText));
            buttons.Add(new CommandButton(OverwriteDialogResult.Rename, RenameButtonText));
            buttons.Add(new CommandButton(OverwriteDialogResult.Skip, SkipButtonText));
            buttons.Add(new CommandButton(OverwriteDialogResult.Cancel, CancelButtonText));

            options.CommandButtons = buttons.Select(i => i.Item2).ToArray();
            options.OwnerHandle = owner.Handle;

            var res = TaskDialogInterop.TaskDialog.Show(options);
            // Closing the dialog counts as Cancel, and IsApplyToAll keeps its earlier value in
            // that case.
            if (res.Result == TaskDialogInterop.TaskDialogSimpleResult.Cancel)
            {
                Result = OverwriteDialogResult.Cancel;
            }
            else
            {
                // CommandButtonResult is taken to hold a value whenever the dialog was not
                // cancelled.
                Result = buttons[res.CommandButtonResult.Value].Item1;
                // When the checkbox was hidden there is no verification value, so apply-to-all
                // becomes false.
                IsApplyToAll = res.VerificationChecked ?? false;
            }

            // Detach the handler so the options object does not keep this dialog alive.
            options.Callback -= OnTaskDialogCallback;

            return res.Result != TaskDialogInterop.TaskDialogSimpleResult.Cancel;
        }

        #endregion

        private bool OnTaskDialogCallback(
            TaskDialogInterop.IActiveTaskDialog dlg,
            TaskDialogInterop.VistaTaskDialogNotificationArgs args,
            object data)
        {
            // Only links beginning with "http" (any case) are opened; other hyperlink
            // notifications fall through and return false.
            if (args.Notification == TaskDialogInterop.VistaTaskDialogNotification.HyperlinkClicked &&
                !string.IsNullOrEmpty(args.Hyperlink) && args.Hyperlink.StartsWith("http",
                    StringComparison.OrdinalIgnoreCase))
            {
                Interop.OpenUrl((IntPtr)data, args.Hyperlink);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pairs a dialog result with its button text; Item1 is the result and Item2 the text.
        /// </summary>
        private class CommandButton : Tuple<OverwriteDialogResult, string>
        {
            public CommandButton(OverwriteDialogResult result, string text)
                : base(result, text)
            {
            }
        }
    }
}
