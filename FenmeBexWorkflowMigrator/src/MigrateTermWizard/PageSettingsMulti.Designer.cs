namespace FenmeBex.WorkflowMigrator.MigrateTermWizard
{
	partial class PageSettingsMulti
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
			this.dataGrid = new System.Windows.Forms.DataGridView();
			this.backgroundWorkerRefresh = new System.ComponentModel.BackgroundWorker();
			this.columnTermTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.panelRefreshStatus.SuspendLayout();
			this.panelControls.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// panelRefreshStatus
			// 
			this.panelRefreshStatus.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panelRefreshStatus.Controls.Add(this.labelRefreshingLists);
			this.panelRefreshStatus.Location = new System.Drawing.Point(23, 340);
			this.panelRefreshStatus.Name = "panelRefreshStatus";
			this.panelRefreshStatus.Size = new System.Drawing.Size(404, 22);
			this.panelRefreshStatus.TabIndex = 12;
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
			this.panelControls.Controls.Add(this.dataGrid);
			this.panelControls.Location = new System.Drawing.Point(10, 3);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(430, 366);
			this.panelControls.TabIndex = 13;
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
            this.columnTermTitle});
			this.dataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGrid.Location = new System.Drawing.Point(0, 0);
			this.dataGrid.MultiSelect = false;
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.Size = new System.Drawing.Size(430, 366);
			this.dataGrid.TabIndex = 0;
			this.dataGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellValueChanged);
			// 
			// backgroundWorkerRefresh
			// 
			this.backgroundWorkerRefresh.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRefresh_DoWork);
			this.backgroundWorkerRefresh.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRefresh_RunWorkerCompleted);
			// 
			// columnTermTitle
			// 
			this.columnTermTitle.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.columnTermTitle.HeaderText = "Title";
			this.columnTermTitle.Name = "columnTermTitle";
			// 
			// PageSettingsMulti
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelRefreshStatus);
			this.Controls.Add(this.panelControls);
			this.Description = "Select term set migration options. You\'ll be asked to choose an action if the te" +
				"rm set with the same name is already exists on the target site.";
			this.Name = "PageSettingsMulti";
			this.Title = "Options";
			this.panelRefreshStatus.ResumeLayout(false);
			this.panelControls.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panelRefreshStatus;
		private System.Windows.Forms.Label labelRefreshingLists;
		private System.Windows.Forms.Panel panelControls;
		private System.Windows.Forms.DataGridView dataGrid;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnTermTitle;
		private System.ComponentModel.BackgroundWorker backgroundWorkerRefresh;

	}
}
