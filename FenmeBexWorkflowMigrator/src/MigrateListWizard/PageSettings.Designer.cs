namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
  partial class PageSettings
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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

    #region Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.panelRefreshStatus = new System.Windows.Forms.Panel();
      this.labelRefreshingLists = new System.Windows.Forms.Label();
      this.backgroundWorkerRefresh = new System.ComponentModel.BackgroundWorker();
      this.panelControls = new System.Windows.Forms.Panel();
      this.checkCopyFileVersionHistory = new System.Windows.Forms.CheckBox();
      this.panelFoldersToCopy = new System.Windows.Forms.Panel();
      this.buttonBrowseSourceFolders = new System.Windows.Forms.Button();
      this.textSourceFolders = new System.Windows.Forms.TextBox();
      this.labelSourceFolders = new System.Windows.Forms.Label();
      this.checkCopySpecifiedFolders = new System.Windows.Forms.CheckBox();
      this.checkCopyViews = new System.Windows.Forms.CheckBox();
      this.checkCopyAttachments = new System.Windows.Forms.CheckBox();
      this.checkCopyReusableWorkflows = new System.Windows.Forms.CheckBox();
      this.checkCopyPermissions = new System.Windows.Forms.CheckBox();
      this.checkCopyLookupLists = new System.Windows.Forms.CheckBox();
      this.checkCopyListWorkflows = new System.Windows.Forms.CheckBox();
      this.checkCopyContentTypes = new System.Windows.Forms.CheckBox();
      this.checkCopyListItems = new System.Windows.Forms.CheckBox();
      this.textListTitle = new System.Windows.Forms.TextBox();
      this.labelListTitle = new System.Windows.Forms.Label();
      this.bwListDependencies = new System.ComponentModel.BackgroundWorker();
      this.panelRefreshStatus.SuspendLayout();
      this.panelControls.SuspendLayout();
      this.panelFoldersToCopy.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelRefreshStatus
      // 
      this.panelRefreshStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.panelRefreshStatus.Controls.Add(this.labelRefreshingLists);
      this.panelRefreshStatus.Location = new System.Drawing.Point(23, 347);
      this.panelRefreshStatus.Name = "panelRefreshStatus";
      this.panelRefreshStatus.Size = new System.Drawing.Size(404, 22);
      this.panelRefreshStatus.TabIndex = 9;
      this.panelRefreshStatus.Visible = false;
      // 
      // labelRefreshingLists
      // 
      this.labelRefreshingLists.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labelRefreshingLists.BackColor = System.Drawing.SystemColors.Info;
      this.labelRefreshingLists.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.labelRefreshingLists.Location = new System.Drawing.Point(0, 0);
      this.labelRefreshingLists.Name = "labelRefreshingLists";
      this.labelRefreshingLists.Size = new System.Drawing.Size(401, 20);
      this.labelRefreshingLists.TabIndex = 0;
      this.labelRefreshingLists.Text = "Downloading data from the SharePoint website...";
      this.labelRefreshingLists.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // backgroundWorkerRefresh
      // 
      this.backgroundWorkerRefresh.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRefresh_DoWork);
      this.backgroundWorkerRefresh.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRefresh_RunWorkerCompleted);
      // 
      // panelControls
      // 
      this.panelControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.panelControls.Controls.Add(this.checkCopyFileVersionHistory);
      this.panelControls.Controls.Add(this.panelFoldersToCopy);
      this.panelControls.Controls.Add(this.checkCopySpecifiedFolders);
      this.panelControls.Controls.Add(this.checkCopyViews);
      this.panelControls.Controls.Add(this.checkCopyAttachments);
      this.panelControls.Controls.Add(this.checkCopyReusableWorkflows);
      this.panelControls.Controls.Add(this.checkCopyPermissions);
      this.panelControls.Controls.Add(this.checkCopyLookupLists);
      this.panelControls.Controls.Add(this.checkCopyListWorkflows);
      this.panelControls.Controls.Add(this.checkCopyContentTypes);
      this.panelControls.Controls.Add(this.checkCopyListItems);
      this.panelControls.Controls.Add(this.textListTitle);
      this.panelControls.Controls.Add(this.labelListTitle);
      this.panelControls.Location = new System.Drawing.Point(15, 0);
      this.panelControls.Name = "panelControls";
      this.panelControls.Size = new System.Drawing.Size(430, 338);
      this.panelControls.TabIndex = 10;
      // 
      // checkCopyFileVersionHistory
      // 
      this.checkCopyFileVersionHistory.AutoSize = true;
      this.checkCopyFileVersionHistory.Location = new System.Drawing.Point(25, 64);
      this.checkCopyFileVersionHistory.Name = "checkCopyFileVersionHistory";
      this.checkCopyFileVersionHistory.Size = new System.Drawing.Size(170, 17);
      this.checkCopyFileVersionHistory.TabIndex = 10;
      this.checkCopyFileVersionHistory.Text = "Copy document version history";
      this.checkCopyFileVersionHistory.UseVisualStyleBackColor = true;
      this.checkCopyFileVersionHistory.Visible = false;
      // 
      // panelFoldersToCopy
      // 
      this.panelFoldersToCopy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.panelFoldersToCopy.Controls.Add(this.buttonBrowseSourceFolders);
      this.panelFoldersToCopy.Controls.Add(this.textSourceFolders);
      this.panelFoldersToCopy.Controls.Add(this.labelSourceFolders);
      this.panelFoldersToCopy.Enabled = false;
      this.panelFoldersToCopy.Location = new System.Drawing.Point(25, 225);
      this.panelFoldersToCopy.Name = "panelFoldersToCopy";
      this.panelFoldersToCopy.Size = new System.Drawing.Size(402, 21);
      this.panelFoldersToCopy.TabIndex = 9;
      // 
      // buttonBrowseSourceFolders
      // 
      this.buttonBrowseSourceFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonBrowseSourceFolders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.buttonBrowseSourceFolders.Location = new System.Drawing.Point(375, 0);
      this.buttonBrowseSourceFolders.Name = "buttonBrowseSourceFolders";
      this.buttonBrowseSourceFolders.Size = new System.Drawing.Size(28, 22);
      this.buttonBrowseSourceFolders.TabIndex = 5;
      this.buttonBrowseSourceFolders.Text = "...";
      this.buttonBrowseSourceFolders.UseVisualStyleBackColor = true;
      this.buttonBrowseSourceFolders.Click += new System.EventHandler(this.buttonBrowseSourceFolders_Click);
      // 
      // textSourceFolders
      // 
      this.textSourceFolders.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textSourceFolders.Location = new System.Drawing.Point(48, 1);
      this.textSourceFolders.Name = "textSourceFolders";
      this.textSourceFolders.Size = new System.Drawing.Size(323, 20);
      this.textSourceFolders.TabIndex = 4;
      // 
      // labelSourceFolders
      // 
      this.labelSourceFolders.AutoSize = true;
      this.labelSourceFolders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.labelSourceFolders.Location = new System.Drawing.Point(-2, 4);
      this.labelSourceFolders.Name = "labelSourceFolders";
      this.labelSourceFolders.Size = new System.Drawing.Size(44, 13);
      this.labelSourceFolders.TabIndex = 3;
      this.labelSourceFolders.Text = "Folders:";
      // 
      // checkCopySpecifiedFolders
      // 
      this.checkCopySpecifiedFolders.AutoSize = true;
      this.checkCopySpecifiedFolders.Location = new System.Drawing.Point(6, 202);
      this.checkCopySpecifiedFolders.Name = "checkCopySpecifiedFolders";
      this.checkCopySpecifiedFolders.Size = new System.Drawing.Size(213, 17);
      this.checkCopySpecifiedFolders.TabIndex = 8;
      this.checkCopySpecifiedFolders.Text = "Copy files only from the specified folders";
      this.checkCopySpecifiedFolders.UseVisualStyleBackColor = true;
      this.checkCopySpecifiedFolders.CheckedChanged += new System.EventHandler(this.checkCopySpecifiedFolders_CheckedChanged);
      this.checkCopySpecifiedFolders.VisibleChanged += new System.EventHandler(this.checkCopySpecifiedFolders_VisibleChanged);
      // 
      // checkCopyViews
      // 
      this.checkCopyViews.AutoSize = true;
      this.checkCopyViews.Location = new System.Drawing.Point(8, 318);
      this.checkCopyViews.Name = "checkCopyViews";
      this.checkCopyViews.Size = new System.Drawing.Size(108, 17);
      this.checkCopyViews.TabIndex = 7;
      this.checkCopyViews.Text = "Copy View pages";
      this.checkCopyViews.UseVisualStyleBackColor = true;
      this.checkCopyViews.Visible = false;
      // 
      // checkCopyAttachments
      // 
      this.checkCopyAttachments.AutoSize = true;
      this.checkCopyAttachments.Location = new System.Drawing.Point(25, 64);
      this.checkCopyAttachments.Name = "checkCopyAttachments";
      this.checkCopyAttachments.Size = new System.Drawing.Size(148, 17);
      this.checkCopyAttachments.TabIndex = 3;
      this.checkCopyAttachments.Text = "Copy list item attachments";
      this.checkCopyAttachments.UseVisualStyleBackColor = true;
      // 
      // checkCopyReusableWorkflows
      // 
      this.checkCopyReusableWorkflows.AutoSize = true;
      this.checkCopyReusableWorkflows.Location = new System.Drawing.Point(6, 179);
      this.checkCopyReusableWorkflows.Name = "checkCopyReusableWorkflows";
      this.checkCopyReusableWorkflows.Size = new System.Drawing.Size(197, 17);
      this.checkCopyReusableWorkflows.TabIndex = 6;
      this.checkCopyReusableWorkflows.Text = "Copy associated reusable workflows";
      this.checkCopyReusableWorkflows.UseVisualStyleBackColor = true;
      this.checkCopyReusableWorkflows.CheckedChanged += new System.EventHandler(this.checkCopyReusableWorkflows_CheckedChanged);
      // 
      // checkCopyPermissions
      // 
      this.checkCopyPermissions.AutoSize = true;
      this.checkCopyPermissions.Location = new System.Drawing.Point(6, 87);
      this.checkCopyPermissions.Name = "checkCopyPermissions";
      this.checkCopyPermissions.Size = new System.Drawing.Size(107, 17);
      this.checkCopyPermissions.TabIndex = 5;
      this.checkCopyPermissions.Text = "Copy permissions";
      this.checkCopyPermissions.UseVisualStyleBackColor = true;
      // 
      // checkCopyLookupLists
      // 
      this.checkCopyLookupLists.AutoSize = true;
      this.checkCopyLookupLists.Location = new System.Drawing.Point(6, 110);
      this.checkCopyLookupLists.Name = "checkCopyLookupLists";
      this.checkCopyLookupLists.Size = new System.Drawing.Size(159, 17);
      this.checkCopyLookupLists.TabIndex = 5;
      this.checkCopyLookupLists.Text = "Copy associated lookup lists";
      this.checkCopyLookupLists.UseVisualStyleBackColor = true;
      // 
      // checkCopyListWorkflows
      // 
      this.checkCopyListWorkflows.AutoSize = true;
      this.checkCopyListWorkflows.Location = new System.Drawing.Point(6, 156);
      this.checkCopyListWorkflows.Name = "checkCopyListWorkflows";
      this.checkCopyListWorkflows.Size = new System.Drawing.Size(169, 17);
      this.checkCopyListWorkflows.TabIndex = 5;
      this.checkCopyListWorkflows.Text = "Copy associated list workflows";
      this.checkCopyListWorkflows.UseVisualStyleBackColor = true;
      this.checkCopyListWorkflows.CheckedChanged += new System.EventHandler(this.checkCopyListWorkflows_CheckedChanged);
      // 
      // checkCopyContentTypes
      // 
      this.checkCopyContentTypes.AutoSize = true;
      this.checkCopyContentTypes.Location = new System.Drawing.Point(6, 133);
      this.checkCopyContentTypes.Name = "checkCopyContentTypes";
      this.checkCopyContentTypes.Size = new System.Drawing.Size(171, 17);
      this.checkCopyContentTypes.TabIndex = 4;
      this.checkCopyContentTypes.Text = "Copy associated content types";
      this.checkCopyContentTypes.UseVisualStyleBackColor = true;
      // 
      // checkCopyListItems
      // 
      this.checkCopyListItems.AutoSize = true;
      this.checkCopyListItems.Location = new System.Drawing.Point(6, 41);
      this.checkCopyListItems.Name = "checkCopyListItems";
      this.checkCopyListItems.Size = new System.Drawing.Size(92, 17);
      this.checkCopyListItems.TabIndex = 2;
      this.checkCopyListItems.Text = "Copy list items";
      this.checkCopyListItems.UseVisualStyleBackColor = true;
      this.checkCopyListItems.CheckedChanged += new System.EventHandler(this.checkCopyListItems_CheckedChanged);
      // 
      // textListTitle
      // 
      this.textListTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textListTitle.Location = new System.Drawing.Point(54, 0);
      this.textListTitle.MaxLength = 255;
      this.textListTitle.Name = "textListTitle";
      this.textListTitle.Size = new System.Drawing.Size(362, 20);
      this.textListTitle.TabIndex = 1;
      this.textListTitle.TextChanged += new System.EventHandler(this.textListTitle_TextChanged);
      // 
      // labelListTitle
      // 
      this.labelListTitle.AutoSize = true;
      this.labelListTitle.Location = new System.Drawing.Point(3, 3);
      this.labelListTitle.Name = "labelListTitle";
      this.labelListTitle.Size = new System.Drawing.Size(45, 13);
      this.labelListTitle.TabIndex = 0;
      this.labelListTitle.Text = "List title:";
      // 
      // bwListDependencies
      // 
      this.bwListDependencies.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwListDependencies_DoWork);
      this.bwListDependencies.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwListDependencies_RunWorkerCompleted);
      // 
      // PageSettings
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panelControls);
      this.Controls.Add(this.panelRefreshStatus);
      this.Description = "Select list migration options. You\'ll be asked to choose an action if the list w" +
    "ith the same name is already exists on the target site.";
      this.Name = "PageSettings";
      this.Title = "Options";
      this.panelRefreshStatus.ResumeLayout(false);
      this.panelControls.ResumeLayout(false);
      this.panelControls.PerformLayout();
      this.panelFoldersToCopy.ResumeLayout(false);
      this.panelFoldersToCopy.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Panel panelRefreshStatus;
    private System.Windows.Forms.Label labelRefreshingLists;
    private System.ComponentModel.BackgroundWorker backgroundWorkerRefresh;
    private System.Windows.Forms.Panel panelControls;
    private System.Windows.Forms.CheckBox checkCopyAttachments;
    private System.Windows.Forms.CheckBox checkCopyReusableWorkflows;
    private System.Windows.Forms.CheckBox checkCopyListWorkflows;
    private System.Windows.Forms.CheckBox checkCopyContentTypes;
    private System.Windows.Forms.CheckBox checkCopyListItems;
    private System.Windows.Forms.TextBox textListTitle;
    private System.Windows.Forms.Label labelListTitle;
    private System.Windows.Forms.CheckBox checkCopyViews;
    private System.Windows.Forms.CheckBox checkCopyLookupLists;
    private System.ComponentModel.BackgroundWorker bwListDependencies;
    private System.Windows.Forms.CheckBox checkCopySpecifiedFolders;
    private System.Windows.Forms.Panel panelFoldersToCopy;
    private System.Windows.Forms.Button buttonBrowseSourceFolders;
    private System.Windows.Forms.TextBox textSourceFolders;
    private System.Windows.Forms.Label labelSourceFolders;
    private System.Windows.Forms.CheckBox checkCopyFileVersionHistory;
    private System.Windows.Forms.CheckBox checkCopyPermissions;
  }
}
