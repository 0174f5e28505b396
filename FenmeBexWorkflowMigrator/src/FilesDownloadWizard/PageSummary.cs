/*
 * The final wizard page, filled again on each activation from the wizard's target folder, source
 * site URL and source lists. Activated sets three link labels, sums item counts into the header
 * and, when unlicensed and a download limit exists, shows the trial warning. The Next button is
 * renamed while the page is current, and Deactivated puts it back. Every link click goes through
 * one handler, which opens a web address or an Explorer window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PelriRia.ExchangeSearch.Controls;

namespace FenmeBex.WorkflowMigrator.FilesDownloadWizard
{
    /// <summary>
    /// Final page: lists the source libraries, source site and target folder as clickable links,
    /// and shows trial limits when unlicensed.
    /// </summary>
    public class PageSummary : WizardPage
    {
        public PageSummary()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only this constructor attaches the page to a wizard. Activated and Deactivated
        /// dereference Wizard, so it must be set before the page is shown.
        /// </summary>
        public PageSummary(Wizard wizard)
            : base(wizard)
        {
            this.InitializeComponent();
            // Swaps the %% placeholder for the same resource text used on the Next button in
            // Activated, so the hint names the actual button caption.
            this.labelClickSave.Text = this.labelClickSave.Text.Replace("%%", FenmeBex.WorkflowMigrator.Properties.Resources.StrSave);
        }

        /// <summary>
        /// Casts the base WizardForm to the derived Wizard, so the page must belong to a Wizard, or
        /// the cast throws InvalidCastException.
        /// </summary>
        public new Wizard Wizard => (Wizard)base.Wizard;

        public override void Activated()
        {
            base.Activated();

            // The Next button is renamed while this page is shown; Deactivated restores it.
            this.Wizard.NextButtonText = FenmeBex.WorkflowMigrator.Properties.Resources.StrSave;
            this.linkTargetFolder.Text = this.Wizard.TargetFolder;
            // The Tag copies are what link_LinkClicked falls back to when the clicked link carries
            // no LinkData.
            this.linkTargetFolder.Tag = this.Wizard.TargetFolder;
            this.linkSource.Text = this.Wizard.SourceSiteUrl;
            this.linkSource.Tag = this.Wizard.SourceSiteUrl;

            // The links and text are rebuilt on each activation, so they must be cleared first or
            // entries from an earlier visit would pile up.
            this.linkDocumentLibrary.Links.Clear();
            this.linkDocumentLibrary.Text = string.Empty;

            var totalItems = 0L;
            // Counts titles added so far, for the link cap below.
            var count = 0;
            foreach (var list in this.Wizard.SourceLists)
            {
                // The sum is a long, so many large lists cannot overflow it. No lists gives an
                // empty text and a total of 0.
                totalItems += list.ItemCount;
                if (!string.IsNullOrEmpty(this.linkDocumentLibrary.Text))
                {
                    this.linkDocumentLibrary.Text = this.linkDocumentLibrary.Text + ", ";
                }
                // The link start offset is taken after the separator is appended. For example, "A,
                // B" puts B's link at offset 3 with length 1.
                var start = this.linkDocumentLibrary.Text.Length;
                this.linkDocumentLibrary.Text += list.Title;
                // Only the first 31 titles get a link; titles after that are still listed but are
                // plain text.
                if (count++ < 31)
                {
                    // The absolute URL goes in as LinkData, which link_LinkClicked reads before
                    // the Tag.
                    this.linkDocumentLibrary.Links.Add(start, list.Title.Length, list.SourceAbsoluteUrl);
                }
            }

            // The header gets the summed item count, e.g. lists of 120 and 30 items give 150.
            this.labelHeader.Text = string.Format(FenmeBex.WorkflowMigrator.Properties.Resources.StrAboutToSave, totalItems);
            if (!this.Wizard.IsLicensed)
            {
                // A null limit skips the whole block, so neither the dialog nor the inline warning
                // is shown.
                if (TrialLimitations.MaxDownloadFiles != null)
                {
                    // The warning applies when any single list exceeds the limit, not when the
                    // combined total does.
                    bool takesMoreFiles = this.Wizard.SourceLists.Any(l => l.ItemCount > TrialLimitations.MaxDownloadFiles.Value);
                    // The modal trial dialog appears only once, guarded by the saved flag. The
                    // inline warning below is shown on every activation.
                    if (!TrialSettings.TrialWarningDisplayedForDownload && takesMoreFiles)
                    {
                        var dialog = new FenmeBex.WorkflowMigrator.MigrateWizard.TrialWarningDialog(
                            string.Format(FenmeBex.WorkflowMigrator.Properties.Resources.StrTrialFileDownloadLimitWarning,
                            TrialLimitations.MaxDownloadFiles.Value,
                            Globals.ProductName));
                        // Modal, with the wizard as owner, so the flag below is set only after the
                        // dialog is closed.
                        dialog.ShowDialog(this.Wizard);
                        TrialSettings.TrialWarningDisplayedForDownload = true;
                    }
                    this.trialWarningControl1.WarningText = string.Format(FenmeBex.WorkflowMigrator.Properties.Resources.StrTrialFileDownloadLimit, TrialLimitations.MaxDownloadFiles.Value);
                    this.trialWarningControl1.Visible = true;
                }
            }
        }

        /// <summary>
        /// Runs on every leave, whether Next, Back or Finish, so no other page keeps the renamed
        /// caption. The base result is true, so leaving is never blocked here.
        /// </summary>
        public override bool Deactivated()
        {
            this.Wizard.RestoreNextButtonText();
            return base.Deactivated();
        }

        /// <summary>
        /// Shared by all three link labels. Library links carry their URL as LinkData, while the
        /// folder and site labels fall back to their Tag.
        /// </summary>
        private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The handler is attached only to the three LinkLabels in InitializeComponent, so the
            // cast holds.
            var linkLabel = (LinkLabel)sender;

            string url = e.Link.LinkData as string;

            if (url == null)
            {
                url = linkLabel.Tag as string;
            }

            if (url == null)
            {
                return;
            }

            // Any exception from opening is swallowed, so a bad path or URL leaves the page as it
            // was.
            try
            {
                // Anything starting with "http" opens as a web address; everything else, such as
                // the target folder, opens in Explorer.
                if (url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    Interop.OpenUrl(this.Handle, url);
                    return;
                }
                // Explorer is given the path as its argument and opens that folder.
                System.Diagnostics.Process.Start("explorer.exe", url);
            }
            catch
            {
            }
        }

        #region Designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.TableLayoutPanel tablePanel;
        private System.Windows.Forms.Label labelTargetFolderHeader;
        private System.Windows.Forms.LinkLabel linkTargetFolder;
        private System.Windows.Forms.Label labelDocumentLibraryHeader;
        private System.Windows.Forms.LinkLabel linkDocumentLibrary;
        private System.Windows.Forms.Label labelSourceHeader;
        private System.Windows.Forms.LinkLabel linkSource;
        private System.Windows.Forms.Label labelClickSave;
        /// <summary>
        /// Hidden at design time and made visible only by Activated, when the wizard is unlicensed
        /// and a download limit is set.
        /// </summary>
        private FenmeBex.WorkflowMigrator.MigrateWizard.TrialWarningControl trialWarningControl1;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelHeader = new System.Windows.Forms.Label();
            this.tablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.labelTargetFolderHeader = new System.Windows.Forms.Label();
            this.linkTargetFolder = new System.Windows.Forms.LinkLabel();
            this.labelDocumentLibraryHeader = new System.Windows.Forms.Label();
            this.linkDocumentLibrary = new System.Windows.Forms.LinkLabel();
            this.labelSourceHeader = new System.Windows.Forms.Label();
            this.linkSource = new System.Windows.Forms.LinkLabel();
            this.labelClickSave = new System.Windows.Forms.Label();
            this.trialWarningControl1 = new FenmeBex.WorkflowMigrator.MigrateWizard.TrialWarningControl();
            this.tablePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.AutoSize = true;
            this.labelHeader.Location = new System.Drawing.Point(14, 4);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(64, 13);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.Text = "labelHeader";
            // 
            // tablePanel
            // 
            this.tablePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tablePanel.ColumnCount = 2;
            this.tablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tablePanel.Controls.Add(this.labelTargetFolderHeader, 0, 2);
            this.tablePanel.Controls.Add(this.linkTargetFolder, 1, 2);
            this.tablePanel.Controls.Add(this.labelDocumentLibraryHeader, 0, 0);
            this.tablePanel.Controls.Add(this.linkDocumentLibrary, 1, 0);
            this.tablePanel.Controls.Add(this.labelSourceHeader, 0, 1);
            this.tablePanel.Controls.Add(this.linkSource, 1, 1);
            this.tablePanel.Location = new System.Drawing.Point(10, 21);
            this.tablePanel.Name = "tablePanel";
            this.tablePanel.RowCount = 5;
            this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tablePanel.Size = new System.Drawing.Size(430, 57);
            this.tablePanel.TabIndex = 2;
            // 
            // labelTargetFolderHeader
            // 
            this.labelTargetFolderHeader.AutoSize = true;
            this.labelTargetFolderHeader.Location = new System.Drawing.Point(3, 36);
            this.labelTargetFolderHeader.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
            this.labelTargetFolderHeader.Name = "labelTargetFolderHeader";
            this.labelTargetFolderHeader.Size = new System.Drawing.Size(47, 13);
            this.labelTargetFolderHeader.TabIndex = 1;
            this.labelTargetFolderHeader.Text = "Save to:";
            // 
            // linkTargetFolder
            // 
            this.linkTargetFolder.AutoEllipsis = true;
            this.linkTargetFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkTargetFolder.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkTargetFolder.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(61)))), ((int)(((byte)(178)))));
            this.linkTargetFolder.Location = new System.Drawing.Point(98, 36);
            this.linkTargetFolder.Name = "linkTargetFolder";
            this.linkTargetFolder.Size = new System.Drawing.Size(329, 18);
            this.linkTargetFolder.TabIndex = 3;
            this.linkTargetFolder.TabStop = true;
            this.linkTargetFolder.Text = "linkTargetSite";
            this.linkTargetFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            // 
            // labelDocumentLibraryHeader
            // 
            this.labelDocumentLibraryHeader.AutoSize = true;
            this.labelDocumentLibraryHeader.Location = new System.Drawing.Point(3, 0);
            this.labelDocumentLibraryHeader.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
            this.labelDocumentLibraryHeader.Name = "labelDocumentLibraryHeader";
            this.labelDocumentLibraryHeader.Size = new System.Drawing.Size(89, 13);
            this.labelDocumentLibraryHeader.TabIndex = 4;
            this.labelDocumentLibraryHeader.Text = "Document library:";
            // 
            // linkDocumentLibrary
            // 
            this.linkDocumentLibrary.AutoEllipsis = true;
            this.linkDocumentLibrary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkDocumentLibrary.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkDocumentLibrary.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(61)))), ((int)(((byte)(178)))));
            this.linkDocumentLibrary.Location = new System.Drawing.Point(98, 0);
            this.linkDocumentLibrary.Name = "linkDocumentLibrary";
            this.linkDocumentLibrary.Size = new System.Drawing.Size(329, 18);
            this.linkDocumentLibrary.TabIndex = 5;
            this.linkDocumentLibrary.TabStop = true;
            this.linkDocumentLibrary.Text = "linkDocumentLibrary";
            this.linkDocumentLibrary.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            // 
            // labelSourceHeader
            // 
            this.labelSourceHeader.AutoSize = true;
            this.labelSourceHeader.Location = new System.Drawing.Point(3, 18);
            this.labelSourceHeader.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
            this.labelSourceHeader.Name = "labelSourceHeader";
            this.labelSourceHeader.Size = new System.Drawing.Size(58, 13);
            this.labelSourceHeader.TabIndex = 0;
            this.labelSourceHeader.Text = "Save from:";
            // 
            // linkSource
            // 
            this.linkSource.AutoEllipsis = true;
            this.linkSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkSource.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkSource.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(61)))), ((int)(((byte)(178)))));
            this.linkSource.Location = new System.Drawing.Point(98, 18);
            this.linkSource.Name = "linkSource";
            this.linkSource.Size = new System.Drawing.Size(329, 18);
            this.linkSource.TabIndex = 6;
            this.linkSource.TabStop = true;
            this.linkSource.Text = "linkLabel1";
            this.linkSource.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            // 
            // labelClickSave
            // 
            this.labelClickSave.AutoSize = true;
            this.labelClickSave.Location = new System.Drawing.Point(14, 359);
            this.labelClickSave.Name = "labelClickSave";
            this.labelClickSave.Size = new System.Drawing.Size(175, 13);
            this.labelClickSave.TabIndex = 3;
            this.labelClickSave.Text = "Click %% button to start saving files.";
            // 
            // trialWarningControl1
            // 
            this.trialWarningControl1.BackColor = System.Drawing.SystemColors.Info;
            this.trialWarningControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.trialWarningControl1.Location = new System.Drawing.Point(17, 325);
            this.trialWarningControl1.Name = "trialWarningControl1";
            this.trialWarningControl1.Size = new System.Drawing.Size(433, 31);
            this.trialWarningControl1.TabIndex = 4;
            this.trialWarningControl1.Visible = false;
            this.trialWarningControl1.WarningText = "labelWarning";
            // 
            // PageSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.trialWarningControl1);
            this.Controls.Add(this.labelClickSave);
            this.Controls.Add(this.tablePanel);
            this.Controls.Add(this.labelHeader);
            this.Description = "The Wizard is ready to save files from the SharePoint document library.";
            this.Name = "PageSummary";
            this.Title = "Ready to Save";
            this.tablePanel.ResumeLayout(false);
            this.tablePanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
