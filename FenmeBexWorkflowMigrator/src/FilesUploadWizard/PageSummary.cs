/*
 * Shows the last wizard page before an upload: a line with the file count and total size, the
 * source text, and links to the target site and document library. Activated fills these from the
 * owning Wizard and changes the Next button to Upload. While the source page is still counting
 * files, it starts a timer that refreshes the count every two seconds until counting ends.
 * Deactivated restores the button text and stops the timer.
 */
using System;
using System.Windows.Forms;

using Microsoft.SharePoint.Client;

using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.FilesUploadWizard {
  public partial class PageSummary : PelriRia.ExchangeSearch.Controls.WizardPage {
    public PageSummary() {
      this.InitializeComponent();
    }

    public PageSummary(Wizard wizard) : base(wizard) {
      this.InitializeComponent();
    }

    public new Wizard Wizard {
      get { return base.Wizard as Wizard; }
    }

    public override void Activated() {
      base.Activated();

      this.UpdateFilesCount();

      // Counting may still be running, so the timer keeps the summary line current and switches
      // itself off once counting stops.
      if (this.Wizard.PageSource.IsCountingFiles) {
        this.timerFileCount.Enabled = true;
      }

      string sourceString = this.Wizard.Source.SourceString;
      // Long source strings are cut to 500 characters plus "...", so a 620-character source
      // becomes 503 characters.
      if (sourceString.Length > 500)
        sourceString = sourceString.Substring(0, 500) + "...";

      this.labelSource.Text = sourceString;

      this.linkTargetSite.Text = this.Wizard.ClientContext.Url;
      this.linkTargetSite.Tag = this.Wizard.ClientContext.Url;

      this.linkDocumentLibrary.Text = this.Wizard.DocumentLibraryName;
      this.linkDocumentLibrary.Tag = this.Wizard.DocumentLibraryUrl;
      // With no library URL the links are removed, so the library name shows as plain text.
      if (string.IsNullOrEmpty(this.Wizard.DocumentLibraryUrl)) {
        this.linkDocumentLibrary.Links.Clear();
      }

      this.Wizard.NextButtonText = Resources.StrUpload;

      if (!this.Wizard.IsLicensed) {
        if (TrialLimitations.MaxUploadFiles != null) {
          // While counting is still running the final count is unknown, so the warning is treated
          // as needed.
          bool displayTrialWarning = this.Wizard.PageSource.IsCountingFiles || this.Wizard.FilesCount > TrialLimitations.MaxUploadFiles.Value;
          // The dialog appears only the first time; the stored flag stops it from showing again,
          // while the banner below shows on every activation.
          if (!TrialSettings.TrialWarningDisplayedForUpload & displayTrialWarning) {
            var dlg = new FenmeBex.WorkflowMigrator.MigrateWizard.TrialWarningDialog(string.Format(Resources.StrTrialFileUploadLimitWarning, TrialLimitations.MaxUploadFiles.Value, Globals.ProductName));

            dlg.ShowDialog(this.Wizard);
            TrialSettings.TrialWarningDisplayedForUpload = true;
          }
          trialWarningControl1.WarningText = string.Format(Resources.StrTrialFileUploadLimit, TrialLimitations.MaxUploadFiles.Value);
          trialWarningControl1.Visible = true;
        }
      }
    }

    public override bool Deactivated() {
      this.Wizard.RestoreNextButtonText();
      this.timerFileCount.Enabled = false;

      return base.Deactivated();
    }

    private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      LinkLabel link = sender as LinkLabel;
      // Only a string Tag is opened; Activated sets one on both links.
      if (link == null || link.Tag == null || !(link.Tag is string)) {
        return;
      }

      string url = (string)link.Tag;

      try {
        Interop.OpenUrl(this.Handle, url);
      } catch { }
    }

    private void UpdateFilesCount() {
      long filesCount = this.Wizard.FilesCount;
      long filesSize = this.Wizard.FilesSize;

      string files = filesCount == 1 ? Resources.StrFile : Resources.StrFiles;
      string filesCountString = filesCount.ToString();
      // The ">" marks the count as a lower bound while counting goes on, so 120 shows as ">120".
      if (this.Wizard.PageSource.IsCountingFiles)
        filesCountString = ">" + filesCountString;

      this.labelAboutToUpload.Text = string.Format(Resources.StrAboutToUploadFiles, filesCountString, files, Utils.GetBytesCount(filesSize));
    }

    private void timerFileCount_Tick(object sender, EventArgs e) {
      // The timer is disabled first, but this tick still refreshes, so the final count is shown
      // once.
      if (!this.Wizard.PageSource.IsCountingFiles) {
        this.timerFileCount.Enabled = false;
      }

      this.UpdateFilesCount();
    }
  }
}
