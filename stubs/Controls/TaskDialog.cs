// Replaces the TaskDialogInterop wrapper of the Vista task dialog, which no registry serves and which
// needs Windows, with a WinForms form: the main instruction, the content (its <a href="..."> links
// reach the callback), one button per command ("caption\ndescription"), the verification check box.
// It has only the members the program's dialogs use.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TaskDialogInterop
{
    public enum VistaTaskDialogIcon { None, Error }

    public enum TaskDialogSimpleResult { None, Cancel, Command }

    public enum VistaTaskDialogNotification { HyperlinkClicked }

    public interface IActiveTaskDialog
    {
    }

    public class VistaTaskDialogNotificationArgs
    {
        public VistaTaskDialogNotification Notification { get; set; }
        public string Hyperlink { get; set; }
    }

    public delegate bool TaskDialogCallback(IActiveTaskDialog dialog, VistaTaskDialogNotificationArgs args, object callbackData);

    public class TaskDialogOptions
    {
        public string Title;
        public string MainInstruction;
        public string Content;
        public string VerificationText;
        public string[] CommandButtons;
        public bool AllowDialogCancellation;
        public bool VerificationByDefault;
        public VistaTaskDialogIcon MainIcon;
        public IntPtr OwnerHandle;
        public object CallbackData;
        public TaskDialogCallback Callback;
    }

    public class TaskDialogResult
    {
        public TaskDialogSimpleResult Result { get; internal set; }
        public int? CommandButtonResult { get; internal set; }
        public bool? VerificationChecked { get; internal set; }
    }

    public static class TaskDialog
    {
        /// <summary>
        /// Modal; closing the window (allowed only with AllowDialogCancellation) gives Cancel.
        /// </summary>
        public static TaskDialogResult Show(TaskDialogOptions options)
        {
            using (var form = new TaskDialogForm(options))
            {
                // Control.FromHandle gives null for a handle that is not a WinForms control, so
                // such an owner leaves the form with no parent here, where the native dialog takes
                // any window handle as its parent.
                form.ShowDialog(Control.FromHandle(options.OwnerHandle));
                return form.Result;
            }
        }

        private class TaskDialogForm : Form, IActiveTaskDialog
        {
            private readonly FlowLayoutPanel panel = new FlowLayoutPanel();

            public TaskDialogForm(TaskDialogOptions options)
            {
                Result = new TaskDialogResult { Result = TaskDialogSimpleResult.Cancel };
                Text = options.Title;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterParent;
                MinimizeBox = MaximizeBox = ShowInTaskbar = false;
                ControlBox = KeyPreview = options.AllowDialogCancellation;
                AutoSize = true;
                AutoSizeMode = AutoSizeMode.GrowAndShrink;
                panel.FlowDirection = FlowDirection.TopDown;
                panel.WrapContents = false;
                panel.AutoSize = true;
                panel.Padding = new Padding(10);
                Controls.Add(panel);
                if (options.MainIcon == VistaTaskDialogIcon.Error)
                    panel.Controls.Add(new PictureBox { Image = SystemIcons.Error.ToBitmap(), Size = new Size(32, 32) });
                AddLabel(options.MainInstruction, new Font(Font.FontFamily, Font.Size * 1.3f, FontStyle.Bold));
                var content = AddLabel(Regex.Replace(options.Content ?? string.Empty, "<a href=\"[^\"]*\">(.*?)</a>", "$1"), Font);
                foreach (Match link in Regex.Matches(options.Content ?? string.Empty, "<a href=\"([^\"]*)\">(.*?)</a>"))
                    content.Links.Add(content.Text.IndexOf(link.Groups[2].Value), link.Groups[2].Length, link.Groups[1].Value);
                content.LinkClicked += (sender, e) =>
                {
                    // The callback is raised here for link clicks only, where the native dialog
                    // also sends it creation, button click, timer and other notifications.
                    if (options.Callback != null)
                        options.Callback(this, new VistaTaskDialogNotificationArgs { Notification = VistaTaskDialogNotification.HyperlinkClicked, Hyperlink = (string)e.Link.LinkData }, options.CallbackData);
                };
                for (int i = 0; i < (options.CommandButtons ?? new string[0]).Length; i++)
                {
                    int index = i;
                    // A description after the line break is shown in the button's own font and
                    // wraps with the caption, where a native command link draws it as smaller text
                    // under the caption.
                    var button = new Button { Text = options.CommandButtons[i], AutoSize = true, TextAlign = ContentAlignment.MiddleLeft, MinimumSize = new Size(360, 0) };
                    button.Click += (sender, e) =>
                    {
                        Result.Result = TaskDialogSimpleResult.Command;
                        Result.CommandButtonResult = index;
                        Close();
                    };
                    panel.Controls.Add(button);
                }
                if (options.VerificationText != null)
                {
                    var check = new CheckBox { Text = options.VerificationText, Checked = options.VerificationByDefault, AutoSize = true };
                    panel.Controls.Add(check);
                    FormClosed += (sender, e) => Result.VerificationChecked = check.Checked;
                }
                KeyDown += (sender, e) =>
                {
                    if (e.KeyCode == Keys.Escape)
                        Close();
                };
            }

            public TaskDialogResult Result { get; private set; }

            private LinkLabel AddLabel(string text, Font font)
            {
                var label = new LinkLabel { Text = text, Font = font, AutoSize = true, MaximumSize = new Size(360, 0) };
                label.Links.Clear();
                panel.Controls.Add(label);
                return label;
            }
        }
    }
}

namespace Win32
{
    /// <summary>
    /// Carries a namespace that files import but do not use.
    /// </summary>
    internal class Placeholder
    {
    }
}

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// Carries a namespace that a file imports but does not use.
    /// </summary>
    internal class Placeholder
    {
    }
}
