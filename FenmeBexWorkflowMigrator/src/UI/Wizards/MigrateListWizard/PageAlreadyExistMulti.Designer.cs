namespace FenmeBex.WorkflowMigrator.UI.Wizards.MigrateListWizard
{
    partial class PageAlreadyExistMulti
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
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.columnListTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnAlreadyExistAction = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.labelInfo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnListTitle,
            this.columnAlreadyExistAction});
            this.dataGridView.Location = new System.Drawing.Point(20, 24);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.Size = new System.Drawing.Size(430, 345);
            this.dataGridView.TabIndex = 0;
            // 
            // columnListTitle
            // 
            this.columnListTitle.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnListTitle.HeaderText = "List Title";
            this.columnListTitle.Name = "columnListTitle";
            this.columnListTitle.ReadOnly = true;
            this.columnListTitle.Width = 71;
            // 
            // columnAlreadyExistAction
            // 
            this.columnAlreadyExistAction.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnAlreadyExistAction.FillWeight = 50F;
            this.columnAlreadyExistAction.HeaderText = "Action";
            this.columnAlreadyExistAction.Name = "columnAlreadyExistAction";
            this.columnAlreadyExistAction.Width = 43;
            // 
            // labelInfo
            // 
            this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelInfo.Location = new System.Drawing.Point(18, 5);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(430, 23);
            this.labelInfo.TabIndex = 1;
            this.labelInfo.Text = "These lists already exist on the target site:";
            // 
            // PageAlreadyExistMulti
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.labelInfo);
            this.Description = "Choose an action to apply if the list already exists.";
            this.Name = "PageAlreadyExistMulti";
            this.Title = "Already Existing";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnListTitle;
        private System.Windows.Forms.DataGridViewComboBoxColumn columnAlreadyExistAction;
        private System.Windows.Forms.Label labelInfo;
    }
}
