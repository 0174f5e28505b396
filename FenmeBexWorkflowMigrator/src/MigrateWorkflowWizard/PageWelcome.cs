/*
 * Welcome page of a wizard that fills its link label, and in upload mode also the wizard title,
 * the description and the welcome text, with either upload or migration wording. It marks the
 * target or source URL as a clickable link and keeps that URL in the label's Tag, which the click
 * handler opens. When the page is activated, an unlicensed wizard without trial permission for
 * workflow migration shows a warning and closes. InitializeComponent must run before the
 * constructor touches the controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FenmeBex.WorkflowMigrator.MigrateWizard;

namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
	/// <summary>
	/// Welcome page that is displayed at wizard start
	/// </summary>
	public class PageWelcome : PageBase
	{
		#region Private Fields
		private IContainer components;
		#endregion

		#region Controls
		private Label labelWelcome;
		private LinkLabel linkLabel;
		#endregion
		#region Constructors
		/// <summary>Standard constructor</summary>
		public PageWelcome()
		{
			InitializeComponent();
		}

		/// <summary>Create page with specified wizard</summary>
		public PageWelcome(Wizard wizard)
			: base(wizard)
		{
			InitializeComponent();
            if (Wizard.IsUploadWizard)
            {
                string strWorkflow = Properties.Resources.StrWorkflow.ToLower();
                this.Wizard.Text = String.Format(Properties.Resources.StrItemUploadWizard, Properties.Resources.StrWorkflow);
                Description = String.Format(Properties.Resources.StrItemUploadWizardWelcomeDesc, strWorkflow);
                labelWelcome.Text = Properties.Resources.StrWorkflowUploadWelcomeText;

                // A null target URL becomes empty, so formatting still works and no link range is
                // added below.
                string url = Wizard.TargetSiteUrl != null ? Wizard.TargetSiteUrl : string.Empty;
                linkLabel.Text = String.Format(Properties.Resources.StrItemUploadWizardWelcome, strWorkflow, url).Replace("  ", " ");
                linkLabel.Links.Clear();
                if (!string.IsNullOrEmpty(url))
                {
                    linkLabel.Tag = url;
                    // The template's "{0}" (three characters) is replaced by strWorkflow, which
                    // shifts "{1}" by strWorkflow.Length - 3. For example, with "{1}" at index 20
                    // and "workflow" (8 characters), the link starts at 25. This assumes "{0}"
                    // precedes "{1}" and that the Replace above removes nothing before the URL.
                    linkLabel.Links.Add(
                                Properties.Resources.StrItemUploadWizardWelcome.IndexOf("{1}") + strWorkflow.Length - 3,
                                url.Length);
                }
            }
            else
            {
                // When Workflows is not null, it must hold at least one package, because index 0 is
                // read without a check.
                bool isFromSite = Wizard.Workflows != null && Wizard.Workflows[0].Context != null;
                string url = Wizard.Source;
                string objName = Wizard.Workflows != null
                    ? Properties.Resources.StrWorkflow.ToLower() + " " + "\"" + Wizard.Workflows[0].Title + "\""
                    : Properties.Resources.StrWorkflow;
                // With more than one package, the quoted title is replaced by a count, for example
                // "3 workflows".
                if (Wizard.Workflows != null && Wizard.Workflows.Length > 1)
                {
                    objName = Wizard.Workflows.Length.ToString() + " " +
                              Properties.Resources.StrWorkflows.ToLower();
                }

                linkLabel.Text = String.Format(Properties.Resources.StrMigrateWizardWelcome, objName, url);
                linkLabel.Links.Clear();
                if (isFromSite)
                {
                    // The URL is taken to be followed by exactly one character at the end of the
                    // formatted text. For example, text length 60 and a URL of length 20 give a
                    // start of 39.
                    linkLabel.Links.Add(linkLabel.Text.Length - url.Length - 1, url.Length);
                }
                // Tag is set even when no link range exists.
                linkLabel.Tag = url;
            }
		}
		#endregion
		#region Event handlers

		private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Any exception from opening the URL is swallowed, so a click never ends the
				// wizard.
				Interop.OpenUrl(Handle, (string) linkLabel.Tag);
			}
			catch
			{
			}
		}

        /// <summary>
        /// Occurs when page has been activated
        /// </summary>
        public override void Activated()
        {
            base.Activated();
            
            if (!Wizard.IsLicensed && !TrialLimitations.EnableWorkflowMigration)
            {
                var trialDialog = new TrialWarningDialog(string.Format(Properties.Resources.StrTrialWorkflowDisabled, Globals.ProductName));
                trialDialog.ShowDialog();
                // The cancel message is switched off before Close, because the wizard is closed
                // here by the license check rather than by the user.
                Wizard.ShowCancelMessage = false;
                Wizard.Close();
            }
        }

		#endregion
		#region Overrides
		/// <summary>Outside resource cleanup</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// The link label sits at the top and the welcome label fills the rest. Description and
		/// Title are defaults; only upload mode overrides Description.
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PageWelcome));
            this.labelWelcome = new System.Windows.Forms.Label();
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelWelcome
            // 
            this.labelWelcome.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWelcome.AutoEllipsis = true;
            this.labelWelcome.Location = new System.Drawing.Point(14, 42);
            this.labelWelcome.Name = "labelWelcome";
            this.labelWelcome.Size = new System.Drawing.Size(403, 313);
            this.labelWelcome.TabIndex = 0;
            this.labelWelcome.Text = resources.GetString("labelWelcome.Text");
            // 
            // linkLabel
            // 
            this.linkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel.AutoEllipsis = true;
            this.linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(61)))), ((int)(((byte)(178)))));
            this.linkLabel.Location = new System.Drawing.Point(14, 4);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(403, 38);
            this.linkLabel.TabIndex = 1;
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
            this.Description = "This Wizard helps you to migrate workflows, associated forms and workflow setting" +
    "s.";
            this.Name = "PageWelcome";
            this.Title = "Welcome";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
