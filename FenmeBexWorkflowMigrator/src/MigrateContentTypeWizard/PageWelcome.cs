/*
 * Fills the welcome page once, in the constructor, from the wizard's state: upload mode names the
 * target site, while migrate mode names the first item or the item count, plus the source. Where a
 * URL is shown, it is marked as a link range and stored in Tag, and clicking the link opens that
 * URL.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Web.Wizard;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.MigrateContentTypeWizard
{
    public class PageWelcome : PageBase
    {
        private IContainer components;
        private Label labelWelcome;
        private LinkLabel linkLabel;

        public PageWelcome()
            : base()
        {
            InitializeComponent();
        }

        public PageWelcome(Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();

            // Upload mode links the target site URL instead of the source and skips the migrate
            // text below.
            if (Wizard.IsUploadWizard)
            {
                // The lower-cased type name is used both inside sentences and to shift the link
                // start below.
                string contentType = Resources.StrContentType.ToLower();
                Wizard.Text = string.Format(Resources.StrItemUploadWizard, Resources.StrContentType);
                Description = string.Format(Resources.StrItemUploadWizardWelcomeDesc, contentType);
                labelWelcome.Text = Resources.StrContentTypeUploadWelcomeText;
                // A null URL is treated as empty, and then no link is added.
                String siteUrl = Wizard.TargetSiteUrl != null ? Wizard.TargetSiteUrl : String.Empty;
                // Replace collapses doubled spaces in the formatted text, such as those an empty
                // argument leaves behind.
                linkLabel.Text = String.Format(Resources.StrItemUploadWizardWelcome, contentType, siteUrl).Replace("  ", " ");
                linkLabel.Links.Clear();
                if (!String.IsNullOrEmpty(siteUrl))
                {
                    linkLabel.Tag = siteUrl;
                    // Link start is the "{1}" index shifted by the inserted type name minus the 3
                    // chars of "{0}". With "Upload {0} to {1}" and "content type": 14 + 12 - 3 =
                    // 23. This requires "{0}" to appear once, before "{1}".
                    linkLabel.Links.Add(Resources.StrItemUploadWizardWelcome.IndexOf("{1}") + contentType.Length - 3, siteUrl.Length);
                }
                return;
            }

            // Items[0] is read whenever Items is set, so a non-null Items must not be empty.
            bool migratedFromURL = Wizard.Items != null && Wizard.Items[0].Context != null;
            string siteURL = Wizard.Source;
            // With one item this reads as the type name and the quoted title; without Items it is
            // just the type name.
            string description = Wizard.Items != null ? Resources.StrContentType.ToLower() + " \"" + Wizard.Items[0].Title + "\"" : Resources.StrContentType;
            if (Wizard.Items != null && Wizard.Items.Length > 1)
            {
                // With several items the count replaces the title, e.g. "3 content types".
                description = Wizard.Items.Length.ToString() + " " + Resources.StrContentTypes.ToLower();
            }
            linkLabel.Text = String.Format(Resources.StrMigrateWizardWelcome, description, siteURL);
            linkLabel.Links.Clear();
            // The link covers the URL's characters just before the last character; for example, a
            // text length of 40 and a 20-char URL give start 40 - 20 - 1 = 19. This requires the
            // format to end with {1} followed by one more character.
            if (migratedFromURL)
                linkLabel.Links.Add(linkLabel.Text.Length - siteURL.Length - 1, siteURL.Length);
            // Tag is set even without a link, but LinkClicked only fires for a link range.
            linkLabel.Tag = siteURL;
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any failure to open the URL is swallowed so a click never throws from the page.
                Interop.OpenUrl(Handle, (string)(linkLabel.Tag));
            }
            catch { }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageWelcome));
            this.labelWelcome = new System.Windows.Forms.Label();
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelWelcome
            // 
            this.labelWelcome.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWelcome.Location = new System.Drawing.Point(17, 42);
            this.labelWelcome.Name = "labelWelcome";
            this.labelWelcome.Size = new System.Drawing.Size(403, 237);
            this.labelWelcome.TabIndex = 2;
            this.labelWelcome.Text = resources.GetString("labelWelcome.Text");
            // 
            // linkLabel
            // 
            this.linkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel.AutoEllipsis = true;
            this.linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(61)))), ((int)(((byte)(178)))));
            this.linkLabel.Location = new System.Drawing.Point(17, 4);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(403, 38);
            this.linkLabel.TabIndex = 3;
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
            this.Description = "This Wizard will help you to migrate content types to another site.";
            this.Name = "PageWelcome";
            this.Title = "Welcome";
            this.ResumeLayout(false);
        }
    }
}
