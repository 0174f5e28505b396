namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    partial class FolderSelectDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.folderListControl1 = new FolderListControl();
            this.treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnItems = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonAddFolder = new System.Windows.Forms.Button();
            this.contextMenuNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripItemAddFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripItemRemoveFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.panelLoading = new System.Windows.Forms.Panel();
            this.buttonCancelLoading = new System.Windows.Forms.Button();
            this.progressBarLoading = new System.Windows.Forms.ProgressBar();
            this.labelLoading = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.folderListControl1)).BeginInit();
            this.contextMenuNode.SuspendLayout();
            this.panelLoading.SuspendLayout();
            this.SuspendLayout();
            // 
            // folderListControl1
            // 
            this.folderListControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderListControl1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnName,
            this.treeListColumnItems});
            this.folderListControl1.Enabled = false;
            this.folderListControl1.Location = new System.Drawing.Point(12, 12);
            this.folderListControl1.LookAndFeel.SkinName = "Office 2013";
            this.folderListControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.folderListControl1.Name = "folderListControl1";
            this.folderListControl1.OptionsView.ShowIndicator = false;
            this.folderListControl1.Size = new System.Drawing.Size(639, 477);
            this.folderListControl1.TabIndex = 0;
            this.folderListControl1.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.folderListControl1_FocusedNodeChanged);
            this.folderListControl1.InvalidNodeException += new DevExpress.XtraTreeList.InvalidNodeExceptionEventHandler(this.folderListControl1_InvalidNodeException);
            this.folderListControl1.ValidateNode += new DevExpress.XtraTreeList.ValidateNodeEventHandler(this.folderListControl1_ValidateNode);
            this.folderListControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.folderListControl1_MouseUp);
            // 
            // treeListColumnName
            // 
            this.treeListColumnName.Caption = "Title";
            this.treeListColumnName.FieldName = "Title";
            this.treeListColumnName.MinWidth = 151;
            this.treeListColumnName.Name = "treeListColumnName";
            this.treeListColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumnName.Visible = true;
            this.treeListColumnName.VisibleIndex = 0;
            this.treeListColumnName.Width = 151;
            // 
            // treeListColumnItems
            // 
            this.treeListColumnItems.Caption = global::FenmeBex.WorkflowMigrator.Properties.Resources.StrDirectItemCount;
            this.treeListColumnItems.FieldName = "ItemCount";
            this.treeListColumnItems.MinWidth = 51;
            this.treeListColumnItems.Name = "treeListColumnItems";
            this.treeListColumnItems.OptionsColumn.AllowEdit = false;
            this.treeListColumnItems.OptionsColumn.ReadOnly = true;
            this.treeListColumnItems.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumnItems.Visible = true;
            this.treeListColumnItems.VisibleIndex = 1;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(565, 495);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(86, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(473, 495);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(86, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonAddFolder
            // 
            this.buttonAddFolder.Location = new System.Drawing.Point(12, 495);
            this.buttonAddFolder.Name = "buttonAddFolder";
            this.buttonAddFolder.Size = new System.Drawing.Size(86, 23);
            this.buttonAddFolder.TabIndex = 1;
            this.buttonAddFolder.Text = "&Add folder";
            this.buttonAddFolder.UseVisualStyleBackColor = true;
            this.buttonAddFolder.Click += new System.EventHandler(this.buttonAddFolder_Click);
            // 
            // contextMenuNode
            // 
            this.contextMenuNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripItemAddFolder,
            this.toolStripItemRemoveFolder});
            this.contextMenuNode.Name = "contextMenuNode";
            this.contextMenuNode.Size = new System.Drawing.Size(152, 48);
            // 
            // toolStripItemAddFolder
            // 
            this.toolStripItemAddFolder.Name = "toolStripItemAddFolder";
            this.toolStripItemAddFolder.Size = new System.Drawing.Size(151, 22);
            this.toolStripItemAddFolder.Text = "Add folder";
            this.toolStripItemAddFolder.Click += new System.EventHandler(this.toolStripItemAddFolder_Click);
            // 
            // toolStripItemRemoveFolder
            // 
            this.toolStripItemRemoveFolder.Name = "toolStripItemRemoveFolder";
            this.toolStripItemRemoveFolder.Size = new System.Drawing.Size(151, 22);
            this.toolStripItemRemoveFolder.Text = "Remove folder";
            this.toolStripItemRemoveFolder.Visible = false;
            this.toolStripItemRemoveFolder.Click += new System.EventHandler(this.toolStripItemRemoveFolder_Click);
            // 
            // panelLoading
            // 
            this.panelLoading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelLoading.BackColor = System.Drawing.SystemColors.Info;
            this.panelLoading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelLoading.Controls.Add(this.buttonCancelLoading);
            this.panelLoading.Controls.Add(this.progressBarLoading);
            this.panelLoading.Controls.Add(this.labelLoading);
            this.panelLoading.Location = new System.Drawing.Point(175, 235);
            this.panelLoading.Name = "panelLoading";
            this.panelLoading.Size = new System.Drawing.Size(313, 61);
            this.panelLoading.TabIndex = 9;
            this.panelLoading.Visible = false;
            // 
            // buttonCancelLoading
            // 
            this.buttonCancelLoading.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonCancelLoading.Location = new System.Drawing.Point(119, 34);
            this.buttonCancelLoading.Name = "buttonCancelLoading";
            this.buttonCancelLoading.Size = new System.Drawing.Size(75, 22);
            this.buttonCancelLoading.TabIndex = 2;
            this.buttonCancelLoading.Text = "Cancel";
            this.buttonCancelLoading.UseVisualStyleBackColor = true;
            this.buttonCancelLoading.Click += new System.EventHandler(this.buttonCancelLoading_Click);
            // 
            // progressBarLoading
            // 
            this.progressBarLoading.Location = new System.Drawing.Point(3, 21);
            this.progressBarLoading.Name = "progressBarLoading";
            this.progressBarLoading.Size = new System.Drawing.Size(301, 10);
            this.progressBarLoading.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarLoading.TabIndex = 1;
            // 
            // labelLoading
            // 
            this.labelLoading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLoading.Location = new System.Drawing.Point(0, 4);
            this.labelLoading.Name = "labelLoading";
            this.labelLoading.Size = new System.Drawing.Size(308, 18);
            this.labelLoading.TabIndex = 0;
            this.labelLoading.Text = "Loading folders...";
            // 
            // FolderSelectDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(663, 530);
            this.Controls.Add(this.panelLoading);
            this.Controls.Add(this.buttonAddFolder);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.folderListControl1);
            this.Name = "FolderSelectDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Target Folder";
            ((System.ComponentModel.ISupportInitialize)(this.folderListControl1)).EndInit();
            this.contextMenuNode.ResumeLayout(false);
            this.panelLoading.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private FolderListControl folderListControl1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnItems;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonAddFolder;
        private System.Windows.Forms.ContextMenuStrip contextMenuNode;
        private System.Windows.Forms.ToolStripMenuItem toolStripItemAddFolder;
        private System.Windows.Forms.ToolStripMenuItem toolStripItemRemoveFolder;
        private System.Windows.Forms.Panel panelLoading;
        private System.Windows.Forms.Button buttonCancelLoading;
        private System.Windows.Forms.ProgressBar progressBarLoading;
        private System.Windows.Forms.Label labelLoading;
    }
}
