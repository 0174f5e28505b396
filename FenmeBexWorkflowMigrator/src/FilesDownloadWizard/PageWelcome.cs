/*
 * Welcome page of the files download wizard that describes the source and checks the trial
 * license. The constructor fills the link label from a resource template, naming either the single
 * source list or the number of lists, and marks the site URL as the clickable range, keeping it in
 * the label's Tag. Activated closes the whole wizard when an unlicensed run may not download
 * files, and clicking the link opens the stored URL.
 */
using System;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using PelriRia.ExchangeSearch.Controls;

namespace FenmeBex.WorkflowMigrator.FilesDownloadWizard
{
    public class PageWelcome : WizardPage
    {
        public PageWelcome()
        {
            this.InitializeComponent();
        }

        public PageWelcome(Wizard wizard)
            : base(wizard)
        {
            this.InitializeComponent();

            // The constructor reads SourceSiteUrl and SourceLists from the wizard, so both must be
            // set before this page is created.
            var sourceUrl = this.Wizard.SourceSiteUrl;

            if (this.Wizard.SourceLists.Length == 1)
            {
                var sourceListTitle = this.Wizard.SourceLists[0].Title;
                this.linkLabel.Text = string.Format(Properties.Resources.StrFilesDownloadWelcomeText, sourceListTitle, sourceUrl);
                this.linkLabel.Links.Clear();
                // The link start is the index of "{1}" in the template, shifted by the inserted
                // title's length minus the three characters of "{0}", which holds when "{0}"
                // appears once before "{1}"; for example "{1}" at index 20 and title "Docs" give a
                // start of 20 + 4 - 3 = 21.
                this.linkLabel.Links.Add(Properties.Resources.StrFilesDownloadWelcomeText.IndexOf("{1}") + sourceListTitle.Length - 3, sourceUrl.Length);
                this.linkLabel.Tag = sourceUrl;
            }
            else
            {
                this.linkLabel.Text = string.Format(Properties.Resources.StrFilesDownloadManyWelcomeText, this.Wizard.SourceLists.Length, sourceUrl);
                this.linkLabel.Links.Clear();
                // Same offset rule, with the digit count of the list count in place of the title;
                // three lists add one digit, so the start is the index of "{1}" minus two.
                this.linkLabel.Links.Add(Properties.Resources.StrFilesDownloadManyWelcomeText.IndexOf("{1}") + this.Wizard.SourceLists.Length.ToString().Length - 3, sourceUrl.Length);
                this.linkLabel.Tag = sourceUrl;
            }
        }

        public new Wizard Wizard => (Wizard)base.Wizard;

        public override void Activated()
        {
            base.Activated();
            if (!this.Wizard.IsLicensed)
            {
                if (!TrialLimitations.EnableFilesDownload)
                {
                    var dialog = new TrialWarningDialog(string.Format(Properties.Resources.StrTrialFilesDownloadDisabled, Globals.ProductName));
                    dialog.ShowDialog();
                    // ShowCancelMessage is cleared before Close so the forced close runs with that
                    // flag off.
                    this.Wizard.ShowCancelMessage = false;
                    this.Wizard.Close();
                }
            }
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.linkLabel.Tag == null)
            {
                return;
            }
            try
            {
                // Any exception from opening the URL is discarded, leaving the page as it was.
                Interop.OpenUrl(this.Handle, (string)this.linkLabel.Tag);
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
        private System.Windows.Forms.LinkLabel linkLabel;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // linkLabel
            // 
            this.linkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel.AutoEllipsis = true;
            this.linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(61)))), ((int)(((byte)(178)))));
            this.linkLabel.Location = new System.Drawing.Point(14, 4);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(436, 341);
            this.linkLabel.TabIndex = 0;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = "linkLabel1";
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // PageWelcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkLabel);
            this.Description = "This wizard will help you download files from the SharePoint document library to" +
    " disk.";
            this.Name = "PageWelcome";
            this.Title = "Welcome";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
