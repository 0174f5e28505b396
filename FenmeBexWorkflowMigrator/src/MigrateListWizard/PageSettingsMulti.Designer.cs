namespace FenmeBex.WorkflowMigrator.MigrateListWizard {
    partial class PageSettingsMulti {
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
            this.backgroundWorkerRefresh = new System.ComponentModel.BackgroundWorker();
            this.panelControls = new System.Windows.Forms.Panel();
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.columnListTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnCopyItems = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnCopyAttachments = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnCopyPermissions = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnCopyLookupLists = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnCopyContentTypes = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnCopyViews = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnCopyListWorkflows = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnCopyReusableWorkflow = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.panelRefreshStatus = new System.Windows.Forms.Panel();
            this.labelRefreshingLists = new System.Windows.Forms.Label();
            this.bwListDependencies = new System.ComponentModel.BackgroundWorker();
            this.panelControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.panelRefreshStatus.SuspendLayout();
            this.SuspendLayout();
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
            this.panelControls.Controls.Add(this.dataGrid);
            this.panelControls.Location = new System.Drawing.Point(20, 6);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(430, 366);
            this.panelControls.TabIndex = 12;
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.AllowUserToResizeRows = false;
            this.dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnListTitle,
            this.columnCopyItems,
            this.columnCopyAttachments,
            this.columnCopyPermissions,
            this.columnCopyLookupLists,
            this.columnCopyContentTypes,
            this.columnCopyViews,
            this.columnCopyListWorkflows,
            this.columnCopyReusableWorkflow});
            this.dataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGrid.Location = new System.Drawing.Point(0, 0);
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.Size = new System.Drawing.Size(430, 366);
            this.dataGrid.TabIndex = 0;
            this.dataGrid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGrid_CellBeginEdit);
            this.dataGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellValueChanged);
            this.dataGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGrid_CurrentCellDirtyStateChanged);
            // 
            // columnListTitle
            // 
            this.columnListTitle.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnListTitle.HeaderText = "List Title";
            this.columnListTitle.Name = "columnListTitle";
            this.columnListTitle.Width = 71;
            // 
            // columnCopyItems
            // 
            this.columnCopyItems.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnCopyItems.HeaderText = "Copy Items";
            this.columnCopyItems.Name = "columnCopyItems";
            this.columnCopyItems.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.columnCopyItems.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.columnCopyItems.Width = 84;
            // 
            // columnCopyAttachments
            // 
            this.columnCopyAttachments.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnCopyAttachments.HeaderText = "Copy Attachments";
            this.columnCopyAttachments.Name = "columnCopyAttachments";
            this.columnCopyAttachments.Width = 89;
            // 
            // columnCopyPermissions
            // 
            this.columnCopyPermissions.HeaderText = "Copy Permissions";
            this.columnCopyPermissions.Name = "columnCopyPermissions";
            this.columnCopyPermissions.Width = 90;
            // 
            // columnCopyLookupLists
            // 
            this.columnCopyLookupLists.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnCopyLookupLists.HeaderText = "Copy Lookup Lists";
            this.columnCopyLookupLists.Name = "columnCopyLookupLists";
            this.columnCopyLookupLists.Width = 90;
            // 
            // columnCopyContentTypes
            // 
            this.columnCopyContentTypes.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnCopyContentTypes.HeaderText = "Copy Content Types";
            this.columnCopyContentTypes.Name = "columnCopyContentTypes";
            this.columnCopyContentTypes.Width = 98;
            // 
            // columnCopyViews
            // 
            this.columnCopyViews.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnCopyViews.HeaderText = "Copy Views";
            this.columnCopyViews.Name = "columnCopyViews";
            this.columnCopyViews.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.columnCopyViews.Width = 61;
            // 
            // columnCopyListWorkflows
            // 
            this.columnCopyListWorkflows.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnCopyListWorkflows.HeaderText = "Copy List Workflows";
            this.columnCopyListWorkflows.Name = "columnCopyListWorkflows";
            this.columnCopyListWorkflows.Width = 98;
            // 
            // columnCopyReusableWorkflow
            // 
            this.columnCopyReusableWorkflow.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnCopyReusableWorkflow.HeaderText = "Copy Reusable Workflows";
            this.columnCopyReusableWorkflow.Name = "columnCopyReusableWorkflow";
            this.columnCopyReusableWorkflow.Width = 124;
            // 
            // panelRefreshStatus
            // 
            this.panelRefreshStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelRefreshStatus.Controls.Add(this.labelRefreshingLists);
            this.panelRefreshStatus.Location = new System.Drawing.Point(33, 349);
            this.panelRefreshStatus.Name = "panelRefreshStatus";
            this.panelRefreshStatus.Size = new System.Drawing.Size(404, 22);
            this.panelRefreshStatus.TabIndex = 11;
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
            // bwListDependencies
            // 
            this.bwListDependencies.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwListDependencies_DoWork);
            this.bwListDependencies.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwListDependencies_RunWorkerCompleted);
            // 
            // PageSettingsMulti
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRefreshStatus);
            this.Controls.Add(this.panelControls);
            this.Description = "Select list migration options. You\'ll be asked to choose an action if the list wi" +
    "th the same name is already exists on the target site.";
            this.Name = "PageSettingsMulti";
            this.Title = "Options";
            this.panelControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.panelRefreshStatus.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.BackgroundWorker backgroundWorkerRefresh;
        private System.Windows.Forms.Panel panelControls;
        private System.Windows.Forms.Panel panelRefreshStatus;
        private System.Windows.Forms.Label labelRefreshingLists;
        private System.Windows.Forms.DataGridView dataGrid;
        private System.ComponentModel.BackgroundWorker bwListDependencies;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnListTitle;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnCopyItems;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnCopyAttachments;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnCopyPermissions;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnCopyLookupLists;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnCopyContentTypes;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnCopyViews;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnCopyListWorkflows;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnCopyReusableWorkflow;
    }
}
