namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    partial class PageOptions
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
            this.labelSaveHistory = new System.Windows.Forms.Label();
            this.checkUploadVersionHistory = new System.Windows.Forms.CheckBox();
            this.labelVersionHistoryHint = new System.Windows.Forms.Label();
            this.panelUploadVersionHistory = new System.Windows.Forms.Panel();
            this.panelUploadVersionHistory.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSaveHistory
            // 
            this.labelSaveHistory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSaveHistory.Location = new System.Drawing.Point(14, 4);
            this.labelSaveHistory.Name = "labelSaveHistory";
            this.labelSaveHistory.Size = new System.Drawing.Size(413, 32);
            this.labelSaveHistory.TabIndex = 1;
            this.labelSaveHistory.Text = "You can enable uploading document version history.";
            // 
            // checkUploadVersionHistory
            // 
            this.checkUploadVersionHistory.AutoSize = true;
            this.checkUploadVersionHistory.Checked = true;
            this.checkUploadVersionHistory.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkUploadVersionHistory.Location = new System.Drawing.Point(17, 28);
            this.checkUploadVersionHistory.Name = "checkUploadVersionHistory";
            this.checkUploadVersionHistory.Size = new System.Drawing.Size(275, 17);
            this.checkUploadVersionHistory.TabIndex = 3;
            this.checkUploadVersionHistory.Text = "Upload files with special suffix as document versions.";
            this.checkUploadVersionHistory.UseVisualStyleBackColor = true;
            this.checkUploadVersionHistory.CheckedChanged += new System.EventHandler(this.checkUploadVersionHistory_CheckedChanged);
            // 
            // labelVersionHistoryHint
            // 
            this.labelVersionHistoryHint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelVersionHistoryHint.Location = new System.Drawing.Point(-3, 0);
            this.labelVersionHistoryHint.Name = "labelVersionHistoryHint";
            this.labelVersionHistoryHint.Size = new System.Drawing.Size(417, 30);
            this.labelVersionHistoryHint.TabIndex = 4;
            this.labelVersionHistoryHint.Text = "Files with filenames like 'document.v1.0.txt', 'document.v2.0.txt' will be uploaded as versions of 'document.txt'.";
            // 
            // panelUploadVersionHistory
            // 
            this.panelUploadVersionHistory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelUploadVersionHistory.Controls.Add(this.labelVersionHistoryHint);
            this.panelUploadVersionHistory.Location = new System.Drawing.Point(36, 48);
            this.panelUploadVersionHistory.Name = "panelUploadVersionHistory";
            this.panelUploadVersionHistory.Size = new System.Drawing.Size(414, 30);
            this.panelUploadVersionHistory.TabIndex = 5;
            // 
            // PageOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelUploadVersionHistory);
            this.Controls.Add(this.checkUploadVersionHistory);
            this.Controls.Add(this.labelSaveHistory);
            this.Description = "Configure additional options for file uploading.";
            this.Name = "PageOptions";
            this.Title = "Options";
            this.panelUploadVersionHistory.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelSaveHistory;
        private System.Windows.Forms.CheckBox checkUploadVersionHistory;
        private System.Windows.Forms.Label labelVersionHistoryHint;
        private System.Windows.Forms.Panel panelUploadVersionHistory;
    }
}
