/*
 * Welcome page of the list migration wizard, with texts filled in from the wizard's mode. In
 * upload mode it names the target site and makes only the URL part of the link label clickable. In
 * copy mode it names the selected list or gives the number of lists, and it links the source when
 * the first list has a context. Activated closes the wizard with a trial warning when the wizard
 * is unlicensed and trial list migration is disabled. Clicking the link opens the URL stored in
 * the label's Tag.
 */
using System;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
    /// <summary>
    /// PageWelcome of list migration wizard
    /// </summary>
    public class PageWelcome : PageBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label labelWelcome;
        private System.Windows.Forms.LinkLabel linkLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageWelcome"/> class.
        /// </summary>
        public PageWelcome()
        {
            // Designer constructor: the texts keep their design-time values.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageWelcome"/> class.
        /// </summary>
        /// <param name="wizard">The wizard.</param>
        public PageWelcome(Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();

            if (this.Wizard.IsUploadWizard)
            {
                // upload wizard
                var objName = Properties.Resources.StrList.ToLower();
                this.Wizard.Text = string.Format(Properties.Resources.StrItemUploadWizard, Properties.Resources.StrList);
                this.Description = string.Format(Properties.Resources.StrItemUploadWizardWelcomeDesc, objName);
                labelWelcome.Text = Properties.Resources.StrListUploadWelcomeText;

                var url = this.Wizard.TargetSiteUrl != null ? this.Wizard.TargetSiteUrl : string.Empty;
                // Replace collapses double spaces, such as may be left when an empty URL is
                // inserted.
                linkLabel.Text = string.Format(Properties.Resources.StrItemUploadWizardWelcome, objName, url).Replace("  ", " ");
                // A LinkLabel starts with one link covering its whole text; clearing it leaves
                // only the range added below clickable.
                linkLabel.Links.Clear();

                if (!string.IsNullOrEmpty(url))
                {
                    linkLabel.Tag = url;
                    // The start is the index of "{1}" in the template, shifted by objName.Length -
                    // 3 because the three-character "{0}" before it becomes objName. For example,
                    // with "Upload {0} to {1}" and objName "list", the start is 14 + 4 - 3 = 15,
                    // which is the length of "Upload list to ".
                    linkLabel.Links.Add(Properties.Resources.StrItemUploadWizardWelcome.IndexOf("{1}") + objName.Length - 3, url.Length);
                }
            }
            else
            {
                // copy lists wizard
                var fromServer = this.Wizard.ListItems != null && this.Wizard.ListItems[0].Context != null;

                // Without a source name, the file resource text is shown as the source.
                var from = this.Wizard.Source != null ? this.Wizard.Source : Properties.Resources.StrFile;
                string listsText = Properties.Resources.StrList.ToLower() + " \"" + this.Wizard.ListItems[0].Title + "\"";
                // With more than one list, the text becomes the count and the lowercased plural
                // resource, for example "3 " followed by that word.
                if (this.Wizard.ListItems.Length > 1)
                {
                    listsText = this.Wizard.ListItems.Length.ToString() + " " + Properties.Resources.StrLists.ToLower();
                }

                linkLabel.Text = string.Format(Properties.Resources.StrMigrateWizardWelcome, listsText, from);
                linkLabel.Links.Clear();

                if (fromServer)
                {
                    // create a link on source site
                    linkLabel.Links.Add(linkLabel.Text.Length - from.Length - 1, from.Length);
                    linkLabel.Tag = from;
                }
            }
        }

        /// <summary>
        /// Activation of page
        /// </summary>
        public override void Activated()
        {
            base.Activated();

            // Unlicensed use with trial list migration disabled shows the warning and closes the
            // wizard at once.
            if ((!this.Wizard.IsLicensed) && (!TrialLimitations.EnableListMigration))
            {
                var warningDlg = new WorkflowMigrator.MigrateWizard.TrialWarningDialog(
                    string.Format(Properties.Resources.StrTrialListDisabled, Globals.ProductName));
                warningDlg.ShowDialog();
                // Suppresses the wizard's cancel message for this close.
                this.Wizard.ShowCancelMessage = false;
                this.Wizard.Close();
            }
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Tag is null when no link was added, for example when the URL is empty or the source
            // is a file.
            if (linkLabel.Tag == null)
            {
                return;
            }

            // Errors from opening the URL are ignored, and the page stays as it is.
            try
            {
                Interop.OpenUrl(this.Handle, (string)linkLabel.Tag);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageWelcome));
            this.labelWelcome = new System.Windows.Forms.Label();
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelWelcome
            // 
            this.labelWelcome.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelWelcome.Location = new System.Drawing.Point(17, 40);
            this.labelWelcome.Name = "labelWelcome";
            this.labelWelcome.Size = new System.Drawing.Size(403, 237);
            this.labelWelcome.TabIndex = 1;
            this.labelWelcome.Text = resources.GetString("labelWelcome.Text");
            // 
            // linkLabel
            // 
            this.linkLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.linkLabel.AutoEllipsis = true;
            this.linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel.LinkColor = System.Drawing.Color.FromArgb(0, 61, 178);
            this.linkLabel.Location = new System.Drawing.Point(17, 4);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(403, 38);
            this.linkLabel.TabIndex = 2;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = "linkLabel1";
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // PageWelcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkLabel);
            this.Controls.Add(this.labelWelcome);
            this.Description = "This Wizard will help you to migrate lists with all list items, item attachments, documents and subfolders to another site.";
            this.Name = "PageWelcome";
            this.Title = "Welcome";
            this.ResumeLayout(false);
        }
    }
}
