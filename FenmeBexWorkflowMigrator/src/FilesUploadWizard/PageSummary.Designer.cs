namespace FenmeBex.WorkflowMigrator.FilesUploadWizard {
  partial class PageSummary {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.labelAboutToUpload = new System.Windows.Forms.Label();
      this.tablePanel = new System.Windows.Forms.TableLayoutPanel();
      this.labelSourceHeader = new System.Windows.Forms.Label();
      this.labelTargetSiteHeader = new System.Windows.Forms.Label();
      this.labelSource = new System.Windows.Forms.Label();
      this.linkTargetSite = new System.Windows.Forms.LinkLabel();
      this.labelDocumentLibraryHeader = new System.Windows.Forms.Label();
      this.linkDocumentLibrary = new System.Windows.Forms.LinkLabel();
      this.labelClickUpload = new System.Windows.Forms.Label();
      this.timerFileCount = new System.Windows.Forms.Timer(this.components);
      this.trialWarningControl1 = new FenmeBex.WorkflowMigrator.MigrateWizard.TrialWarningControl();
      this.tablePanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelAboutToUpload
      // 
      this.labelAboutToUpload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labelAboutToUpload.AutoEllipsis = true;
      this.labelAboutToUpload.Location = new System.Drawing.Point(14, 0);
      this.labelAboutToUpload.Name = "labelAboutToUpload";
      this.labelAboutToUpload.Size = new System.Drawing.Size(433, 17);
      this.labelAboutToUpload.TabIndex = 0;
      this.labelAboutToUpload.Text = "You are about to upload 5 files (10.1 MB total) to the SharePoint site.";
      // 
      // tablePanel
      // 
      this.tablePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tablePanel.ColumnCount = 2;
      this.tablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tablePanel.Controls.Add(this.labelSourceHeader, 0, 0);
      this.tablePanel.Controls.Add(this.labelTargetSiteHeader, 0, 1);
      this.tablePanel.Controls.Add(this.labelSource, 1, 0);
      this.tablePanel.Controls.Add(this.linkTargetSite, 1, 1);
      this.tablePanel.Controls.Add(this.labelDocumentLibraryHeader, 0, 2);
      this.tablePanel.Controls.Add(this.linkDocumentLibrary, 1, 2);
      this.tablePanel.Location = new System.Drawing.Point(11, 20);
      this.tablePanel.Name = "tablePanel";
      this.tablePanel.RowCount = 3;
      this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tablePanel.Size = new System.Drawing.Size(430, 67);
      this.tablePanel.TabIndex = 1;
      // 
      // labelSourceHeader
      // 
      this.labelSourceHeader.AutoSize = true;
      this.labelSourceHeader.Location = new System.Drawing.Point(3, 0);
      this.labelSourceHeader.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this.labelSourceHeader.Name = "labelSourceHeader";
      this.labelSourceHeader.Size = new System.Drawing.Size(67, 13);
      this.labelSourceHeader.TabIndex = 0;
      this.labelSourceHeader.Text = "Upload from:";
      // 
      // labelTargetSiteHeader
      // 
      this.labelTargetSiteHeader.AutoSize = true;
      this.labelTargetSiteHeader.Location = new System.Drawing.Point(3, 18);
      this.labelTargetSiteHeader.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this.labelTargetSiteHeader.Name = "labelTargetSiteHeader";
      this.labelTargetSiteHeader.Size = new System.Drawing.Size(56, 13);
      this.labelTargetSiteHeader.TabIndex = 1;
      this.labelTargetSiteHeader.Text = "Upload to:";
      // 
      // labelSource
      // 
      this.labelSource.AutoEllipsis = true;
      this.labelSource.Dock = System.Windows.Forms.DockStyle.Fill;
      this.labelSource.Location = new System.Drawing.Point(98, 0);
      this.labelSource.Name = "labelSource";
      this.labelSource.Size = new System.Drawing.Size(329, 18);
      this.labelSource.TabIndex = 2;
      this.labelSource.Text = "labelSource";
      // 
      // linkTargetSite
      // 
      this.linkTargetSite.AutoEllipsis = true;
      this.linkTargetSite.Dock = System.Windows.Forms.DockStyle.Fill;
      this.linkTargetSite.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
      this.linkTargetSite.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(61)))), ((int)(((byte)(178)))));
      this.linkTargetSite.Location = new System.Drawing.Point(98, 18);
      this.linkTargetSite.Name = "linkTargetSite";
      this.linkTargetSite.Size = new System.Drawing.Size(329, 18);
      this.linkTargetSite.TabIndex = 3;
      this.linkTargetSite.TabStop = true;
      this.linkTargetSite.Text = "linkTargetSite";
      this.linkTargetSite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
      // 
      // labelDocumentLibraryHeader
      // 
      this.labelDocumentLibraryHeader.AutoSize = true;
      this.labelDocumentLibraryHeader.Location = new System.Drawing.Point(3, 36);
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
      this.linkDocumentLibrary.Location = new System.Drawing.Point(98, 36);
      this.linkDocumentLibrary.Name = "linkDocumentLibrary";
      this.linkDocumentLibrary.Size = new System.Drawing.Size(329, 31);
      this.linkDocumentLibrary.TabIndex = 5;
      this.linkDocumentLibrary.TabStop = true;
      this.linkDocumentLibrary.Text = "linkDocumentLibrary";
      this.linkDocumentLibrary.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
      // 
      // labelClickUpload
      // 
      this.labelClickUpload.AutoSize = true;
      this.labelClickUpload.Location = new System.Drawing.Point(8, 359);
      this.labelClickUpload.Name = "labelClickUpload";
      this.labelClickUpload.Size = new System.Drawing.Size(208, 13);
      this.labelClickUpload.TabIndex = 2;
      this.labelClickUpload.Text = "Click Upload button to start uploading files.";
      // 
      // timerFileCount
      // 
      this.timerFileCount.Interval = 2000;
      this.timerFileCount.Tick += new System.EventHandler(this.timerFileCount_Tick);
      // 
      // trialWarningControl1
      // 
      this.trialWarningControl1.BackColor = System.Drawing.SystemColors.Info;
      this.trialWarningControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.trialWarningControl1.Location = new System.Drawing.Point(11, 325);
      this.trialWarningControl1.Name = "trialWarningControl1";
      this.trialWarningControl1.Size = new System.Drawing.Size(439, 31);
      this.trialWarningControl1.TabIndex = 3;
      this.trialWarningControl1.Visible = false;
      this.trialWarningControl1.WarningText = "labelWarning";
      // 
      // PageSummary
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.trialWarningControl1);
      this.Controls.Add(this.labelClickUpload);
      this.Controls.Add(this.tablePanel);
      this.Controls.Add(this.labelAboutToUpload);
      this.Description = "The Wizard is ready to upload files to the SharePoint document library.";
      this.Name = "PageSummary";
      this.Title = "Ready to Upload";
      this.tablePanel.ResumeLayout(false);
      this.tablePanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label labelAboutToUpload;
    private System.Windows.Forms.TableLayoutPanel tablePanel;
    private System.Windows.Forms.Label labelSourceHeader;
    private System.Windows.Forms.Label labelTargetSiteHeader;
    private System.Windows.Forms.Label labelSource;
    private System.Windows.Forms.LinkLabel linkTargetSite;
    private System.Windows.Forms.Label labelClickUpload;
    private System.Windows.Forms.Label labelDocumentLibraryHeader;
    private System.Windows.Forms.LinkLabel linkDocumentLibrary;
    private System.Windows.Forms.Timer timerFileCount;
    private MigrateWizard.TrialWarningControl trialWarningControl1;
  }
}
