/*
 * Wizard page that runs the export once it is shown. On activation it disables Back, subscribes to
 * the chosen format's progress event and starts the save on a background task. SaveData records
 * either success or the caught exception in fields. The continuation then unsubscribes and posts
 * ExportCompleted to the UI thread, which reads those fields to set the icon, label and log text.
 * The format, path and data all come from the owning Wizard, which the previous page fills in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;
using PelriRia.ExchangeSearch.Controls;
using NLog;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    public class PageProgress : WizardPage
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private Task exportTask;
        /// <summary>
        /// Written by SaveData on the background task and read by ExportCompleted only after the
        /// task's continuation has run.
        /// </summary>
        private bool savedSuccessfully;
        private Exception saveException;

        private IContainer components;
        private ProgressBar progressBar;
        private PictureBox pictureProgress;
        private Label labelProgress;
        private TextBox textLog;

        public PageProgress()
        {
            InitializeComponent();
        }

        public PageProgress(Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shortcuts to state held by the owning Wizard, read at activation, so the earlier page
        /// must already have set the format and path.
        /// </summary>
        protected ExportData ExportData => Wizard.ExportData;
        protected IExportFormat ExportFormat => Wizard.ExportFormat;
        protected string ExportPath => Wizard.ExportPath;
        /// <summary>
        /// Hides the base property with a cast, so the page only works inside this Wizard type.
        /// </summary>
        protected new Wizard Wizard => (Wizard)base.Wizard;

        #region Public methods

        public override void Activated()
        {
            base.Activated();

            // Back is disabled so the format and path cannot be changed while the save is running.
            Wizard.EnableBackButton(false);
            // Removed again in ExportCompletedCallback, so activating the page more than once does
            // not stack handlers.
            ExportFormat.ProgressChanged += ProgressChanged;

            pictureProgress.Image = Properties.Resources.ImgBusy16;

            logger.Info($"Saving '{Wizard.ExportedListType}' using '{ExportFormat.GetType().Name}'");

            // SaveData catches every exception itself, so the task always completes normally and
            // the continuation always runs.
            Task.Factory.StartNew(SaveData).ContinueWith(ExportCompletedCallback);
        }

        private void ProgressChanged(object sender, UpdateProgressEventArgs e)
        {
            progressBar.Value = e.PercentDone;
        }

        protected void ExportCompleted(Task exportTask)
        {
            // The bar is filled in both the success and the failure case.
            progressBar.Value = 100;

            if (savedSuccessfully)
            {
                pictureProgress.Image = Properties.Resources.ImgComplete16;
                labelProgress.Text = Properties.Resources.StrExportSucceeded;
                AppendText(string.Format(Properties.Resources.StrExportSavedTo, ExportPath));
            }
            else
            {
                labelProgress.Text = Properties.Resources.StrExportFailed;
                pictureProgress.Image = Properties.Resources.ImgCriticalError16;
                // On failure, the full exception text, including its stack trace, goes into the
                // log box.
                AppendText(saveException?.ToString());
            }
        }

        protected void AppendText(string message)
        {
            // A newline is added only between entries, so the first message starts at the top with
            // no blank line before it.
            var separator = string.IsNullOrWhiteSpace(textLog.Text) ? string.Empty : Environment.NewLine;
            textLog.Text = textLog.Text + separator + message;
        }

        #endregion

        protected void ExportCompletedCallback(Task exportTask)
        {
            // Unsubscribing means later saves through the same format object no longer touch this
            // page.
            ExportFormat.ProgressChanged -= ProgressChanged;

            // The continuation runs on a pool thread, so the control updates are posted to the
            // page's UI thread.
            ControlInvokeHelper.BeginInvokeHelper(this, () => ExportCompleted(exportTask));
        }

        #region Private methods

        /// <summary>
        /// The outcome is passed back through savedSuccessfully and saveException rather than by
        /// letting the task fault.
        /// </summary>
        private void SaveData()
        {
            try
            {
                ExportFormat.Save(ExportPath, ExportData);
                savedSuccessfully = true;
                logger.Info($"'{Wizard.ExportedListType}' have been exported.");
            }
            catch (Exception e)
            {
                logger.Error(e, $"Could not export list '{Wizard.ExportedListType}' using '{ExportFormat.GetType().Name}' to '{ExportPath}'");
                saveException = e;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            progressBar = new ProgressBar();
            pictureProgress = new PictureBox();
            labelProgress = new Label();
            textLog = new TextBox();
            ((ISupportInitialize)pictureProgress).BeginInit();
            SuspendLayout();

            // progressBar
            progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            progressBar.Location = new Point(17, 8);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(410, 23);
            progressBar.TabIndex = 1;

            // pictureProgress
            pictureProgress.Location = new Point(17, 37);
            pictureProgress.Name = "pictureProgress";
            pictureProgress.Size = new Size(16, 16);
            pictureProgress.TabIndex = 2;
            pictureProgress.TabStop = false;

            // labelProgress
            labelProgress.AutoSize = true;
            labelProgress.Location = new Point(39, 38);
            labelProgress.Name = "labelProgress";
            labelProgress.Size = new Size(60, 13);
            labelProgress.TabIndex = 3;
            labelProgress.Text = "Exporting...";

            // textLog
            textLog.Location = new Point(17, 59);
            textLog.Multiline = true;
            textLog.Name = "textLog";
            textLog.ReadOnly = true;
            textLog.ScrollBars = ScrollBars.Vertical;
            textLog.Size = new Size(410, 310);
            textLog.TabIndex = 4;

            // PageProgress
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(textLog);
            Controls.Add(labelProgress);
            Controls.Add(pictureProgress);
            Controls.Add(progressBar);
            Description = "Review the export resutls.";
            Name = "PageProgress";
            Title = "Export";
            ((ISupportInitialize)pictureProgress).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
