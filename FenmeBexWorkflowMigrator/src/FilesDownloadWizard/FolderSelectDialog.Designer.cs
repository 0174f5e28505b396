namespace FenmeBex.WorkflowMigrator.FilesDownloadWizard {
    partial class FolderSelectDialog {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.folderList = new FilesUploadWizard.FolderListControl();
            this.treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnItems = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.checkUncheckChildren = new System.Windows.Forms.CheckBox();
            this.panelLoading = new System.Windows.Forms.Panel();
            this.labelLoading = new System.Windows.Forms.Label();
            this.progressBarLoading = new System.Windows.Forms.ProgressBar();
            this.buttonCancelLoading = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.folderList)).BeginInit();
            this.panelLoading.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(473, 495);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(86, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(565, 495);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(86, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // folderList
            // 
            this.folderList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnName,
            this.treeListColumnItems});
            this.folderList.Enabled = false;
            this.folderList.Location = new System.Drawing.Point(12, 12);
            this.folderList.LookAndFeel.SkinName = "Office 2013";
            this.folderList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.folderList.Name = "folderList";
            this.folderList.OptionsView.ShowCheckBoxes = true;
            this.folderList.OptionsView.ShowIndicator = false;
            this.folderList.Size = new System.Drawing.Size(639, 477);
            this.folderList.TabIndex = 4;
            this.folderList.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(this.folderList_BeforeCheckNode);
            this.folderList.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.folderList_AfterCheckNode);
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
            // checkUncheckChildren
            // 
            this.checkUncheckChildren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkUncheckChildren.AutoSize = true;
            this.checkUncheckChildren.Checked = true;
            this.checkUncheckChildren.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkUncheckChildren.Location = new System.Drawing.Point(12, 495);
            this.checkUncheckChildren.Name = "checkUncheckChildren";
            this.checkUncheckChildren.Size = new System.Drawing.Size(191, 17);
            this.checkUncheckChildren.TabIndex = 7;
            this.checkUncheckChildren.Text = "Uncheck child nodes automatically";
            this.checkUncheckChildren.UseVisualStyleBackColor = true;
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
            this.panelLoading.Location = new System.Drawing.Point(173, 196);
            this.panelLoading.Name = "panelLoading";
            this.panelLoading.Size = new System.Drawing.Size(313, 61);
            this.panelLoading.TabIndex = 8;
            this.panelLoading.Visible = false;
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
            // progressBarLoading
            // 
            this.progressBarLoading.Location = new System.Drawing.Point(3, 21);
            this.progressBarLoading.Name = "progressBarLoading";
            this.progressBarLoading.Size = new System.Drawing.Size(301, 10);
            this.progressBarLoading.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarLoading.TabIndex = 1;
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
            // FolderSelectDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(663, 530);
            this.Controls.Add(this.panelLoading);
            this.Controls.Add(this.checkUncheckChildren);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.folderList);
            this.Name = "FolderSelectDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Open Folder";
            ((System.ComponentModel.ISupportInitialize)(this.folderList)).EndInit();
            this.panelLoading.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private FilesUploadWizard.FolderListControl folderList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnItems;
        private System.Windows.Forms.CheckBox checkUncheckChildren;
        private System.Windows.Forms.Panel panelLoading;
        private System.Windows.Forms.Label labelLoading;
        private System.Windows.Forms.ProgressBar progressBarLoading;
        private System.Windows.Forms.Button buttonCancelLoading;
    }
}
