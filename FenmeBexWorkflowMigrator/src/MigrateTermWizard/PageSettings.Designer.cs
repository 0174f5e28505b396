namespace FenmeBex.WorkflowMigrator.MigrateTermWizard
{
	partial class PageSettings
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelRefreshStatus = new System.Windows.Forms.Panel();
			this.labelRefreshingLists = new System.Windows.Forms.Label();
			this.panelControls = new System.Windows.Forms.Panel();
			this.labelTermTitle = new System.Windows.Forms.Label();
			this.textTermTitle = new System.Windows.Forms.TextBox();
			this.bwRefreshData = new System.ComponentModel.BackgroundWorker();
			this.panelRefreshStatus.SuspendLayout();
			this.panelControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelRefreshStatus
			// 
			this.panelRefreshStatus.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panelRefreshStatus.Controls.Add(this.labelRefreshingLists);
			this.panelRefreshStatus.Location = new System.Drawing.Point(23, 340);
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
			// panelControls
			// 
			this.panelControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panelControls.Controls.Add(this.labelTermTitle);
			this.panelControls.Controls.Add(this.textTermTitle);
			this.panelControls.Location = new System.Drawing.Point(0, 2);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(450, 369);
			this.panelControls.TabIndex = 13;
			// 
			// labelTermTitle
			// 
			this.labelTermTitle.AutoSize = true;
			this.labelTermTitle.Location = new System.Drawing.Point(3, 3);
			this.labelTermTitle.Name = "labelTermTitle";
			this.labelTermTitle.Size = new System.Drawing.Size(70, 13);
			this.labelTermTitle.TabIndex = 6;
			this.labelTermTitle.Text = "Term set title:";
			// 
			// textTermTitle
			// 
			this.textTermTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textTermTitle.Location = new System.Drawing.Point(79, 0);
			this.textTermTitle.MaxLength = 255;
			this.textTermTitle.Name = "textTermTitle";
			this.textTermTitle.Size = new System.Drawing.Size(368, 20);
			this.textTermTitle.TabIndex = 7;
			this.textTermTitle.TextChanged += new System.EventHandler(this.textTermTitle_TextChanged);
			// 
			// bwRefreshData
			// 
			this.bwRefreshData.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwRefreshData_DoWork);
			this.bwRefreshData.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwRefreshData_RunWorkerCompleted);
			// 
			// PageSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelRefreshStatus);
			this.Controls.Add(this.panelControls);
			this.Description = "Select term set migration options. You\'ll be asked to choose an action if the te" +
				"rm set with the same name is already exists on the target site.";
			this.Name = "PageSettings";
			this.Title = "Options";
			this.panelRefreshStatus.ResumeLayout(false);
			this.panelControls.ResumeLayout(false);
			this.panelControls.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panelRefreshStatus;
		private System.Windows.Forms.Label labelRefreshingLists;
		private System.Windows.Forms.Panel panelControls;
		private System.Windows.Forms.Label labelTermTitle;
		private System.Windows.Forms.TextBox textTermTitle;
		private System.ComponentModel.BackgroundWorker bwRefreshData;

	}
}
