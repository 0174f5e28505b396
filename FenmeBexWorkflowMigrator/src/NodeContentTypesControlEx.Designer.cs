namespace FenmeBex.WorkflowMigrator {
    partial class NodeContentTypesControlEx {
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
            System.Windows.Forms.ListViewGroup listViewGroup13 = new System.Windows.Forms.ListViewGroup("List", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup14 = new System.Windows.Forms.ListViewGroup("Document Library", System.Windows.Forms.HorizontalAlignment.Left);
            this.listView = new FenmeBex.WorkflowMigrator.UI.Controls.ListViewEx();
            this.columnTitle = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnGroup = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnParent = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnSource = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnDescription = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.listViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.timerOnSelectionChanged = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.AllowColumnReorder = true;
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.AutoSort = true;
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnTitle,
            this.columnGroup,
            this.columnParent,
            this.columnSource,
            this.columnDescription});
            this.listView.Content = null;
            this.listView.EnableHeaderMenu = true;
            this.listView.FullRowSelect = true;
            listViewGroup13.Header = "List";
            listViewGroup13.Name = "groupList";
            listViewGroup14.Header = "Document Library";
            listViewGroup14.Name = "groupDocumentLibrary";
            this.listView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup13,
            listViewGroup14});
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 62);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(449, 288);
            this.listView.SmallImageList = this.listViewImageList;
            this.listView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView.TabIndex = 9;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView_ItemDrag);
            this.listView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView_ItemSelectionChanged);
            this.listView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseClick);
            // 
            // columnTitle
            // 
            this.columnTitle.Text = "Name";
            this.columnTitle.Width = 200;
            // 
            // columnGroup
            // 
            this.columnGroup.Text = "Group";
            this.columnGroup.Width = 120;
            // 
            // columnParent
            // 
            this.columnParent.Text = "Parent";
            this.columnParent.Width = 120;
            // 
            // columnSource
            // 
            this.columnSource.Text = "Source";
            this.columnSource.Width = 120;
            // 
            // columnDescription
            // 
            this.columnDescription.Text = "Description";
            this.columnDescription.Width = 200;
            // 
            // listViewImageList
            // 
            this.listViewImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.listViewImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.listViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // timerOnSelectionChanged
            // 
            this.timerOnSelectionChanged.Interval = 200;
            this.timerOnSelectionChanged.Tick += new System.EventHandler(this.timerOnSelectionChanged_Tick);
            // 
            // NodeContentTypesControlEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Name = "NodeContentTypesControlEx";
            this.Controls.SetChildIndex(this.header, 0);
            this.Controls.SetChildIndex(this.listView, 0);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ColumnHeader columnTitle;
        private FenmeBex.WorkflowMigrator.UI.Controls.ListViewEx listView;
        private System.Windows.Forms.Timer timerOnSelectionChanged;
        private bool selectionChangedInProgress;
        private System.Windows.Forms.ColumnHeader columnGroup;
        private System.Windows.Forms.ColumnHeader columnParent;
        private System.Windows.Forms.ColumnHeader columnSource;
        private System.Windows.Forms.ColumnHeader columnDescription;
        private System.Windows.Forms.ImageList listViewImageList;
    }
}
