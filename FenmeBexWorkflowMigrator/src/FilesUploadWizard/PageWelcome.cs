/*
 * Shows the welcome page of a files-upload wizard, with a link to the wizard's node site URL above
 * a welcome label. The wizard-taking constructor fills the link text from a resource format
 * string, marks the URL's span as the clickable part and stores the URL in the label's Tag. A
 * click opens that URL and ignores any failure. On activation, an unlicensed wizard without the
 * trial upload allowance shows a trial warning and closes.
 */
using System;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using PelriRia.ExchangeSearch.Controls;

namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    public class PageWelcome : WizardPage
    {
        private System.ComponentModel.IContainer components;
        LinkLabel linkLabel;
        Label labelWelcome;

        public PageWelcome()
        {
            InitializeComponent();
        }

        public PageWelcome(Wizard wizard) : base(wizard)
        {
            InitializeComponent();

            var url = this.Wizard.NodeSite.Url;
            linkLabel.Text = string.Format(Resources.StrUploadFilesWizardWelcome, url);
            linkLabel.Links.Clear();
            // The link starts where {0} sits in the format string, which matches the formatted
            // text because everything before it is copied unchanged; for example "Upload to {0}"
            // gives start 10 and a span of url.Length.
            linkLabel.Links.Add(Resources.StrUploadFilesWizardWelcome.IndexOf("{0}"), url.Length);
            linkLabel.Tag = url;
        }

        public Wizard Wizard => base.Wizard as Wizard;

        public override void Activated()
        {
            base.Activated();

            if (!this.Wizard.IsLicensed && !TrialLimitations.EnableFilesUpload)
            {
                var disabled = new TrialWarningDialog(String.Format(Resources.StrTrialFilesUploadDisabled, Globals.ProductName));
                disabled.ShowDialog();
                this.Wizard.ShowCancelMessage = false;
                this.Wizard.Close();
            }
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Tag is null after the parameterless constructor, since only the wizard constructor
            // sets it.
            if (linkLabel.Tag == null)
                return;

            try
            {
                Interop.OpenUrl(base.Handle, (string)linkLabel.Tag);
            }
            catch
            {
               // ignored 
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
     
        private void InitializeComponent()
        {
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.labelWelcome = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // linkLabel
            // 
            this.linkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.linkLabel.AutoEllipsis = true;
            this.linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(61)))), ((int)(((byte)(178)))));
            this.linkLabel.Location = new System.Drawing.Point(14, 4);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(403, 38);
            this.linkLabel.TabIndex = 3;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = "linkLabel1";
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // labelWelcome
            // 
            this.labelWelcome.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWelcome.AutoEllipsis = true;
            this.labelWelcome.Location = new System.Drawing.Point(14, 42);
            this.labelWelcome.Name = "labelWelcome";
            this.labelWelcome.Size = new System.Drawing.Size(403, 313);
            this.labelWelcome.TabIndex = 2;
            // 
            // PageWelcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkLabel);
            this.Controls.Add(this.labelWelcome);
            this.Description = "This wizard will help you upload files or folder into the SharePoint document libr" +
    "ary";
            this.Name = "PageWelcome";
            this.Title = "Welcome";
            this.ResumeLayout(false);

        }

       
    }
}
