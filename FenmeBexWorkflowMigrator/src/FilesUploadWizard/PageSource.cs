/*
 * A wizard page where the user picks either a folder, with one of three subfolder modes, or a
 * semicolon-separated list of files, while the number and total size of the files are counted in
 * the background. Text edits and option changes call RunCalculateFilesSize, which cancels the
 * previous count, resets the wizard's totals and starts a task on a fresh LocalFilesSource. The
 * worker posts throttled progress, and its continuation posts the final result to the UI thread,
 * where only the newest task's outcome is applied and _isPathValid is set. Deactivated reads that
 * flag when moving forward, then copies the selection into the wizard's Source.
 */
using FenmeBex.WorkflowMigrator.Config;
using PelriRia.ExchangeSearch.Controls;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    /// <summary>
    /// Page state lives partly in the controls and partly in the four count fields; the wizard's
    /// FilesCount and FilesSize are written by both the UI thread and the worker.
    /// </summary>
    public class PageSource : WizardPage
    {
        /// <summary>
        /// Builds the controls only, so the count label keeps its designer text and the picture box
        /// has no image, unlike the other constructor.
        /// </summary>
        public PageSource()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The base page is tied to the wizard first, because the count methods reach it through
        /// the Wizard property.
        /// </summary>
        public PageSource(Wizard wizard) : base(wizard)
        {
            this.InitializeComponent();

            this.labelFileCount.Text = Properties.Resources.StrFileNotSelected;
            // The system icon is scaled down to match the 16x16 picture box.
            this.pictureInformation.Image = this.ResizeIcon(SystemIcons.Information, 16, 16);
        }

        /// <summary>
        /// Gives the base page's wizard back as the Wizard type that carries FilesCount, FilesSize,
        /// Source and MoveForward; the as cast yields null if the base value is some other type.
        /// </summary>
        public Wizard Wizard
        {
            get { return base.Wizard as Wizard; }
        }

        /// <summary>
        /// True from the start of each count until the newest task's result is applied on the UI
        /// thread; a superseded task never clears it, but its replacement will.
        /// </summary>
        public bool IsCountingFiles { get; private set; }

        private void PageSource_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Unchecking one radio button raises its handler too, so this single handler recounts and
        /// revalidates for both modes; radioFile_CheckedChanged only toggles its panel.
        /// </summary>
        private void radioFolder_CheckedChanged(object sender, EventArgs e)
        {
            // The panel follows the radio, and the recount below reads radioFolder and radioFile
            // to choose the mode.
            this.panelFolder.Enabled = this.radioFolder.Checked;

            this.RunCalculateFilesSize();
            this.ValidatePage();
        }

        private void radioFile_CheckedChanged(object sender, EventArgs e)
        {
            this.panelFile.Enabled = this.radioFile.Checked;
        }

        private void buttonBrowseFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                // The typed path comes first, so the dialog opens where the user is already
                // pointing.
                folderDialog.SelectedPath = this.textFolder.Text;
                folderDialog.Description = Properties.Resources.StrSelectUploadFolder;

                // Falls back to the last saved folder only when the text box is empty.
                if (string.IsNullOrEmpty(folderDialog.SelectedPath))
                {
                    folderDialog.SelectedPath = MigratorConfig.Default.FilesUploadWizardSourceFolder;
                }

                if (folderDialog.ShowDialog() != DialogResult.OK) return;

                // Setting the text raises textFolder_TextChanged, which starts the recount and
                // revalidation.
                this.textFolder.Text = folderDialog.SelectedPath;
                // Only a confirmed selection is saved to the config, so a cancelled dialog leaves
                // the stored folder unchanged.
                MigratorConfig.Default.FilesUploadWizardSourceFolder = folderDialog.SelectedPath;
                // Save persists the setting, so the next browse starts from this folder when the
                // box is empty.
                MigratorConfig.Default.Save();
            }
        }

        private void buttonBrowseFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                // Several files may be picked at once; all of them are joined into the text box
                // below.
                fileDialog.Multiselect = true;
                fileDialog.ValidateNames = true;
                fileDialog.Filter = Properties.Resources.StrAllFilesFilter;

                if (fileDialog.ShowDialog() != DialogResult.OK) return;

                // Selected files are joined with ';', the same separator the note label tells
                // users to type by hand.
                this.textFile.Text = string.Join(";", fileDialog.FileNames);
            }
        }

        /// <summary>
        /// Keeps the page from moving on when the checked mode has no path typed; all further rules
        /// come from the base page.
        /// </summary>
        public override bool IsDataValid
        {
            get
            {
                // Only emptiness is checked here; whether the path exists is learned from the
                // background count and enforced in Deactivated.
                if (radioFolder.Checked && string.IsNullOrEmpty(this.textFolder.Text)) return false;

                if (radioFile.Checked && string.IsNullOrEmpty(this.textFile.Text)) return false;

                return base.IsDataValid;
            }
        }

        /// <summary>
        /// Runs on every keystroke, and each call cancels the count started by the one before it.
        /// </summary>
        private void textFolder_TextChanged(object sender, EventArgs e)
        {
            this.RunCalculateFilesSize();
            this.ValidatePage();
        }

        private void textFile_TextChanged(object sender, EventArgs e)
        {
            // Read once, so both length checks see the same value.
            string filePath = this.textFile.Text;

            // Above 5000 characters a single-line box is hard to use, so it switches to a
            // 100-pixel multiline box and moves the count panel below the grown file panel. The
            // two checks use strict comparisons, so exactly 5000 characters keeps the current
            // mode.
            if (filePath.Length > 5000 && !this.textFile.Multiline)
            {
                this.textFile.Multiline = true;
                this.textFile.Height = 100;
                this.textFile.ScrollBars = ScrollBars.Vertical;
                // panelFile is AutoSize, so its height follows the text box, and the count panel
                // is placed at its bottom edge.
                this.panelFileCount.Top = this.panelFile.Top + this.panelFile.Height;
            }

            if (filePath.Length < 5000 && this.textFile.Multiline)
            {
                this.textFile.Multiline = false;
                // 20 pixels is the designer height of the single-line box.
                this.textFile.Height = 20;
                this.textFile.ScrollBars = ScrollBars.None;
                this.panelFileCount.Top = this.panelFile.Top + this.panelFile.Height;
            }

            this.RunCalculateFilesSize();
            this.ValidatePage();
        }

        /// <summary>
        /// Returning false keeps the wizard on this page; any other outcome is left to the base
        /// page.
        /// </summary>
        public override bool Deactivated()
        {
            // Moving back skips all checks, so an empty or invalid path can be left behind that
            // way.
            if (this.Wizard.MoveForward)
            {
                if (!this.IsDataValid) return false;
                // Only a finished count can prove the path invalid; while counting is still
                // running the user is allowed to move on and the stale flag is ignored.
                if (_taskFilesCount != null && _taskFilesCount.IsCompleted && !_isPathValid)
                {
                    if (this.radioFolder.Checked)
                    {
                        MessageBox.Show(this, Properties.Resources.StrErrorInvalidFolderPath, this.Wizard.Text,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.textFolder.Focus();
                    }

                    if (this.radioFile.Checked)
                    {
                        MessageBox.Show(this, Properties.Resources.StrErrorInvalidFilePath, this.Wizard.Text,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.textFile.Focus();
                    }

                    return false;
                }
                // The wizard's Source is set only here, on a successful forward move, from
                // whichever mode is checked.
                this.SetSource(this.Wizard.Source);
            }

            // Reached both after a forward move passes its checks and on any backward move.
            return base.Deactivated();
        }

        /// <summary>
        /// Only the checked mode is applied; the same method fills the wizard's source on leaving
        /// and a throwaway source for counting.
        /// </summary>
        private void SetSource(LocalFilesSource source)
        {
            // The two modes are not exclusive in this code; the radios are, so only one branch
            // runs in practice.
            if (radioFolder.Checked)
            {
                // The three subfolder options map to enum values; with none of the last two
                // checked the default keeps the folder structure.
                EnumSubfolders enumSubfolders = EnumSubfolders.AllFoldersAndFiles;
                // The subfolder radios share a panel and are mutually exclusive, so at most one of
                // these two lines applies.
                if (this.radioUploadFilesOnly.Checked) enumSubfolders = EnumSubfolders.AllFolders;
                if (this.radioSkipSubfolders.Checked) enumSubfolders = EnumSubfolders.RootFolder;

                source.SetFolder(this.textFolder.Text, enumSubfolders);
            }

            if (radioFile.Checked)
            {
                // The raw text is passed on unsplit, so LocalFilesSource handles the semicolon
                // list.
                source.SetFiles(this.textFile.Text);
            }
        }

        #region Files Count

        /// <summary>
        /// Must be called on the UI thread, since it reads radios and writes labels directly, and
        /// it is the only place that starts a count.
        /// </summary>
        private void RunCalculateFilesSize()
        {
            // Cancels the previous count before starting a new one; the old task may still finish,
            // which is why completion compares against _taskFilesCount.
            if (this._taskFilesCount != null)
            {
                // Under the lock the old count either has written its totals or will not, so
                // none land after the reset below.
                lock (this._countSyncRoot)
                    this._tokenSource.Cancel();
            }

            // The totals are zeroed at once so nothing from the old path shows while the new count
            // runs.
            this.IsCountingFiles = true;
            this.Wizard.FilesCount = 0;
            this.Wizard.FilesSize = 0;
            // Cleared before starting so Deactivated never sees a stale "valid" from the previous
            // path while the new count runs.
            this._isPathValid = false;

            this.panelFileCount.Visible = true;
            // The busy image stays until the newest task's completion sets the information or
            // error icon.
            this.pictureInformation.Image = Properties.Resources.ImgBusy16;

            if (radioFolder.Checked)
            {
                this.labelFileCount.Text = Properties.Resources.StrCalculatingFileSize;
            }

            if (radioFile.Checked)
            {
                this.labelFileCount.Text = Properties.Resources.StrCalculatingFileSize;
            }

            // A fresh source is used so counting never alters the wizard's own Source, which is
            // set only in Deactivated.
            var source = new LocalFilesSource();
            // SetSource reads the controls here on the UI thread, so the worker only enumerates
            // the filled source.
            this.SetSource(source);

            CancellationTokenSource tokenSource = new CancellationTokenSource();
            // Kept so the next call can cancel this run; each run has its own source, so
            // cancelling one never touches another.
            this._tokenSource = tokenSource;
            CancellationToken token = tokenSource.Token;

            // The token is passed both to the task, so a cancel before Start skips the worker, and
            // to the worker, which checks it once per enumerated item.
            this._taskFilesCount = new Task<bool>(this.FilesCountWorker, new FilesCountWorkerArgument()
            {
                Source = source,
                Token = token
            }, token);

            // The continuation is attached before Start, so it runs whenever the task ends; it
            // runs off the UI thread, which is why it posts through BeginInvokeHelper.
            this._taskFilesCount.ContinueWith(this.FilesCountCompletedWorker);

            // The task is created cold and started only after its fields and continuation are in
            // place, so the completion check always compares against the task that is already
            // stored.
            this._taskFilesCount.Start();
        }

        /// <summary>
        /// Runs on a pool thread and enumerates the source fully; any exception, including
        /// cancellation or a bad path, becomes false, which the completion handler shows as an
        /// invalid path.
        /// </summary>
        private bool FilesCountWorker(object argument)
        {
            // The argument is the object handed to the Task constructor above, so this cast
            // matches it.
            FilesCountWorkerArgument args = (FilesCountWorkerArgument)argument;

            try
            {
                LocalFilesSource source = args.Source;
                if (source == null)
                {
                    // Thrown inside the try, so a missing source also ends up as false.
                    throw new InvalidOperationException("source cannot be null.");
                }

                long filesSize = 0;
                int filesCount = 0;
                var lastProgressReportTime = DateTime.UtcNow;

                // Enumeration can throw for a missing or unreadable path; the catch below turns
                // that into an invalid path.
                foreach (LocalFileOrFolder entry in source)
                {
                    // Only entries with a FileInfo are counted and sized; any other entry only
                    // drives the cancellation and progress checks.
                    if (entry.FileInfo != null)
                    {
                        filesCount++;
                        filesSize += entry.Size;
                    }

                    if (args.Token.IsCancellationRequested)
                    {
                        // The exception thrown here is caught below, so a cancelled count returns
                        // false instead of ending the task as cancelled.
                        args.Token.ThrowIfCancellationRequested();
                    }

                    // Progress is considered only when the count is a multiple of 200 and more
                    // than 2 seconds have passed since the last report, e.g. at 200, 400, 600
                    // files, limiting UI posts. Folders leave the count unchanged, so a count of 0
                    // or a multiple of 200 is re-checked for each folder entry.
                    if (filesCount % 200 == 0)
                    {
                        double timeMs = (DateTime.UtcNow - lastProgressReportTime).TotalMilliseconds;
                        if (timeMs > 2000/*2 sec*/)
                        {
                            lastProgressReportTime = DateTime.UtcNow;
                            // Called on the worker thread; the helper posts the update to the UI
                            // thread.
                            FilesCountReportProgressWorker(filesCount, filesSize);
                        }
                    }
                }

                // Written from the worker thread, only while this count has not been superseded;
                // the completion handler reads these values on the UI thread after the task ends.
                lock (this._countSyncRoot)
                {
                    // Checked again under the lock, since cancellation could arrive after the loop
                    // ended.
                    args.Token.ThrowIfCancellationRequested();
                    Wizard.FilesCount = filesCount;
                    Wizard.FilesSize = filesSize;
                }
                return true;
            }
            catch (Exception)
            {
                // False covers every failure, so the user sees an invalid path message whatever
                // the cause.
                return false;
            }
        }

        /// <summary>
        /// Marshals the running totals to the UI thread; nothing is posted once the handle is gone
        /// or the page is disposed.
        /// </summary>
        private void FilesCountReportProgressWorker(int count, long size)
        {
            this.BeginInvokeHelper(() =>
            {
                // Progress also writes the wizard's totals, so another page can read partial
                // numbers while counting goes on.
                Wizard.FilesCount = count;
                Wizard.FilesSize = size;

                // Only exactly 1 takes the singular word; 0 and larger counts use the plural.
                string strFile = (count == 1) ? Properties.Resources.StrFile : Properties.Resources.StrFiles;

                if (radioFolder.Checked)
                {
                    // The format arguments are the count, the size from Utils.GetBytesCount and
                    // the file word, in that order.
                    this.labelFileCount.Text = string.Format(Properties.Resources.StrFolderContains,
                                            count, Utils.GetBytesCount(size), strFile);
                }

                if (radioFile.Checked)
                {
                    string text = string.Format(Properties.Resources.StrFilesContains,
                                            count, Utils.GetBytesCount(size), strFile);

                    // In file mode the progress text is built but only the panel visibility is
                    // updated.
                    this.panelFileCount.Visible = !string.IsNullOrWhiteSpace(this.textFile.Text);
                }
            });
        }

        /// <summary>
        /// Runs on a pool thread once the task has ended in any state, including when it was
        /// superseded.
        /// </summary>
        private void FilesCountCompletedWorker(Task<bool> task)
        {
            bool wasSucceeded = false;
            try
            {
                // A task that ran returns true or false here; Result waits for nothing because the
                // task has already ended.
                wasSucceeded = task.Result;
            }
            catch (AggregateException)
            {
                // Result throws AggregateException when the task was cancelled before or during
                // the run; nulling task makes the identity check below discard it.
                task = null;
            }

            this.BeginInvokeHelper(() =>
            {

                // A newer RunCalculateFilesSize run replaces _taskFilesCount, so results from a
                // superseded or cancelled task are dropped here; a faulted or cancelled task was
                // set to null above and never matches a started task, so it is dropped too.
                if (_taskFilesCount != task) return;

                // Reached only for the newest task, so the busy state ends just once per count.
                this.IsCountingFiles = false;

                // The panel is shown again here, because file-mode progress may have hidden it for
                // an empty text box.
                this.panelFileCount.Visible = true;

                if (wasSucceeded)
                {
                    // This is the only place that sets the flag true, always on the UI thread and
                    // only for the newest task.
                    _isPathValid = true;
                    this.pictureInformation.Image = this.ResizeIcon(SystemIcons.Information, 16, 16);
                }
                else
                {
                    // The flag stays false from RunCalculateFilesSize, so Deactivated will block a
                    // forward move.
                    this.pictureInformation.Image = this.ResizeIcon(SystemIcons.Error, 16, 16);
                }

                // The totals were written by the worker under the lock, so for a successful count
                // they hold its final values.
                string strFile = (Wizard.FilesCount == 1) ? Properties.Resources.StrFile : Properties.Resources.StrFiles;

                if (radioFolder.Checked)
                {
                    // Whitespace-only text counts as nothing selected here, showing the
                    // not-selected message with the information icon.
                    if (!string.IsNullOrWhiteSpace(this.textFolder.Text))
                    {
                        string text = string.Format(Properties.Resources.StrFolderContains,
                                            Wizard.FilesCount, Utils.GetBytesCount(Wizard.FilesSize), strFile);
                        // On failure the totals are dropped from the text, and only the error
                        // message is shown.
                        if (!wasSucceeded) text = Properties.Resources.StrErrorInvalidFolderPath;

                        this.labelFileCount.Text = text;
                    }
                    else
                    {
                        this.pictureInformation.Image = this.ResizeIcon(SystemIcons.Information, 16, 16);
                        this.labelFileCount.Text = Properties.Resources.StrFileNotSelected;
                    }
                }

                if (radioFile.Checked)
                {
                    if (!string.IsNullOrWhiteSpace(this.textFile.Text))
                    {
                        string text = string.Format(Properties.Resources.StrFilesContains,
                                            Wizard.FilesCount, Utils.GetBytesCount(Wizard.FilesSize), strFile);
                        if (!wasSucceeded) text = Properties.Resources.StrErrorInvalidFilePath;

                        this.labelFileCount.Text = text;
                    }
                    else
                    {
                        this.pictureInformation.Image = this.ResizeIcon(SystemIcons.Information, 16, 16);
                        this.labelFileCount.Text = Properties.Resources.StrFileNotSelected;
                    }
                }
            });
        }

        /// <summary>
        /// Draws the icon into a bitmap of the requested size, scaled to width and height.
        /// </summary>
        private Bitmap ResizeIcon(Icon icon, int width, int height)
        {
            // The caller owns the returned bitmap; only the temporary graphics and icon bitmap are
            // disposed here.
            Bitmap result = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(result))
            using (Bitmap iconBitmap = icon.ToBitmap())
            {
                // Bicubic sampling keeps the scaled-down icon smooth.
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(iconBitmap, new Rectangle(0, 0, width, height));
            }
            return result;
        }

        /// <summary>
        /// Lets both the worker and the continuation touch controls without being on the UI thread;
        /// if the handle is missing or the page is disposed, the action is dropped silently.
        /// </summary>
        private void BeginInvokeHelper(Action action)
        {
            // BeginInvoke needs a created handle; the disposed check is repeated inside because
            // the page may be disposed before the posted call runs.
            if (this.IsHandleCreated && !IsDisposed)
            {
                // The cast gives the lambda a delegate type that BeginInvoke accepts.
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    if (this.IsDisposed) return;
                    action();
                }));
            }
        }
        /// <summary>
        /// CheckedChanged fires for the radio being unchecked as well as the one being checked, so
        /// one click starts two counts, and the second cancels the first.
        /// </summary>
        private void radioUploadSubfoldersAndFiles_CheckedChanged(object sender, EventArgs e)
        {
            this.RunCalculateFilesSize();
        }

        private void radioUploadFilesOnly_CheckedChanged(object sender, EventArgs e)
        {
            this.RunCalculateFilesSize();
        }

        private void radioSkipSubfolders_CheckedChanged(object sender, EventArgs e)
        {
            this.RunCalculateFilesSize();
        }

        #endregion Files Count

        /// <summary>
        /// Carries the source and token as the single object that a Task delegate with a state
        /// argument receives.
        /// </summary>
        class FilesCountWorkerArgument
        {
            public LocalFilesSource Source { get; set; }
            public CancellationToken Token { get; set; }
        }

        /// <summary>
        /// The newest count task; a completion is applied only when its task is still the one
        /// stored here.
        /// </summary>
        private Task<bool> _taskFilesCount;
        /// <summary>
        /// The token source of the newest count, cancelled when the next count begins.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Set true only by a successful, newest-count completion and cleared whenever a new count
        /// starts.
        /// </summary>
        private bool _isPathValid;
        /// <summary>
        /// Shared by the UI thread and the worker, so cancelling and writing the final totals never
        /// overlap.
        /// </summary>
        private readonly object _countSyncRoot = new object();

        /// <summary>
        /// Disposes the designer container, then lets the base control dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Checked is set on radioFolder and radioUploadSubfoldersAndFiles before their handlers
        /// are attached, so building the page starts no count; panelFile starts disabled to match
        /// the unchecked file radio.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.radioFolder = new System.Windows.Forms.RadioButton();
            this.panelFolder = new System.Windows.Forms.Panel();
            this.radioSkipSubfolders = new System.Windows.Forms.RadioButton();
            this.radioUploadFilesOnly = new System.Windows.Forms.RadioButton();
            this.radioUploadSubfoldersAndFiles = new System.Windows.Forms.RadioButton();
            this.buttonBrowseFolder = new System.Windows.Forms.Button();
            this.textFolder = new System.Windows.Forms.TextBox();
            this.labelFileCount = new System.Windows.Forms.Label();
            this.radioFile = new System.Windows.Forms.RadioButton();
            this.panelFile = new System.Windows.Forms.Panel();
            this.labelNote = new System.Windows.Forms.Label();
            this.buttonBrowseFile = new System.Windows.Forms.Button();
            this.textFile = new System.Windows.Forms.TextBox();
            this.panelFileCount = new System.Windows.Forms.Panel();
            this.pictureInformation = new System.Windows.Forms.PictureBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.panelFolder.SuspendLayout();
            this.panelFile.SuspendLayout();
            this.panelFileCount.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureInformation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // radioFolder
            // 
            this.radioFolder.AutoSize = true;
            this.radioFolder.Checked = true;
            this.radioFolder.Location = new System.Drawing.Point(17, 3);
            this.radioFolder.Name = "radioFolder";
            this.radioFolder.Size = new System.Drawing.Size(91, 17);
            this.radioFolder.TabIndex = 0;
            this.radioFolder.TabStop = true;
            this.radioFolder.Text = "Upload folder:";
            this.radioFolder.UseVisualStyleBackColor = true;
            this.radioFolder.CheckedChanged += new System.EventHandler(this.radioFolder_CheckedChanged);
            // 
            // panelFolder
            // 
            this.panelFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelFolder.Controls.Add(this.radioSkipSubfolders);
            this.panelFolder.Controls.Add(this.radioUploadFilesOnly);
            this.panelFolder.Controls.Add(this.radioUploadSubfoldersAndFiles);
            this.panelFolder.Controls.Add(this.buttonBrowseFolder);
            this.panelFolder.Controls.Add(this.textFolder);
            this.panelFolder.Location = new System.Drawing.Point(32, 26);
            this.panelFolder.Name = "panelFolder";
            this.panelFolder.Size = new System.Drawing.Size(403, 119);
            this.panelFolder.TabIndex = 1;
            // 
            // radioSkipSubfolders
            // 
            this.radioSkipSubfolders.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioSkipSubfolders.AutoEllipsis = true;
            this.radioSkipSubfolders.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioSkipSubfolders.Location = new System.Drawing.Point(3, 96);
            this.radioSkipSubfolders.Name = "radioSkipSubfolders";
            this.radioSkipSubfolders.Size = new System.Drawing.Size(396, 18);
            this.radioSkipSubfolders.TabIndex = 4;
            this.radioSkipSubfolders.Text = "Upload only files from the specified folder, excluding subfolders";
            this.radioSkipSubfolders.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioSkipSubfolders.UseVisualStyleBackColor = true;
            this.radioSkipSubfolders.CheckedChanged += new System.EventHandler(this.radioSkipSubfolders_CheckedChanged);
            // 
            // radioUploadFilesOnly
            // 
            this.radioUploadFilesOnly.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioUploadFilesOnly.AutoEllipsis = true;
            this.radioUploadFilesOnly.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioUploadFilesOnly.Location = new System.Drawing.Point(3, 60);
            this.radioUploadFilesOnly.Name = "radioUploadFilesOnly";
            this.radioUploadFilesOnly.Size = new System.Drawing.Size(396, 34);
            this.radioUploadFilesOnly.TabIndex = 3;
            this.radioUploadFilesOnly.Text = "Upload all files from the specified folder including subfolders to the root fold" +
    "er of the document library";
            this.radioUploadFilesOnly.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioUploadFilesOnly.UseVisualStyleBackColor = true;
            this.radioUploadFilesOnly.CheckedChanged += new System.EventHandler(this.radioUploadFilesOnly_CheckedChanged);
            // 
            // radioUploadSubfoldersAndFiles
            // 
            this.radioUploadSubfoldersAndFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioUploadSubfoldersAndFiles.AutoEllipsis = true;
            this.radioUploadSubfoldersAndFiles.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioUploadSubfoldersAndFiles.Checked = true;
            this.radioUploadSubfoldersAndFiles.Location = new System.Drawing.Point(3, 29);
            this.radioUploadSubfoldersAndFiles.Name = "radioUploadSubfoldersAndFiles";
            this.radioUploadSubfoldersAndFiles.Size = new System.Drawing.Size(396, 39);
            this.radioUploadSubfoldersAndFiles.TabIndex = 2;
            this.radioUploadSubfoldersAndFiles.TabStop = true;
            this.radioUploadSubfoldersAndFiles.Text = "Upload all files from the specified folder including subfolders and preserve fold" +
    "er structure";
            this.radioUploadSubfoldersAndFiles.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioUploadSubfoldersAndFiles.UseVisualStyleBackColor = true;
            this.radioUploadSubfoldersAndFiles.CheckedChanged += new System.EventHandler(this.radioUploadSubfoldersAndFiles_CheckedChanged);
            // 
            // buttonBrowseFolder
            // 
            this.buttonBrowseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseFolder.Location = new System.Drawing.Point(371, 1);
            this.buttonBrowseFolder.Name = "buttonBrowseFolder";
            this.buttonBrowseFolder.Size = new System.Drawing.Size(29, 23);
            this.buttonBrowseFolder.TabIndex = 1;
            this.buttonBrowseFolder.Text = "...";
            this.buttonBrowseFolder.UseVisualStyleBackColor = true;
            this.buttonBrowseFolder.Click += new System.EventHandler(this.buttonBrowseFolder_Click);
            // 
            // textFolder
            // 
            this.textFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textFolder.Location = new System.Drawing.Point(3, 3);
            this.textFolder.Name = "textFolder";
            this.textFolder.Size = new System.Drawing.Size(362, 20);
            this.textFolder.TabIndex = 0;
            this.textFolder.TextChanged += new System.EventHandler(this.textFolder_TextChanged);
            // 
            // labelFileCount
            // 
            this.labelFileCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelFileCount.AutoEllipsis = true;
            this.labelFileCount.Location = new System.Drawing.Point(20, 13);
            this.labelFileCount.Name = "labelFileCount";
            this.labelFileCount.Size = new System.Drawing.Size(393, 15);
            this.labelFileCount.TabIndex = 4;
            this.labelFileCount.Text = "labelFileCount";
            // 
            // radioFile
            // 
            this.radioFile.AutoSize = true;
            this.radioFile.Location = new System.Drawing.Point(17, 148);
            this.radioFile.Name = "radioFile";
            this.radioFile.Size = new System.Drawing.Size(83, 17);
            this.radioFile.TabIndex = 2;
            this.radioFile.Text = "Upload files:";
            this.radioFile.UseVisualStyleBackColor = true;
            this.radioFile.CheckedChanged += new System.EventHandler(this.radioFile_CheckedChanged);
            // 
            // panelFile
            // 
            this.panelFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelFile.AutoSize = true;
            this.panelFile.Controls.Add(this.labelNote);
            this.panelFile.Controls.Add(this.buttonBrowseFile);
            this.panelFile.Controls.Add(this.textFile);
            this.panelFile.Enabled = false;
            this.panelFile.Location = new System.Drawing.Point(32, 171);
            this.panelFile.Name = "panelFile";
            this.panelFile.Size = new System.Drawing.Size(403, 49);
            this.panelFile.TabIndex = 3;
            // 
            // labelNote
            // 
            this.labelNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelNote.AutoEllipsis = true;
            this.labelNote.Location = new System.Drawing.Point(3, 26);
            this.labelNote.Name = "labelNote";
            this.labelNote.Size = new System.Drawing.Size(397, 17);
            this.labelNote.TabIndex = 4;
            this.labelNote.Text = "Note: you can specify multiple files, separating them with a semicolon";
            // 
            // buttonBrowseFile
            // 
            this.buttonBrowseFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseFile.Location = new System.Drawing.Point(371, 1);
            this.buttonBrowseFile.Name = "buttonBrowseFile";
            this.buttonBrowseFile.Size = new System.Drawing.Size(29, 23);
            this.buttonBrowseFile.TabIndex = 3;
            this.buttonBrowseFile.Text = "...";
            this.buttonBrowseFile.UseVisualStyleBackColor = true;
            this.buttonBrowseFile.Click += new System.EventHandler(this.buttonBrowseFile_Click);
            // 
            // textFile
            // 
            this.textFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textFile.Location = new System.Drawing.Point(3, 3);
            this.textFile.Name = "textFile";
            this.textFile.Size = new System.Drawing.Size(362, 20);
            this.textFile.TabIndex = 2;
            this.textFile.TextChanged += new System.EventHandler(this.textFile_TextChanged);
            // 
            // panelFileCount
            // 
            this.panelFileCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelFileCount.Controls.Add(this.pictureInformation);
            this.panelFileCount.Controls.Add(this.labelFileCount);
            this.panelFileCount.Location = new System.Drawing.Point(14, 220);
            this.panelFileCount.Name = "panelFileCount";
            this.panelFileCount.Size = new System.Drawing.Size(418, 33);
            this.panelFileCount.TabIndex = 5;
            // 
            // pictureInformation
            // 
            this.pictureInformation.Location = new System.Drawing.Point(2, 11);
            this.pictureInformation.Name = "pictureInformation";
            this.pictureInformation.Size = new System.Drawing.Size(16, 16);
            this.pictureInformation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureInformation.TabIndex = 5;
            this.pictureInformation.TabStop = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // PageSource
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelFileCount);
            this.Controls.Add(this.panelFile);
            this.Controls.Add(this.radioFile);
            this.Controls.Add(this.panelFolder);
            this.Controls.Add(this.radioFolder);
            this.Description = "Specify files or folder you wish to upload into the SharePoint document library";
            this.Name = "PageSource";
            this.Title = "Files";
            this.Load += new System.EventHandler(this.PageSource_Load);
            this.panelFolder.ResumeLayout(false);
            this.panelFolder.PerformLayout();
            this.panelFile.ResumeLayout(false);
            this.panelFile.PerformLayout();
            this.panelFileCount.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureInformation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Holds the error provider, so Dispose releases it along with the container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private RadioButton radioFolder;
        private Panel panelFolder;
        private RadioButton radioFile;
        private Panel panelFile;
        private Button buttonBrowseFolder;
        private TextBox textFolder;
        private Button buttonBrowseFile;
        private TextBox textFile;
        private RadioButton radioSkipSubfolders;
        private RadioButton radioUploadFilesOnly;
        private RadioButton radioUploadSubfoldersAndFiles;
        private Label labelFileCount;
        private Panel panelFileCount;
        private PictureBox pictureInformation;
        private ErrorProvider errorProvider1;
        private Label labelNote;
    }
}
