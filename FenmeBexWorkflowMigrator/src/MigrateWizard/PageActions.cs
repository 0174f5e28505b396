/*
 * Two wizard pages. PageActions runs a queue of actions on a background thread when the wizard
 * moves forward onto it, and inserts each action's NextActions right after that action. Meanwhile
 * a 300 ms UI timer reads the shared actions list under its lock and refreshes each action's row.
 * Dialogs that actions request are shown on the UI thread while the worker waits. Completed then
 * marks the page valid and sets the Back button again. PageTargetFile takes a file path, valid
 * when its folder exists, and asks before replacing an existing file when moving forward.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ComponentOwl.BetterListView;
using FenmeBex.DesktopConsole.Wizard;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Properties;
using PelriRia.ExchangeSearch.Controls;

namespace FenmeBex.WorkflowMigrator.MigrateWizard
{
    /// <summary>
    /// Runs the initial actions one after another on a worker thread when the page is reached,
    /// each action's NextActions right after it; one row per action shows its state. Dialogs the
    /// actions ask for are shown on the UI thread. A PageActionsAbortException stops the run.
    /// </summary>
    public class PageActions : WizardPage
    {
        /// <summary>
        /// A template for each run: Activated copies it into a fresh queue, so NextActions inserted
        /// during a run never change this list.
        /// </summary>
        private readonly List<PageActionBase> initialActions = new List<PageActionBase>();
        /// <summary>
        /// Written by the worker thread and read by the UI timer through Actions; every access
        /// takes its lock.
        /// </summary>
        private readonly List<PageActionBase> actions = new List<PageActionBase>();
        private readonly BetterListView listActions = new BetterListView();
        /// <summary>
        /// A Windows Forms timer, so UpdateRows runs on the UI thread; it runs only from the start
        /// of a run until Completed.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
        private readonly LogFile log;
        /// <summary>
        /// isCancelled is set on the UI thread and read by the worker only between actions, so an
        /// action already running still finishes.
        /// </summary>
        private bool isRunning, isCompleted, isCancelled;

        public PageActions()
        {
        }

        public PageActions(ConsoleWizard wizard, string actionTitle, string description, LogFile log)
            : base(wizard)
        {
            this.log = log;
            Title = actionTitle;
            Description = description;
            listActions.SetBounds(17, 10, 430, 330);
            listActions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listActions.Columns.AddRange(new object[] { new BetterListViewColumnHeader { Text = "Action", Width = 250 }, new BetterListViewColumnHeader { Text = "Status", Width = 170 } });
            listActions.MultiSelect = false;
            listActions.DoubleClick += (s, e) => ShowDetails();
            Controls.Add(listActions);
            timer.Tick += (s, e) => UpdateRows();
            // A close that this handler sees as not cancelled stops the queue before its next
            // action.
            wizard.FormClosing += (s, e) => isCancelled = !e.Cancel;
        }

        public bool EnableBackButton { get; set; } = true;

        public IEnumerable<PageActionBase> InitialActions => initialActions;

        /// <summary>
        /// The actions run so far, next actions included.
        /// </summary>
        public IEnumerable<PageActionBase> Actions
        {
            get
            {
                lock (actions)
                    return actions.ToArray();
            }
        }

        [Obsolete("Raised on the UI thread when every action has run.")]
        public event EventHandler ActionsCompleted;

        public void ClearInitialActions()
        {
            initialActions.Clear();
        }

        public void AddInitialAction(PageActionBase action)
        {
            initialActions.Add(action);
        }

        public override bool IsDataValid => isCompleted;

        public override void Activated()
        {
            base.Activated();
            // Going back, or reaching the page while running or after completion, does not rerun
            // the actions; Back stays disabled while running.
            if (!Wizard.MoveForward || isRunning || isCompleted)
            {
                Wizard.EnableBackButton(EnableBackButton && !isRunning);
                return;
            }
            isRunning = true;
            Wizard.EnableBackButton(false);
            listActions.Items.Clear();
            lock (actions)
                actions.Clear();
            timer.Start();
            // The copy is the queue the worker extends.
            var queue = new List<PageActionBase>(initialActions);
            new Thread(() => Run(queue)) { IsBackground = true, Name = "PageActions" }.Start();
        }

        public override bool Deactivated()
        {
            // Leaving backwards after a run clears isCompleted, so coming forward again reruns the
            // actions; leaving is refused while running.
            if (!Wizard.MoveForward && !isRunning)
                isCompleted = false;
            return !isRunning;
        }

        private void Run(List<PageActionBase> queue)
        {
            try
            {
                // Count is read again on each pass because NextActions grow the queue: with [A,
                // B], if A returns [A1, A2] the queue becomes [A, A1, A2, B] and they run in that
                // order.
                for (int i = 0; i < queue.Count && !isCancelled; i++)
                {
                    var action = queue[i];
                    lock (actions)
                        actions.Add(action);
                    // The handler is attached only while this action runs; finally detaches it
                    // even when Run throws, and the exception then ends the whole loop.
                    action.UserDialogRequested += OnUserDialogRequested;
                    try
                    {
                        action.Run();
                    }
                    finally
                    {
                        action.UserDialogRequested -= OnUserDialogRequested;
                    }
                    if (action.NextActions != null)
                        queue.InsertRange(i + 1, action.NextActions);
                }
            }
            catch (PageActionsAbortException ex)
            {
                // An abort is logged at Info with its message only; any other exception is logged
                // as an error with its stack trace, and both still reach Completed.
                log?.Write(LogLevel.Info, ex.Message);
            }
            catch (Exception ex)
            {
                log?.Write(LogLevel.Error, ex.ToString());
            }
            // BeginInvoke lets the worker thread end without waiting for the UI.
            if (!IsDisposed)
                BeginInvoke((Action)Completed);
        }

        private void Completed()
        {
            timer.Stop();
            // One last refresh after the timer stops, so the final states are shown.
            UpdateRows();
            isRunning = false;
            isCompleted = true;
            Wizard.EnableBackButton(EnableBackButton);
            ValidatePage();
#pragma warning disable CS0618
            ActionsCompleted?.Invoke(this, EventArgs.Empty);
#pragma warning restore CS0618
        }

        private void OnUserDialogRequested(object sender, UserDialogEventArgs e)
        {
            // Invoke blocks the worker thread until the dialog closes, so the action continues
            // only once the result is stored in the event args.
            Invoke((Action)(() => e.HasDialogResult = e.Dialog.ShowDialog(Wizard)));
        }

        private void UpdateRows()
        {
            foreach (var action in Actions)
            {
                // Rows are created on the first tick after an action is added, in run order; the
                // Tag lets ShowDetails find the action.
                if (action.ListViewItem == null)
                {
                    action.ListViewItem = listActions.Items.Add(action.Name);
                    action.ListViewItem.SubItems.Add(string.Empty);
                    action.ListViewItem.Tag = action;
                }
                var row = action.ListViewItem;
                // While running without a result, the row shows the status message (or the
                // refreshing text) plus a percentage, e.g. "Copying 40%". Otherwise it shows the
                // State name until there is a result, then the result's name.
                string status = action.State == PageActionState.Running && action.RunResult == PageActionState.Waiting
                    ? (action.StatusMessage ?? Resources.StrRefreshing) + " " + action.PercentDone + "%"
                    : action.RunResult == PageActionState.Waiting ? action.State.ToString() : action.RunResult.ToString();
                // Text and image change only when the status does, not on every 300 ms tick.
                if (row.SubItems[1].Text != status)
                {
                    row.SubItems[1].Text = status;
                    row.Image = action.GetImage();
                }
            }
        }

        private void ShowDetails()
        {
            if (listActions.SelectedItems.Count != 1 || !(listActions.SelectedItems[0].Tag is PageActionBase action))
                return;
            // The detailed message wins, the error's message is the fallback, and nothing is shown
            // when both are empty.
            var text = action.IsDetailedMessageEmpty ? action.Error?.Message : action.DetailedMessage;
            if (!string.IsNullOrEmpty(text))
                MessageBox.Show(this, text, action.Name, MessageBoxButtons.OK, action.RunResult == PageActionState.Failed ? MessageBoxIcon.Error : MessageBoxIcon.Information);
        }
    }

    /// <summary>
    /// The package file to save to; an existing file is replaced only after the user agrees.
    /// </summary>
    public class PageTargetFile : WizardPage
    {
        private readonly TextBox textFilename = new TextBox();
        /// <summary>
        /// The dialog does not prompt about overwriting, because Deactivated asks before leaving
        /// the page.
        /// </summary>
        private readonly SaveFileDialog saveFileDialog = new SaveFileDialog { OverwritePrompt = false };
        private string suggestedFilename;

        public PageTargetFile()
        {
        }

        public PageTargetFile(ConsoleWizard wizard, string fileDialogFilter)
            : base(wizard)
        {
            Title = Resources.StrSave;
            saveFileDialog.Filter = fileDialogFilter;
            var buttonBrowse = new Button { Text = "Browse..." };
            Controls.Add(new Label { Text = "File name:", AutoSize = true, Location = new Point(17, 4) });
            textFilename.SetBounds(17, 20, 340, 20);
            buttonBrowse.SetBounds(363, 19, 80, 23);
            textFilename.TextChanged += (s, e) => ValidatePage();
            buttonBrowse.Click += (s, e) =>
            {
                // The dialog opens at the current name.
                saveFileDialog.FileName = Filename;
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    Filename = saveFileDialog.FileName;
            };
            Controls.AddRange(new Control[] { textFilename, buttonBrowse });
        }

        public string Filename
        {
            get => textFilename.Text.Trim();
            set => textFilename.Text = value;
        }

        /// <summary>
        /// Fills the file name in the documents folder, the name made safe for a file system.
        /// </summary>
        public string SuggestedFilename
        {
            get => suggestedFilename;
            set
            {
                suggestedFilename = value;
                // Characters a file name may not contain become '_', and the name is placed in the
                // user's documents folder.
                Filename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), StringUtils.RemoveInvalidFilenameChars(value));
            }
        }

        public override bool IsDataValid
        {
            get
            {
                try
                {
                    // GetFullPath resolves a relative name against the current directory and
                    // throws on a malformed path; the catch turns that into false.
                    var folder = Path.GetDirectoryName(Path.GetFullPath(Filename));
                    return Filename.Length > 0 && Path.GetFileName(Filename).Length > 0 && Directory.Exists(folder);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override bool Deactivated()
        {
            // The question is asked only when moving forward, and answering No keeps the wizard on
            // this page.
            if (Wizard.MoveForward && File.Exists(Filename))
                return MessageBox.Show(this, "The file " + Filename + " already exists. Replace it?", Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            return true;
        }
    }
}
