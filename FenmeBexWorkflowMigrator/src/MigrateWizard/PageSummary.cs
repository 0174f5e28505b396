/*
 * Summary page shown just before the run. It lists the summary items with their icons, shows the
 * source and the target as links, and puts the action word on the Next button while the page is
 * active. The action word is chosen once, in the constructor, from the upload or migrate mode and
 * fills the title, the description and the "%%" and "@@" placeholders of the designer labels.
 * Activated rebuilds everything from the wizard on each visit, so Source and TargetClientContext
 * must already be set by earlier pages. Both links share one click handler that opens the URL in
 * their Tag.
 */
using ComponentOwl.BetterListView;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.MigrateWizard
{
	public class PageSummary : PageBase
	{
		/// <summary>
		/// Holds the upload or migrate word used in every text this page builds.
		/// </summary>
		private readonly string _action;

		private IContainer components;
		private Label labelAboutToMigrate;
		private BetterListView listItems;
		private TableLayoutPanel tableLayoutPanel1;
		private Label labelFromHeader;
		private Label labelToHeader;
		private LinkLabel linkFrom;
		private LinkLabel linkTo;
		private Label labelItemsToMigrate;
		private ColumnHeader columnTitle;
		private BetterListViewColumnHeader columnHeader;
		private Label labelClickMigrate;
		private TrialWarningControl trialWarning;

		/// <summary>
		/// With this constructor SummaryItems and _action stay null.
		/// </summary>
		public PageSummary()
		{
			InitializeComponent();
		}

		/// <summary>
		/// "%%" in the designer labels becomes the action word as is, and "@@" becomes it in lower
		/// case. This works once, because the placeholders are gone after the first replace.
		/// </summary>
		public PageSummary(Wizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			// Other code fills this list through the getter; the private setter keeps the same
			// instance for the page's lifetime.
			SummaryItems = new List<ItemSummary>();

			_action = Wizard.IsUploadWizard ? Resources.StrUpload : Resources.StrMigrate;
			Title = String.Format(Resources.StrMigrateWizardSummary, _action);
			Description = String.Format(Resources.StrMigrateWizardSummaryDesc, _action.ToLower());

			labelClickMigrate.Text = labelClickMigrate.Text.Replace("%%", _action).Replace("@@", _action.ToLower());
			labelFromHeader.Text = labelFromHeader.Text.Replace("%%", _action);
			labelToHeader.Text = labelToHeader.Text.Replace("%%", _action);

		}
		/// <summary>
		/// Forwards PageBase's typed Wizard property without a cast of its own.
		/// </summary>
		public Wizard Wizard { get { return base.Wizard; } }

		public override void Activated()
		{
			base.Activated();

			// One item uses StrItem; zero or several use StrItems.
			var itemWord = Wizard.Items.Length == 1 ? Resources.StrItem : Resources.StrItems;
			// With one item the arguments are 1, StrItem and the lower-case action word.
			labelAboutToMigrate.Text = String.Format(Resources.StrAboutToMigrate, Wizard.Items.Length, itemWord, _action.ToLower());

			// The Next button shows the action word only on this page; Deactivated restores the
			// default text.
			Wizard.NextButtonText = Wizard.IsUploadWizard ? Resources.StrUpload : Resources.StrMigrate;

			// The list is rebuilt on every visit so that returning here does not duplicate rows.
			listItems.Items.Clear();
			foreach (var item in SummaryItems)
			{
				// Each row shows the summary title, with the icon taken from the underlying
				// migration item.
				var li = listItems.Items.Add(item.Title);
				li.Image = item.Item.GetIcon();
			}

			// Text and Tag both come from the connected context, so the target link opens the site
			// the context was made for.
			linkTo.Text = Wizard.TargetClientContext.Url;
			linkTo.Tag = Wizard.TargetClientContext.Url;

			linkFrom.Text = Wizard.Source;

			// Only http sources get a Tag. For file paths the link area is cleared, so the label
			// is not clickable.
			if (Wizard.Source.StartsWith("http", StringComparison.OrdinalIgnoreCase))
				linkFrom.Tag = Wizard.Source;
			else
				linkFrom.Links.Clear();
		}

		/// <summary>
		/// Restores the Next text whichever way the page is left, then lets the base decide whether
		/// leaving is allowed.
		/// </summary>
		public override bool Deactivated()
		{
			Wizard.RestoreNextButtonText();
			return base.Deactivated();
		}


		public List<ItemSummary> SummaryItems { get; private set; }


		/// <summary>
		/// Senders without a string Tag are ignored, and failures from OpenUrl are swallowed so a
		/// click never throws.
		/// </summary>
		private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// linkFrom and linkTo both route here, so the sender picks which URL to open.
			var link = sender as LinkLabel;
			if (link == null)
				return;

			if (link.Tag == null || !(link.Tag is string))
				return;

			try
			{
				Interop.OpenUrl(Handle, (string)link.Tag);
			}
			catch (Exception) { }
		}

		private void PageSummary_Load(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The designer places the hidden warning box over the lower part of the list, whose bottom
		/// is at 85 + 254 = 339, so the list is shortened before the box is shown.
		/// </summary>
		protected void ShowTrialWarning(string message)
		{
			trialWarning.WarningText = message;
			// Ends the list 3 px above the warning box. With the designer layout, 309 - 85 - 3 =
			// 221.
			listItems.Height = trialWarning.Top - listItems.Top - 3;
			trialWarning.Visible = true;
		}

		/// <summary>
		/// Opens modally with the wizard as owner and returns only after the dialog closes.
		/// </summary>
		protected void ShowTrialDialog(string message)
		{
			var dlg = new TrialWarningDialog(message);
			dlg.ShowDialog(Wizard);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The "%%" and "@@" in labelFromHeader, labelToHeader and labelClickMigrate are the
		/// placeholders that the wizard constructor replaces; the other texts are placeholders that
		/// Activated overwrites.
		/// </summary>
		private void InitializeComponent()
		{
			labelAboutToMigrate = new Label();
			listItems = new BetterListView();
			columnHeader = new BetterListViewColumnHeader();
			columnTitle = new ColumnHeader();
			tableLayoutPanel1 = new TableLayoutPanel();
			labelFromHeader = new Label();
			labelToHeader = new Label();
			linkFrom = new LinkLabel();
			linkTo = new LinkLabel();
			labelItemsToMigrate = new Label();
			labelClickMigrate = new Label();
			trialWarning = new TrialWarningControl();
			((ISupportInitialize)listItems).BeginInit();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// labelAboutToMigrate
			// 
			labelAboutToMigrate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			labelAboutToMigrate.AutoEllipsis = true;
			labelAboutToMigrate.Location = new Point(17, 4);
			labelAboutToMigrate.Name = "labelAboutToMigrate";
			labelAboutToMigrate.Size = new Size(433, 18);
			labelAboutToMigrate.TabIndex = 0;
			labelAboutToMigrate.Text = "labelAboutToMigrate";
			// 
			// listItems
			// 
			listItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			listItems.Columns.AddRange(new object[] { columnHeader });
			listItems.GridLines = BetterListViewGridLines.Grid;
			listItems.Location = new Point(19, 85);
			listItems.MultiSelect = false;
			listItems.Name = "listItems";
			listItems.Size = new Size(431, 254);
			listItems.TabIndex = 1;
			// 
			// columnHeader
			// 
			columnHeader.Name = "columnHeader";
			columnHeader.SortMethod = BetterListViewSortMethod.Text;
			columnHeader.Style = BetterListViewColumnHeaderStyle.Clickable;
			columnHeader.Text = "Title";
			columnHeader.Width = 250;
			// 
			// columnTitle
			// 
			columnTitle.Text = "Title";
			columnTitle.Width = 250;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 2;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(labelFromHeader, 0, 0);
			tableLayoutPanel1.Controls.Add(labelToHeader, 0, 1);
			tableLayoutPanel1.Controls.Add(linkFrom, 1, 0);
			tableLayoutPanel1.Controls.Add(linkTo, 1, 1);
			tableLayoutPanel1.Location = new Point(17, 25);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.Size = new Size(433, 39);
			tableLayoutPanel1.TabIndex = 2;
			// 
			// labelFromHeader
			// 
			labelFromHeader.Dock = DockStyle.Fill;
			labelFromHeader.Location = new Point(0, 0);
			labelFromHeader.Margin = new Padding(0, 0, 3, 5);
			labelFromHeader.Name = "labelFromHeader";
			labelFromHeader.Size = new Size(100, 13);
			labelFromHeader.TabIndex = 0;
			labelFromHeader.Text = "%% from:";
			// 
			// labelToHeader
			// 
			labelToHeader.Dock = DockStyle.Fill;
			labelToHeader.Location = new Point(0, 18);
			labelToHeader.Margin = new Padding(0, 0, 3, 5);
			labelToHeader.Name = "labelToHeader";
			labelToHeader.Size = new Size(100, 18);
			labelToHeader.TabIndex = 2;
			labelToHeader.Text = "%% to:";
			// 
			// linkFrom
			// 
			linkFrom.AutoEllipsis = true;
			linkFrom.Dock = DockStyle.Fill;
			linkFrom.LinkBehavior = LinkBehavior.HoverUnderline;
			linkFrom.LinkColor = Color.FromArgb(0, 61, 178);
			linkFrom.Location = new Point(106, 0);
			linkFrom.Name = "linkFrom";
			linkFrom.Size = new Size(324, 18);
			linkFrom.TabIndex = 3;
			linkFrom.TabStop = true;
			linkFrom.Text = "linkFrom";
			linkFrom.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);
			// 
			// linkTo
			// 
			linkTo.AutoEllipsis = true;
			linkTo.Dock = DockStyle.Fill;
			linkTo.LinkBehavior = LinkBehavior.HoverUnderline;
			linkTo.LinkColor = Color.FromArgb(0, 61, 178);
			linkTo.Location = new Point(106, 18);
			linkTo.Name = "linkTo";
			linkTo.Size = new Size(324, 23);
			linkTo.TabIndex = 4;
			linkTo.TabStop = true;
			linkTo.Text = "linkTo";
			linkTo.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);
			// 
			// labelItemsToMigrate
			// 
			labelItemsToMigrate.AutoEllipsis = true;
			labelItemsToMigrate.AutoSize = true;
			labelItemsToMigrate.Location = new Point(17, 69);
			labelItemsToMigrate.Name = "labelItemsToMigrate";
			labelItemsToMigrate.Size = new Size(79, 13);
			labelItemsToMigrate.TabIndex = 3;
			labelItemsToMigrate.Text = "Selected items:";
			// 
			// labelClickMigrate
			// 
			labelClickMigrate.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			labelClickMigrate.AutoEllipsis = true;
			labelClickMigrate.AutoSize = true;
			labelClickMigrate.Location = new Point(17, 347);
			labelClickMigrate.Name = "labelClickMigrate";
			labelClickMigrate.Size = new Size(192, 13);
			labelClickMigrate.TabIndex = 4;
			labelClickMigrate.Text = "Click %% button to @@ selected items.";
			// 
			// trialWarning
			// 
			trialWarning.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			trialWarning.BackColor = SystemColors.Info;
			trialWarning.BorderStyle = BorderStyle.FixedSingle;
			trialWarning.Location = new Point(19, 309);
			trialWarning.Name = "trialWarning";
			trialWarning.Size = new Size(431, 31);
			trialWarning.TabIndex = 5;
			trialWarning.Visible = false;
			trialWarning.WarningText = "Trial warning box";
			// 
			// PageSummary
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(trialWarning);
			Controls.Add(labelClickMigrate);
			Controls.Add(labelItemsToMigrate);
			Controls.Add(tableLayoutPanel1);
			Controls.Add(listItems);
			Controls.Add(labelAboutToMigrate);
			Description = "The Wizard is ready to migrate selected items to the target SharePoint site.";
			Name = "PageSummary";
			Title = "Ready to Migrate";
			Load += new EventHandler(PageSummary_Load);
			((ISupportInitialize)listItems).EndInit();
			tableLayoutPanel1.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
