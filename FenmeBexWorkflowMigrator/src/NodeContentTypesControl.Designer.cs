namespace FenmeBex.WorkflowMigrator
{
    partial class NodeContentTypesControl
    {
        private System.ComponentModel.IContainer components = null;

        private PelriRia.ExchangeUtils.SnapInLib.ListViewFilter listView;
        private System.Windows.Forms.ColumnHeader columnTitle;
        private System.Windows.Forms.Timer timerOnSelectionChanged;
        private System.Windows.Forms.ColumnHeader columnGroup;
        private System.Windows.Forms.ColumnHeader columnParent;
        private System.Windows.Forms.ColumnHeader columnSource;
        private System.Windows.Forms.ColumnHeader columnDescription;
        private System.Windows.Forms.ImageList listViewImageList;

        #region Component Designer generated code

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("List", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Document Library", System.Windows.Forms.HorizontalAlignment.Left);
            this.listView = new PelriRia.ExchangeUtils.SnapInLib.ListViewFilter();
            this.columnTitle = new System.Windows.Forms.ColumnHeader();
            this.columnGroup = new System.Windows.Forms.ColumnHeader();
            this.columnParent = new System.Windows.Forms.ColumnHeader();
            this.columnSource = new System.Windows.Forms.ColumnHeader();
            this.columnDescription = new System.Windows.Forms.ColumnHeader();
            this.listViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.timerOnSelectionChanged = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnTitle,
            this.columnGroup,
            this.columnParent,
            this.columnSource,
            this.columnDescription});
            this.listView.FullRowSelect = true;
            listViewGroup1.Header = "List";
            listViewGroup1.Name = "groupList";
            listViewGroup2.Header = "Document Library";
            listViewGroup2.Name = "groupDocumentLibrary";
            this.listView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2});
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 62);
            this.listView.Name = "listView";
            this.listView.ShadeColor = System.Drawing.Color.WhiteSmoke;
            this.listView.Size = new System.Drawing.Size(449, 288);
            this.listView.SmallImageList = this.listViewImageList;
            this.listView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView.SortOrder = true;
            this.listView.SortType = PelriRia.ExchangeUtils.SnapInLib.LVFDataType.String;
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
            // NodeContentTypesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Name = "NodeContentTypesControl";
            this.Controls.SetChildIndex(this.header, 0);
            this.Controls.SetChildIndex(this.listView, 0);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
