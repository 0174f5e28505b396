namespace FenmeBex.WorkflowMigrator
{
    partial class NodeWorkflowsControl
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("List Workflow", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Reusable Workflow", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("Site Workflow", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup4 = new System.Windows.Forms.ListViewGroup("Globally Reusable Workflow", System.Windows.Forms.HorizontalAlignment.Left);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodeWorkflowsControl));
            this.listView = new System.Windows.Forms.ListView();
            this.columnWorkflowTitle = new System.Windows.Forms.ColumnHeader();
            this.columnType = new System.Windows.Forms.ColumnHeader();
            this.columnModifiedBy = new System.Windows.Forms.ColumnHeader();
            this.columnCreatedDate = new System.Windows.Forms.ColumnHeader();
            this.columnModifiedDate = new System.Windows.Forms.ColumnHeader();
            this.workflowTypeImages = new System.Windows.Forms.ImageList(this.components);
            this.timerOnSelectionChanged = new System.Windows.Forms.Timer(this.components);
            this.columnPlatform = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnWorkflowTitle,
            this.columnType,
            this.columnModifiedBy,
            this.columnCreatedDate,
            this.columnModifiedDate,
            this.columnPlatform});
            this.listView.FullRowSelect = true;
            listViewGroup1.Header = "List Workflow";
            listViewGroup1.Name = "groupListWorkflow";
            listViewGroup2.Header = "Reusable Workflow";
            listViewGroup2.Name = "groupReusableWorkflow";
            listViewGroup3.Header = "Site Workflow";
            listViewGroup3.Name = "groupSiteWorkflow";
            listViewGroup4.Header = "Globally Reusable Workflow";
            listViewGroup4.Name = "groupGloballyReusable";
            this.listView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2,
            listViewGroup3,
            listViewGroup4});
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 62);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(449, 288);
            this.listView.SmallImageList = this.workflowTypeImages;
            this.listView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView.TabIndex = 6;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView_ItemDrag);
            this.listView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView_ItemSelectionChanged);
            this.listView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseClick);
            // 
            // columnWorkflowTitle
            // 
            this.columnWorkflowTitle.Text = "Name";
            this.columnWorkflowTitle.Width = 200;
            // 
            // columnType
            // 
            this.columnType.Text = "Type";
            this.columnType.Width = 120;
            // 
            // columnModifiedBy
            // 
            this.columnModifiedBy.Text = "Modified By";
            this.columnModifiedBy.Width = 120;
            // 
            // columnCreatedDate
            // 
            this.columnCreatedDate.Text = "Created Date";
            this.columnCreatedDate.Width = 120;
            // 
            // columnModifiedDate
            // 
            this.columnModifiedDate.Text = "Modified Date";
            this.columnModifiedDate.Width = 120;
            // 
            // workflowTypeImages
            // 
            this.workflowTypeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("workflowTypeImages.ImageStream")));
            this.workflowTypeImages.TransparentColor = System.Drawing.Color.Transparent;
            this.workflowTypeImages.Images.SetKeyName(0, "List");
            this.workflowTypeImages.Images.SetKeyName(1, "Reusable");
            this.workflowTypeImages.Images.SetKeyName(2, "Site");
            // 
            // timerOnSelectionChanged
            // 
            this.timerOnSelectionChanged.Interval = 200;
            this.timerOnSelectionChanged.Tick += new System.EventHandler(this.timerOnSelectionChanged_Tick);
            // 
            // columnPlatform
            // 
            this.columnPlatform.Text = "Platform";
            // 
            // NodeWorkflowsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.listView);
            this.Name = "NodeWorkflowsControl";
            this.Controls.SetChildIndex(this.header, 0);
            this.Controls.SetChildIndex(this.listView, 0);
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnWorkflowTitle;
        private System.Windows.Forms.ColumnHeader columnType;
        private System.Windows.Forms.ColumnHeader columnModifiedBy;
        private System.Windows.Forms.ColumnHeader columnCreatedDate;
        private System.Windows.Forms.ColumnHeader columnModifiedDate;
        private System.Windows.Forms.ImageList workflowTypeImages;
        private System.Windows.Forms.Timer timerOnSelectionChanged;
        private System.Windows.Forms.ColumnHeader columnPlatform;
    }
}
