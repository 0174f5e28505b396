/*
 * Modal dialogs for editing a site connection, changing program settings, showing a fatal error,
 * warning about the trial, and asking how to handle failed network requests or file copies. The
 * connection dialog checks its fields only when OK is clicked. It closes with OK only if Validate
 * returns null; otherwise it marks the offending control. The auto-retry dialog builds its form on
 * each call and picks Retry by itself when a one-second timer has counted down from 30. The
 * upload-failed dialog uses a task dialog whose command buttons depend on the skip flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.Properties;
using TaskDialogInterop;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Name, URL, sign-in and connect-on-start of a site connection. OK is refused while the name
    /// or URL is empty, the URL is not an http(s) address, or another connection has the URL.
    /// </summary>
    public class SiteConnectionSettingsDialog : Form
    {
        /// <summary>
        /// Placeholder shown in place of a stored password; the real stored password is never put
        /// into the box.
        /// </summary>
        private const string DummyPassword = "********";
        /// <summary>
        /// Normalized URLs of the other connections, compared case-insensitively, used to reject
        /// duplicates.
        /// </summary>
        private readonly HashSet<string> existingUrls;
        private readonly TextBox textName = new TextBox(), textUrl = new TextBox(), textUsername = new TextBox();
        private readonly TextBox textPassword = new TextBox { UseSystemPasswordChar = true };
        private readonly ComboBox comboAuthentication = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox checkConnectOnStart = new CheckBox { Text = "Connect when the program starts", AutoSize = true };
        private readonly ErrorProvider errorProvider = new ErrorProvider();
        /// <summary>
        /// Normalized URL of the connection being edited; only the first Url assignment sets it.
        /// </summary>
        private string initialUrl;
        private bool isShowDummyPassword;
        /// <summary>
        /// Last name generated from the URL. It lets the name follow URL edits until the user types
        /// a name of their own.
        /// </summary>
        private string autoName;

        public SiteConnectionSettingsDialog(Icon icon, IEnumerable<string> existingUrls)
        {
            this.existingUrls = new HashSet<string>((existingUrls ?? new string[0]).Select(Normalize), StringComparer.OrdinalIgnoreCase);
            InitializeComponent();
            Icon = icon;
            // The item order must match the numeric values of SiteAuthenticationMethod, because
            // AuthenticationMethod casts the selected index directly.
            comboAuthentication.Items.AddRange(new object[] { "Windows (current user)", "User name and password", "Web browser" });
            comboAuthentication.SelectedIndex = 0;
        }

        public string ConnectionName
        {
            get => textName.Text.Trim();
            set => textName.Text = value;
        }

        /// <summary>
        /// The URL given first is the connection's own and does not count as a duplicate.
        /// </summary>
        public string Url
        {
            get => textUrl.Text.Trim();
            set
            {
                textUrl.Text = value;
                // Later assignments change only the text, so an edited connection keeps its own
                // URL excluded from the duplicate check.
                if (initialUrl == null)
                    initialUrl = Normalize(value);
            }
        }

        public SiteAuthenticationMethod AuthenticationMethod
        {
            get => (SiteAuthenticationMethod)comboAuthentication.SelectedIndex;
            set => comboAuthentication.SelectedIndex = (int)value;
        }

        public string Username
        {
            get => textUsername.Text.Trim();
            set => textUsername.Text = value;
        }

        /// <summary>
        /// Null while the placeholder is shown, so callers can tell an untouched stored password
        /// from a typed one (which may be empty).
        /// </summary>
        public string Password => isShowDummyPassword ? null : textPassword.Text;

        /// <summary>
        /// Shows a placeholder for a stored password; typing a password clears it.
        /// </summary>
        public bool IsShowDummyPassword
        {
            get => isShowDummyPassword;
            set
            {
                isShowDummyPassword = value;
                // Setting the text raises TextChanged, whose handler clears the flag. The flag is
                // therefore assigned again afterwards so the placeholder state survives.
                textPassword.Text = value ? DummyPassword : string.Empty;
                isShowDummyPassword = value;
            }
        }

        public bool IsConnectOnProgramStart
        {
            get => checkConnectOnStart.Checked;
            set => checkConnectOnStart.Checked = value;
        }

        public bool IsUrlModificationEnabled
        {
            get => !textUrl.ReadOnly;
            set => textUrl.ReadOnly = !value;
        }

        /// <summary>
        /// The message for what is wrong, or null.
        /// </summary>
        public string Validate(out Control control)
        {
            control = textUrl;
            if (string.IsNullOrEmpty(Url))
                return Resources.StrErrorEmptyUrl;
            if (!Uri.TryCreate(Url, UriKind.Absolute, out Uri uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                return Resources.StrErrorInvalidUrl;
            // A URL equal to the one the dialog was opened with is allowed even though it is in
            // the existing set.
            if (Normalize(Url) != initialUrl && existingUrls.Contains(Normalize(Url)))
                return Resources.StrErrorDuplicateUrl;
            // URL errors are checked first and point at the URL box; only a valid URL moves on to
            // the name check, which points at the name box.
            control = textName;
            return string.IsNullOrEmpty(ConnectionName) ? Resources.StrErrorEmptyConnectionName : null;
        }

        private static string Normalize(string url) => (url ?? string.Empty).Trim().TrimEnd('/');

        private void UpdateControls()
        {
            bool isLogin = AuthenticationMethod == SiteAuthenticationMethod.LoginPassword;
            // User name and password are editable only for the user-name-and-password method.
            textUsername.Enabled = textPassword.Enabled = isLogin;
        }

        private void InitializeComponent()
        {
            var buttonOk = new Button { Text = "OK" };
            var buttonCancel = new Button { Text = Resources.StrCancel, DialogResult = DialogResult.Cancel };
            var labels = new[] { "Connection name:", "Site URL:", "Authentication:", "User name:", "Password:" };
            var inputs = new Control[] { textName, textUrl, comboAuthentication, textUsername, textPassword };
            SuspendLayout();
            for (int i = 0; i < labels.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], AutoSize = true, Location = new Point(12, 15 + i * 30) });
                inputs[i].SetBounds(120, 12 + i * 30, 300, 20);
                Controls.Add(inputs[i]);
            }
            checkConnectOnStart.Location = new Point(120, 162);
            buttonOk.SetBounds(264, 196, 75, 24);
            buttonCancel.SetBounds(345, 196, 75, 24);
            Controls.AddRange(new Control[] { checkConnectOnStart, buttonOk, buttonCancel });
            comboAuthentication.SelectedIndexChanged += (s, e) => UpdateControls();
            textPassword.TextChanged += (s, e) => isShowDummyPassword = false;
            textUrl.TextChanged += (s, e) =>
            {
                if ((textName.Text.Length == 0 || textName.Text == autoName) && Uri.TryCreate(Url, UriKind.Absolute, out Uri uri))
                    textName.Text = autoName = uri.Host + uri.AbsolutePath.TrimEnd('/');
            };
            buttonOk.Click += (s, e) =>
            {
                errorProvider.Clear();
                string error = Validate(out Control control);
                if (error != null)
                {
                    errorProvider.SetError(control, error);
                    control.Focus();
                    return;
                }
                DialogResult = DialogResult.OK;
            };
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            ClientSize = new Size(440, 232);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Site Connection";
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Whether hidden lists are shown, and the folder the logs go to.
    /// </summary>
    internal class SettingsDialog : Form, ISettingsDialog
    {
        private readonly CheckBox checkShowHiddenLists = new CheckBox { Text = "Show hidden lists", AutoSize = true, Location = new Point(12, 12) };
        private readonly TextBox textLogFolder = new TextBox();

        public SettingsDialog()
        {
            var label = new Label { Text = "Log folder:", AutoSize = true, Location = new Point(12, 45) };
            var buttonBrowse = new Button { Text = "..." };
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var buttonCancel = new Button { Text = Resources.StrCancel, DialogResult = DialogResult.Cancel };
            textLogFolder.SetBounds(90, 42, 300, 20);
            buttonBrowse.SetBounds(396, 41, 28, 22);
            buttonOk.SetBounds(268, 80, 75, 24);
            buttonCancel.SetBounds(349, 80, 75, 24);
            buttonBrowse.Click += (s, e) =>
            {
                // The folder browser starts at the folder in the text box and writes back only
                // when the user confirms with OK.
                using (var dialog = new FolderBrowserDialog { SelectedPath = textLogFolder.Text })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        textLogFolder.Text = dialog.SelectedPath;
            };
            Controls.AddRange(new Control[] { checkShowHiddenLists, label, textLogFolder, buttonBrowse, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            ClientSize = new Size(436, 116);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Settings";
        }

        public bool ShowHiddenLists
        {
            get => checkShowHiddenLists.Checked;
            set => checkShowHiddenLists.Checked = value;
        }

        public string LogFolderPath
        {
            // Trimmed on read; this dialog does not check that the folder exists.
            get => textLogFolder.Text.Trim();
            set => textLogFolder.Text = value;
        }
    }

    /// <summary>
    /// Tells of an unexpected error with its full text; the program then exits.
    /// </summary>
    public class ExceptionDialog : Form
    {
        public ExceptionDialog(Exception exception)
        {
            ClientSize = new Size(560, 342);
            var label = new Label { Text = Resources.StrExceptionDialogText, AutoSize = true, Location = new Point(12, 12) };
            // Exception.ToString gives the type, message, stack trace and inner exceptions;
            // wrapping is off so each line stays intact.
            var text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Text = exception.ToString() };
            var buttonClose = new Button { Text = "Close", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            text.SetBounds(12, 36, 536, 260);
            text.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            buttonClose.SetBounds(473, 306, 75, 24);
            Controls.AddRange(new Control[] { label, text, buttonClose });
            AcceptButton = CancelButton = buttonClose;
            StartPosition = FormStartPosition.CenterScreen;
            Text = Globals.ProductName;
        }
    }

    /// <summary>
    /// Asks what to do about a failed network request or file, retrying by itself when the
    /// countdown ends.
    /// </summary>
    internal class AutoRetryDialog
    {
        private const int RetrySeconds = 30;
        private readonly string text;
        private readonly bool isFile;

        /// <summary>
        /// File failures offer Retry, Skip, Skip all and Cancel; the exception constructor leaves
        /// isFile false, so only Retry and Cancel appear.
        /// </summary>
        public AutoRetryDialog(string text)
        {
            this.text = text;
            isFile = true;
        }

        public AutoRetryDialog(Exception exception)
        {
            text = Resources.StrNetworkErrorDialogText + Environment.NewLine + exception.Message;
        }

        /// <summary>
        /// Starts as Retry and keeps that value if the window is closed without a choice.
        /// </summary>
        public AutoRetryDialogResult Result { get; set; } = AutoRetryDialogResult.Retry;

        /// <summary>
        /// False when the dialog was closed without a choice.
        /// </summary>
        public bool ShowDialog(IWin32Window owner)
        {
            // A fresh form and timer are built on each call and disposed when it returns, so the
            // dialog can be shown again.
            using (var form = new Form { Text = Globals.ProductShortName, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink })
            using (var timer = new Timer { Interval = 1000 })
            {
                var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
                var countdown = new Label { AutoSize = true };
                panel.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(400, 0) });
                panel.Controls.Add(countdown);
                // Set by a button or by the timer. It stays false when the form is closed from its
                // title bar, which is how callers learn that no choice was made.
                bool chosen = false;
                var results = isFile
                    ? new[] { AutoRetryDialogResult.Retry, AutoRetryDialogResult.Skip, AutoRetryDialogResult.SkipAll, AutoRetryDialogResult.Cancel }
                    : new[] { AutoRetryDialogResult.Retry, AutoRetryDialogResult.Cancel };
                foreach (var result in results)
                {
                    // Button captions are the enum member names.
                    var button = new Button { Text = result.ToString(), AutoSize = true };
                    // Each handler captures its own result, since a C# foreach gives a fresh loop
                    // variable on every iteration.
                    button.Click += (s, e) => { Result = result; chosen = true; form.Close(); };
                    panel.Controls.Add(button);
                }
                form.Controls.Add(panel);
                int secondsLeft = RetrySeconds;
                // The label shows the full count before the first tick; the timer then fires once
                // a second.
                countdown.Text = string.Format(Resources.StrAutoRetryIn, secondsLeft);
                timer.Tick += (s, e) =>
                {
                    // Counting down from 30, the 30th tick shows 0 and chooses Retry, so the retry
                    // happens about 30 seconds after the dialog opens.
                    countdown.Text = string.Format(Resources.StrAutoRetryIn, --secondsLeft);
                    if (secondsLeft > 0)
                        return;
                    Result = AutoRetryDialogResult.Retry;
                    chosen = true;
                    form.Close();
                };
                timer.Start();
                form.ShowDialog(owner);
                return chosen;
            }
        }
    }

    /// <summary>
    /// A file could not be copied: retry, skip it, skip all such files, or cancel.
    /// </summary>
    internal class FileUploadFailedDialog : FileCopyFailedDialogAbstract
    {
        public FileUploadFailedDialog(string filename, Exception error)
            : base(filename, error)
        {
        }

        public override bool ShowDialog(IWin32Window owner)
        {
            // The file name is shortened by TruncateMiddle with a limit of 30. With no owner, a
            // zero handle is passed to the task dialog.
            var options = new TaskDialogOptions
            {
                MainInstruction = string.Format(Resources.StrFileCopyFailedDialogText, StringUtils.TruncateMiddle(Filename, 30)),
                Content = Error.Message,
                Title = Globals.ProductShortName,
                AllowDialogCancellation = true,
                MainIcon = VistaTaskDialogIcon.Error,
                OwnerHandle = owner?.Handle ?? IntPtr.Zero
            };
            // Retry and Cancel are always added; Skip and Skip all appear only when the inherited
            // flags allow them. The collection remembers which enum value each button stands for.
            var buttons = new TaskDialogCommandButtonCollection<FileCopyFailedDialogResult>();
            buttons.Add(FileCopyFailedDialogResult.Retry, Resources.StrFileSaveFailedDialogRetry, Resources.StrFileSaveFailedDialogRetryDesc);
            if (IsShowSkipButton)
                buttons.Add(FileCopyFailedDialogResult.Skip, Resources.StrFileSaveFailedDialogSkip, Resources.StrFileSaveFailedDialogSkipDesc);
            if (IsShowSkipAllButton)
                buttons.Add(FileCopyFailedDialogResult.SkipAll, Resources.StrFileSaveFailedDialogSkipAll, Resources.StrFileSaveFailedDialogSkipAllDesc);
            buttons.Add(FileCopyFailedDialogResult.Cancel, Resources.StrCancel, Resources.StrFileCopyFailedDialogCancelDesc);
            options.CommandButtons = buttons.ToStringArray();
            var res = TaskDialog.Show(options);
            // A Cancel result leaves Result unchanged and returns false; any other result is
            // mapped back through the button collection to a FileCopyFailedDialogResult.
            var isCancel = res.Result == TaskDialogSimpleResult.Cancel;
            if (!isCancel)
                Result = buttons.GetResult(res);
            return !isCancel;
        }
    }
}

namespace FenmeBex.WorkflowMigrator.MigrateWizard
{
    /// <summary>
    /// Tells what the trial version does not do.
    /// </summary>
    public class TrialWarningDialog : Form
    {
        public TrialWarningDialog(string message)
        {
            ClientSize = new Size(428, 132);
            var icon = new PictureBox { Image = SystemIcons.Information.ToBitmap(), Size = new Size(32, 32), Location = new Point(12, 12) };
            var label = new Label { Text = message, Location = new Point(56, 12), Size = new Size(360, 76) };
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonOk.SetBounds(340, 96, 75, 24);
            Controls.AddRange(new Control[] { icon, label, buttonOk });
            // Enter and Escape both close the dialog with OK.
            AcceptButton = CancelButton = buttonOk;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Globals.ProductName;
        }
    }
}
