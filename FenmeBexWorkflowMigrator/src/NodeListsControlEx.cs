/*
 * Shows the lists of a NodeLists node in a grouped, sortable list view, and keeps the console's
 * list ribbon buttons in step with the selection. Each ListItem passed to UpdateLists is mapped to
 * a model, which the list view renders; ListViewItemFormat then assigns each row its group and
 * icon and either grays or drops hidden lists. Selection changes are debounced through a timer,
 * and OnSelectionChanged then recomputes the enabled state of each button. A right-click refreshes
 * those buttons first and then copies the ribbon panel into a context menu, so the menu reflects
 * the current selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.DesktopConsole;
using FenmeBex.Migrator.UI.Model.Lists;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.UI;
using FenmeBex.WorkflowMigrator.UI.Controls;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;

namespace FenmeBex.WorkflowMigrator
{
    public class NodeListsControlEx : NodeSiteChildControl, INodeListsView
    {
        /// <summary>
        /// Set and cleared inside the same try/finally, so it is false again before the timer
        /// restart below runs.
        /// </summary>
        private bool selectionChangedInProgress;

        /// <summary>
        /// Owns the image list and the timer, because both are constructed with it, so disposing it
        /// in Dispose releases them too.
        /// </summary>
        private IContainer components;
        private ListViewEx listView;
        private ColumnHeader columnListTitle;
        private ColumnHeader columnType;
        private ColumnHeader columnModifiedDate;
        private ColumnHeader columnItemsCount;
        private ColumnHeader columnDescription;
        private ImageList imageListType;
        private Timer timerOnSelectionChanged;
        private ContextMenuStrip contextMenu;

        /// <summary>
        /// InitializeComponent must run first, because every field used after it, the image list
        /// included, is created there.
        /// </summary>
        public NodeListsControlEx(NodeLists node)
            : base(node)
        {
            this.InitializeComponent();

            // enable explorer-like list view when running
            // on windows Vista and higher
            if (Environment.OSVersion.Version.Major >= 6)
            {
                ConsoleInterop.SetExplorerTheme(this.listView);
            }

            // These image keys must match the ImageKey values that ListViewItemFormat assigns to
            // rows.
            this.imageListType.Images.Add("List", Resources.ImgList16);
            this.imageListType.Images.Add("DocumentLibrary", Resources.ImgDocumentLibrary16);

            this.SetupListView();
        }

        private void SetupListView()
        {
            this.listView.EnableHideColumns(this);
            // Re-raises the list view's column-visibility event through this control's own event,
            // keeping the list view as the sender.
            this.listView.ColumnVisibilityChanged += (s, a) => this.ColumnVisibilityChanged?.Invoke(s, a);

            this.listView.SetupColumn(this.columnListTitle, "Title", "Title");
            this.listView.SetupColumn(this.columnItemsCount, "ItemCount", "ItemCount");
            this.listView.SetupColumn(this.columnModifiedDate, "Modified", "Modified");
            this.listView.SetupColumn(this.columnDescription, "Description", "Description");
            // Any ListType other than List is displayed with the document-library text.
            this.listView.SetupColumn(
                this.columnType, "ListType", "ListType", o => (ListType)o == ListType.List ? Resources.StrList : Resources.StrDocumentLibrary);

            // Runs for each row the list view renders, after the columns above are set up.
            this.listView.ListItemFormat += this.ListViewItemFormat;

            this.listView.Sort(this.columnListTitle, true);
        }

        /// <summary>
        /// Listview item formating event handler
        /// </summary>        
        private void ListViewItemFormat(object sender, ListItemFormatEventArgs e)
        {
            var item = (ListModel)e.Item;
            var lvi = e.ListViewItem;
            // The group names looked up here are the Name values given to the two groups in
            // InitializeComponent.
            switch (item.ListType)
            {
                // set group and appropriate image from image list
                case ListType.List:
                    lvi.Group = this.listView.Groups["groupList"];

                    lvi.ImageKey = "List";
                    break;

                case ListType.DocumentLibrary:
                    lvi.Group = this.listView.Groups["groupDocumentLibrary"];

                    lvi.ImageKey = "DocumentLibrary";
                    break;
            }

            // mark hidden lists as gray-colored
            if (item.Hidden)
            {
                // With ShowHiddenLists false, hidden rows are removed as they are formatted, so
                // AllLists and the "no items" check only see visible lists.
                if (this.ShowHiddenLists)
                {
                    // Without UseItemStyleForSubItems, the gray colour would apply only to the
                    // first column.
                    lvi.UseItemStyleForSubItems = true;
                    lvi.ForeColor = SystemColors.GrayText;
                }
                else
                {
                    lvi.Remove();
                }
            }
        }

        public bool ShowHiddenLists { get; set; } = true;

        #region Public members

        /// <summary>
        /// Selected lists
        /// </summary>
        public IEnumerable<ListItem> SelectedLists =>
            this.listView.SelectedItems
                .Cast<ListViewItem>()
                .Select(i => i.Tag)
                .Cast<NodeListModel>()
                .Select(x => x.Item);

        /// <summary>
        /// All Lists in control
        /// </summary>
        public IEnumerable<ListItem> AllLists =>
            this.listView.Items
                .Cast<ListViewItem>()
                .Select(i => i.Tag)
                .Cast<NodeListModel>()
                .Select(x => x.Item);

        /// <summary>
        /// Node attached to this view
        /// </summary>
        protected new NodeLists Node
        {
            // Null when the node passed to the constructor is not a NodeLists; OnSelectionChanged
            // checks for this.
            get { return base.Node as NodeLists; }
        }

        /// <summary>
        /// Export data for this view
        /// </summary>
        public override ExportData ExportData => ListViewToExportData.ToExportData(this.listView);

        #endregion

        #region Overriden members

        /// <summary>
        /// Does nothing unless the node is selected. Each button is compared first and written only
        /// when its value would change. Example: two libraries selected gives a count of 2 and a
        /// library count of 2, so Download Files is enabled; one list plus one library gives 1
        /// against 2, so it is disabled.
        /// </summary>
        public override void OnSelectionChanged()
        {
            if (this.Node == null || !this.Node.IsSelected)
            {
                return;
            }

            // This is true when every selected item is a library (only libraries have files to
            // save). With nothing selected it is also true, because 0 == 0.
            bool allSelectedAreLibraries = this.SelectedLists.Where(list => list.Type == ListItemType.Library).Count() == this.listView.SelectedItems.Count;
            // Open in Designer requires exactly one selected list and an installed designer.
            if (this.Node.Console.ButtonListOpenInDesigner.Enabled != (this.listView.SelectedItems.Count == 1 && this.Node.Console.IsDesignerInstalled))
            {
                this.Node.Console.ButtonListOpenInDesigner.Enabled = this.listView.SelectedItems.Count == 1 && this.Node.Console.IsDesignerInstalled;
            }

            // The tooltip is cleared when the designer is installed and explains why the button is
            // off when it is not.
            if (this.Node.Console.ButtonListOpenInDesigner.ToolTip != (this.Node.Console.IsDesignerInstalled ? string.Empty : Resources.StrSharePointDesignerNotAvailable))
            {
                this.Node.Console.ButtonListOpenInDesigner.ToolTip = this.Node.Console.IsDesignerInstalled ? string.Empty : Resources.StrSharePointDesignerNotAvailable;
            }

            if (this.Node.Console.ButtonListMigrate.Enabled != this.listView.SelectedItems.Count > 0)
            {
                this.Node.Console.ButtonListMigrate.Enabled = this.listView.SelectedItems.Count > 0;
            }

            if (this.Node.Console.ButtonListInformation.Enabled != (this.listView.SelectedItems.Count == 1))
            {
                this.Node.Console.ButtonListInformation.Enabled = this.listView.SelectedItems.Count == 1;
            }

            if (this.Node.Console.ButtonListDelete.Enabled != this.listView.SelectedItems.Count > 0)
            {
                this.Node.Console.ButtonListDelete.Enabled = this.listView.SelectedItems.Count > 0;
            }

            if (this.Node.Console.ButtonListDownload.Enabled != this.listView.SelectedItems.Count > 0)
            {
                this.Node.Console.ButtonListDownload.Enabled = this.listView.SelectedItems.Count > 0;
            }

            // Needs at least one selection, because allSelectedAreLibraries is also true when
            // nothing is selected.
            if (this.Node.Console.ButtonListDownloadFiles.Enabled != ((this.listView.SelectedItems.Count > 0) & allSelectedAreLibraries))
            {
                this.Node.Console.ButtonListDownloadFiles.Enabled = (this.listView.SelectedItems.Count > 0) & allSelectedAreLibraries;
            }

            if (this.Node.Console.ButtonListOpenInBrowser.Enabled != this.listView.SelectedItems.Count > 0)
            {
                this.Node.Console.ButtonListOpenInBrowser.Enabled = this.listView.SelectedItems.Count > 0;
            }
        }

        public override void ShowControls(bool show)
        {
            base.ShowControls(show);
            this.listView.Visible = show;
        }

        /// <summary>
        /// Updates lists
        /// </summary>        
        public void UpdateLists(IEnumerable<ListItem> items)
        {
            // The new content only shows after Redraw, and the "no items" state is decided from
            // the resulting row count.
            this.listView.Content = items.Select(i => ItemToModelAdapter.Map(i));
            this.listView.Redraw();
            this.ShowNoItems(this.listView.Items.Count == 0);
        }

        #endregion

        /// <summary>
        /// Enable or disables Controls when task has been started/operation in progress.
        /// </summary>
        /// <param name="enable">
        /// True if should enables controls. False to disable controls.
        /// </param>
        protected override void EnableControls(bool enable)
        {
            base.EnableControls(enable);
            // Disabling the ribbon's list panel as well as the list view stops list commands from
            // starting while a task runs.
            this.Node.Console.PanelList.Enabled = enable;
            this.listView.Enabled = enable;
        }

        #region Event Handlers

        // starts dragging selected lists
        private void listView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only a copy effect is offered, so a drop target cannot treat the drag as a move.
            this.DoDragDrop(new ListItemCollection(this.SelectedLists), DragDropEffects.Copy);
        }

        // update console ribbon buttons on selection change
        private void listView_ItemSelectionChanged(
            object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (this.selectionChangedInProgress)
            {
                return;
            }

            try
            {
                this.selectionChangedInProgress = true;
            }
            finally
            {
                this.selectionChangedInProgress = false;
            }

            // execute acctions with some delay: if some group of items are beeing changed (selected/deselected),
            // we don't need to execute ***ButtonsState logic because it executes many times without any sence instead
            // of once when all items whre selected
            // use Stop() and Start() methods to delay fuction call until next Tick() if some action is beeing performed
            // in current module
            this.timerOnSelectionChanged.Stop();
            // Stopping and restarting resets the interval, so a burst of selection events produces
            // a single tick after the last one.
            this.timerOnSelectionChanged.Start();
        }

        private void listView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Refreshes the ribbon buttons first, because the context menu below copies their
                // current state.
                this.OnSelectionChanged();
                // The menu of the previous right-click is closed by now, so it is released here.
                this.contextMenu?.Dispose();
                // The new menu is kept in the field so the next right-click can dispose of it.
                ContextMenuStrip menuStrip = this.contextMenu = FenmeBexDesktopConsole.CreateContextMenuFromRibbonPanel(this.Node.Console.PanelList);
                for (int index = 0; index < menuStrip.Items.Count; index++)
                {
                    // Only the first item whose text matches the Download Files button gets the
                    // Upload Files entry inserted after it. If none matches, the menu has no
                    // upload entry.
                    if (menuStrip.Items[index].Text == this.Node.Console.ButtonListDownloadFiles.Text)
                    {
                        var button = this.Node.Console.ButtonListUploadFiles;
                        ToolStripMenuItem item = new ToolStripMenuItem(button.Text);
                        item.Tag = button;
                        item.Click += (s, a) => button.PerformClick();

                        item.Image = button.SmallImage;
                        item.CheckOnClick = button.CheckOnClick;
                        item.Checked = button.Checked;
                        // Upload is enabled only for exactly one selected list, whatever state the
                        // ribbon button is in.
                        item.Enabled = this.SelectedLists.Count() == 1;

                        menuStrip.Items.Insert(index + 1, item);
                        break;
                    }
                }

                menuStrip.Show(this.listView, e.Location);
            }
        }

        private void timerOnSelectionChanged_Tick(object sender, EventArgs e)
        {
            // BeginInvoke needs a window handle, so a tick that arrives after disposal or before
            // the handle exists is ignored.
            if (!this.IsDisposed && this.IsHandleCreated)
            {
                // Posting the work to the UI message loop lets it run after the event handling
                // that is already in progress.
                this.BeginInvoke(
                (MethodInvoker)delegate ()
                {
                    // Stopping makes the timer fire once per burst instead of repeating every
                    // interval.
                    this.timerOnSelectionChanged.Stop();

                    this.OnSelectionChanged();
                });
            }
        }

        #endregion

        /// <summary>
        /// Re-renders the current content without replacing it, so ListViewItemFormat runs again,
        /// for example after ShowHiddenLists changes.
        /// </summary>
        public void RedrawItems()
        {
            listView.Redraw();
        }

        private readonly List<ListViewItem> _items = new List<ListViewItem>();

        /// <summary>
        /// Raised whenever the list view reports that a column was shown or hidden.
        /// </summary>
        public event EventHandler<ColumnHeaderVisibilityChangedEventArgs> ColumnVisibilityChanged;

        /// <summary>
        /// Hands the names to the list view, which decides which of its columns to hide.
        /// </summary>
        public void RestoreVisibility(IEnumerable<string> hiddenColumnNames)
        {
            this.listView.RestoreVisibility(hiddenColumnNames);
        }

        /// <summary>
        /// The base class is disposed after the owned components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The list view has to sit at child index 0 after the header, and its fixed location
        /// leaves room above it for the header.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ListViewGroup listViewGroupList = new ListViewGroup("List", HorizontalAlignment.Left);
            ListViewGroup listViewGroupDocumentLibrary = new ListViewGroup("Document Library", HorizontalAlignment.Left);
            this.listView = new ListViewEx();
            this.columnListTitle = new ColumnHeader();
            this.columnType = new ColumnHeader();
            this.columnItemsCount = new ColumnHeader();
            this.columnModifiedDate = new ColumnHeader();
            this.columnDescription = new ColumnHeader();
            this.imageListType = new ImageList(this.components);
            this.timerOnSelectionChanged = new Timer(this.components);
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.AllowColumnReorder = true;
            this.listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listView.AutoSort = true;
            this.listView.Columns.AddRange(new ColumnHeader[]
            {
                this.columnListTitle,
                this.columnType,
                this.columnItemsCount,
                this.columnModifiedDate,
                this.columnDescription
            });
            this.listView.Content = null;
            this.listView.EnableHeaderMenu = true;
            this.listView.FullRowSelect = true;
            listViewGroupList.Header = "List";
            listViewGroupList.Name = "groupList";
            listViewGroupDocumentLibrary.Header = "Document Library";
            listViewGroupDocumentLibrary.Name = "groupDocumentLibrary";
            this.listView.Groups.AddRange(new ListViewGroup[]
            {
                listViewGroupList,
                listViewGroupDocumentLibrary
            });
            this.listView.HideSelection = false;
            this.listView.Location = new Point(0, 62);
            this.listView.Name = "listView";
            this.listView.Size = new Size(449, 288);
            this.listView.SmallImageList = this.imageListType;
            this.listView.Sorting = SortOrder.Ascending;
            this.listView.TabIndex = 8;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = View.Details;
            this.listView.ItemDrag += new ItemDragEventHandler(this.listView_ItemDrag);
            this.listView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.listView_ItemSelectionChanged);
            this.listView.MouseClick += new MouseEventHandler(this.listView_MouseClick);
            // 
            // columnListTitle
            // 
            this.columnListTitle.Text = "Name";
            this.columnListTitle.Width = 200;
            // 
            // columnType
            // 
            this.columnType.Text = "Type";
            this.columnType.Width = 100;
            // 
            // columnItemsCount
            // 
            this.columnItemsCount.Text = "Items";
            // 
            // columnModifiedDate
            // 
            this.columnModifiedDate.Text = "Modified Date";
            this.columnModifiedDate.Width = 120;
            // 
            // columnDescription
            // 
            this.columnDescription.Text = "Description";
            this.columnDescription.Width = 250;
            // 
            // imageListType
            // 
            this.imageListType.ColorDepth = ColorDepth.Depth32Bit;
            this.imageListType.ImageSize = new Size(16, 16);
            this.imageListType.TransparentColor = Color.Transparent;
            // 
            // timerOnSelectionChanged
            // 
            this.timerOnSelectionChanged.Tick += new EventHandler(this.timerOnSelectionChanged_Tick);
            // 
            // NodeListsControlEx
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Name = "NodeListsControlEx";
            this.Controls.SetChildIndex(this.header, 0);
            this.Controls.SetChildIndex(this.listView, 0);
            this.ResumeLayout(false);
        }
    }
}
