/*
 * Builds the welcome text of the term wizard in one of two modes chosen in the constructor. Upload
 * mode names the target site and makes its address a link. Copy mode names the one selected term
 * set, or a count of them, and their source, and links the source only when the items came from a
 * site. The address to open is kept in the link label's Tag, which the click handler passes to
 * Interop.OpenUrl.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;
using PelriRia.ExchangeSearch.Controls;
using FenmeBex.WorkflowManagement.Activity;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Contracts;
using FenmeBex.WorkflowManagement.Taxonomy;

namespace FenmeBex.WorkflowMigrator.MigrateTermWizard
{
    public class PageWelcome : PageBase
    {
        private IContainer components;
        private LinkLabel linkLabel;
        private Label labelWelcome;

        /// <summary>
        /// Gives only the designer layout: the texts stay as InitializeComponent sets them.
        /// </summary>
        public PageWelcome()
        {
            InitializeComponent();
        }

        public PageWelcome(Wizard wizard)
            : base(wizard)
        {
            // This must run before the mode branch, because it creates linkLabel and labelWelcome,
            // which the branch then writes to.
            InitializeComponent();

            // Upload mode has no source items, so the text names the target site instead of a
            // source.
            if (Wizard.IsUploadWizard)
            {
                // The lower-case word is used inside sentences, while the window title gets the
                // capitalised form.
                var termSetString = Resources.StrTermSet.ToLower();
                Wizard.Text = string.Format(FenmeBex.WorkflowMigrator.Properties.Resources.StrItemUploadWizard, Resources.StrTermSet);
                Description = string.Format(FenmeBex.WorkflowMigrator.Properties.Resources.StrItemUploadWizardWelcomeDesc, termSetString);
                labelWelcome.Text = FenmeBex.WorkflowMigrator.Properties.Resources.StrTermUploadWelcomeText;

                var targetSiteUrl = Wizard.TargetSiteUrl ?? string.Empty;
                // Collapses the double space left when the site address is empty.
                linkLabel.Text = string.Format(FenmeBex.WorkflowMigrator.Properties.Resources.StrItemUploadWizardWelcome, termSetString, targetSiteUrl).Replace("  ", " ");
                // Clearing drops the link that LinkLabel keeps over its whole text by default, so
                // nothing is clickable unless a range is added below.
                linkLabel.Links.Clear();
                if (!string.IsNullOrEmpty(targetSiteUrl))
                {
                    // The Tag is what the click handler opens, so it must match the linked range.
                    linkLabel.Tag = targetSiteUrl;
                    // Link start is the "{1}" position shifted by the inserted term set word minus
                    // the three placeholder characters. For example, "{1}" at 20 with "term set"
                    // (8) gives 25.
                    linkLabel.Links.Add(FenmeBex.WorkflowMigrator.Properties.Resources.StrItemUploadWizardWelcome.IndexOf("{1}")+termSetString.Length-3, targetSiteUrl.Length);
                }
            }
            else
            {
                // Only items loaded from a site have a context; items read from a file get no
                // link.
                var isFromSite = Wizard.Terms != null && Wizard.Terms[0].Context != null;
                // A null Source shows the file word in the text; whether a link appears is decided
                // only by isFromSite.
                var itemSource = Wizard.Source ?? FenmeBex.WorkflowMigrator.Properties.Resources.StrFile;
                // Assumes Terms is non-empty here; one item is named by title, several by count.
                string itemText = Resources.StrTermSet.ToLower() + " \"" + Wizard.Terms[0].Title + "\"";
                // With three items the text becomes "3 term sets" in place of the quoted title.
                if(Wizard.Terms.Length>1)
                     itemText = Wizard.Terms.Length + " " + Resources.StrTermSets.ToLower();

                linkLabel.Text = string.Format(FenmeBex.WorkflowMigrator.Properties.Resources.StrMigrateWizardWelcome, itemText, itemSource);
                linkLabel.Links.Clear();
                if (isFromSite)
                {
                    // Assumes the source is the last thing in the formatted text, followed by one
                    // closing character.
                    linkLabel.Links.Add(linkLabel.Text.Length - itemSource.Length - 1, itemSource.Length);
                    // The Tag is set only here in copy mode, so file-sourced pages keep a null Tag
                    // and clicks do nothing.
                    linkLabel.Tag = itemSource;
                }
            }
         }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A null Tag covers an upload with no site address and copy mode from a file, where no
            // link range exists anyway.
            if (linkLabel.Tag == null)
                return;

            try
            {
                // Failures to open the browser are ignored so a bad address cannot crash the
                // wizard.
                Interop.OpenUrl(Handle, (string)linkLabel.Tag);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base release the page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The link text set here is a placeholder that the wizard constructor replaces, while
        /// Title and Description stay unless upload mode overwrites Description.
        /// </summary>
        private void InitializeComponent()
        {
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.labelWelcome = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // linkLabel
            // 
            this.linkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel.AutoEllipsis = true;
            this.linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel.LinkColor = System.Drawing.Color.FromArgb(0, 61, 178);
            this.linkLabel.Location = new System.Drawing.Point(17, 4);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(403, 38);
            this.linkLabel.TabIndex = 3;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = "linkLabel1";
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // labelWelcome
            // 
            this.labelWelcome.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWelcome.Location = new System.Drawing.Point(17, 44);
            this.labelWelcome.Name = "labelWelcome";
            this.labelWelcome.Size = new System.Drawing.Size(403, 237);
            this.labelWelcome.TabIndex = 4;
            this.labelWelcome.Text = "At the next wizard steps you must specify the target site where you wish to migrate selected items, choose term set that will contain migrated items and specify title for migrated term set.";
            // 
            // PageWelcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelWelcome);
            this.Controls.Add(this.linkLabel);
            this.Description = "This Wizard will help you to migrate SharePoint term sets with all nested items to another site.";
            this.Name = "PageWelcome";
            this.Title = "Welcome";
            this.ResumeLayout(false);
        }
    }
}
