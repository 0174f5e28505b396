/*
 * Shows a site's content types in a grouped, sortable list view and keeps the console's content
 * type ribbon buttons in step with the selection. UpdateContentTypes maps each ContentTypeItem to
 * a model and hands the sequence to the list view. The list view's ListItemFormat callback then
 * gives each row the single image and a group named after the model's Group, creating groups as
 * new names appear. Each selection change restarts the 200 ms timer set up in the designer part,
 * and its tick calls OnSelectionChanged, which sets button states from the number of selected
 * rows. Right-click menus and drags build on that button state and on SelectedContentTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowMigrator.UI;
using FenmeBex.WorkflowMigrator.UI.Controls;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;
using FenmeBex.DesktopConsole;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator {
    /// <summary>
    /// A <b>NodeContentTypesControlEx</b> instance provides a Migrator Console view of
    /// migrated Content Types at Site scope.
    /// </summary>
    public partial class NodeContentTypesControlEx : NodeSiteChildControl, INodeContentTypesView {
        /// <summary>
        /// Holds the menu shown by the latest right-click; it stays null until the first one.
        /// </summary>
        private ContextMenuStrip contextMenu;

        /// <summary>
        /// Initializes a new instance of the <b>NodeContentTypesControlEx</b> class.
        /// </summary>
        public NodeContentTypesControlEx(NodeContentTypes node)
            : base(node) {
            InitializeComponent();
            // The image is added at index 0, which ListViewItemFormat gives to every row; this has
            // to run after InitializeComponent has created the image list.
            this.listViewImageList.Images.Add(Resources.ImgContentType16);
            SetupListView();
        }

        void SetupListView()
        {
            this.listView.EnableHideColumns(this);
            // Re-raises the list view's column visibility event from this control, passing on the
            // original sender and arguments, so listeners of the view interface receive it.
            this.listView.ColumnVisibilityChanged += (s, a) => ColumnVisibilityChanged?.Invoke(s, a);
            this.listView.SetupColumn(this.columnTitle, "Title", "Title");
            this.listView.SetupColumn(this.columnGroup, "Group", "Group");
            this.listView.SetupColumn(this.columnParent, "ParentContentTypeName", "ParentContentTypeName");
            this.listView.SetupColumn(this.columnSource, "Source", "Source");
            this.listView.SetupColumn(this.columnDescription, "Description", "Description");
            this.listView.ListItemFormat += this.ListViewItemFormat;
            this.listView.Sort(this.columnTitle, true);
        }

        public override ExportData ExportData {
            get { return this.listView.ToExportData(); }
        }

        /// <summary>
        /// Matches on the group's Name and, when nothing matches, adds a group whose key and header
        /// are both the given name. For example, the designer groups are named "groupList" and
        /// "groupDocumentLibrary", so a model Group of "List" matches neither and creates a
        /// separate "List" group.
        /// </summary>
        private ListViewGroup EnsureGroup(string groupName) {
            var result = this.listView.Groups.Cast<ListViewGroup>().Where(g => g.Name == groupName).FirstOrDefault();
            if (result == null) {
                result = this.listView.Groups.Add(groupName, groupName);
            }

            return result;
        }

        void ListViewItemFormat(object sender, ListItemFormatEventArgs e)
        {
            // The cast expects every content item to be a NodeContentTypeModel, as
            // UpdateContentTypes produces; any other type throws InvalidCastException.
            var item = (NodeContentTypeModel)e.Item;
            var listViewItem = e.ListViewItem;
            listViewItem.ImageIndex = 0;
            listViewItem.Group = EnsureGroup(item.Group);
        }

        /// <summary>
        /// Gets the <b>NodeContentTypes</b> instance this control want to visualize
        /// </summary>
        protected new NodeContentTypes Node {
            // Yields null when the base node is not a NodeContentTypes, a case OnSelectionChanged
            // checks for.
            get { return base.Node as NodeContentTypes; }
        }

        #region INodeContentTypesView Members

        /// <summary>
        /// Enables or disables control's controls.
        /// </summary>
        protected override void EnableControls(bool enable) {
            base.EnableControls(enable);
            // Also toggles the console's content type ribbon panel, which the right-click menu is
            // built from.
            this.Node.Console.PanelContentType.Enabled = enable;
            this.listView.Enabled = enable;
        }

        /// <summary>
        /// Shows or hides controls belonging to whichever NodeView implementation.
        /// </summary>
        /// <remarks>NodeView owner invokes this method when it wants to show or hide control on the screen.</remarks>
        public override void ShowControls(bool show) {
            base.ShowControls(show);
            this.listView.Visible = show;
        }

        /// <summary>
        /// Gets the list of selected content types.
        /// </summary>
        public IEnumerable<ContentTypeItem> SelectedContentTypes {
            get {
                var items = this.listView.SelectedItems.Cast<ListViewItem>().Select(i=>i.Tag);

                var models = items.Cast<NodeContentTypeModel>();
                // Unwraps each row's model to its ContentTypeItem. The query is lazy, so it
                // reflects the selection at the time it is enumerated, not at the time the
                // property was read.
                return models.Select(i => i.Item);
            }
        }

        /// <summary>
        /// Updates control's content with list of items passed in argument.
        /// </summary>
        public void UpdateContentTypes(IEnumerable<ContentTypeItem> items) {
            // The row count is read after Redraw so that it reflects the new content; an empty
            // input sequence therefore shows the no-items state.
            this.listView.Content = items.Select(i => ItemToModelAdapter.Map(i));
            this.listView.Redraw();
            this.ShowNoItems(this.listView.Items.Count == 0);
        }

        public event EventHandler<ColumnHeaderVisibilityChangedEventArgs> ColumnVisibilityChanged;

        #endregion

        /// <summary>
        /// Handles ListView ItemSelectionChanged event
        /// </summary>
        private void listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
            if (this.selectionChangedInProgress) {
                return;
            }

            try {
                this.selectionChangedInProgress = true;
            }
            finally {
                this.selectionChangedInProgress = false;
            }

            // Stopping before starting resets the 200 ms countdown, so ten rapid selection changes
            // lead to one update, 200 ms after the last change.
            this.timerOnSelectionChanged.Stop();
            this.timerOnSelectionChanged.Start();
        }

        private void timerOnSelectionChanged_Tick(object sender, EventArgs e) {
            // This returns when the control is disposed or has no handle, as BeginInvoke needs
            // a live handle.
            if (this.IsDisposed || !this.IsHandleCreated) {
                return;
            }

            // The update is queued to the UI message loop, and the timer is stopped there, so it
            // does not keep ticking after the update.
            this.BeginInvoke((MethodInvoker)delegate {
                timerOnSelectionChanged.Stop();
                OnSelectionChanged();
            });
        }

        /// <summary>
        /// Actions to perform when this node has been selected in the Migrator Console tree.
        /// </summary>
        public override void OnSelectionChanged() {
            // Only the node selected in the tree drives the shared console buttons, so a view that
            // is not selected leaves them alone.
            if (this.Node == null || !this.Node.IsSelected) return;

            // Each button is written only when its state differs. Open in designer needs exactly
            // one selected row and the designer installed, information needs exactly one row, and
            // migrate, delete and download need at least one. With two rows selected, migrate,
            // delete and download are on, while information and open in designer are off.
            if (this.Node.Console.ButtonContentTypeOpenInDesigner.Enabled != (this.listView.SelectedItems.Count == 1 && this.Node.Console.IsDesignerInstalled))
                this.Node.Console.ButtonContentTypeOpenInDesigner.Enabled = this.listView.SelectedItems.Count == 1 && this.Node.Console.IsDesignerInstalled;

            // The tooltip is empty when the designer is installed and shows the not-available
            // message otherwise.
            if (this.Node.Console.ButtonContentTypeOpenInDesigner.ToolTip != (this.Node.Console.IsDesignerInstalled ? "" : Resources.StrSharePointDesignerNotAvailable))
                this.Node.Console.ButtonContentTypeOpenInDesigner.ToolTip = this.Node.Console.IsDesignerInstalled ? "" : Resources.StrSharePointDesignerNotAvailable;

            if (this.Node.Console.ButtonContentTypeMigrate.Enabled != this.listView.SelectedItems.Count > 0)
                this.Node.Console.ButtonContentTypeMigrate.Enabled = this.listView.SelectedItems.Count > 0;

            if (this.Node.Console.ButtonContentTypeInformation.Enabled != (this.listView.SelectedItems.Count == 1))
                this.Node.Console.ButtonContentTypeInformation.Enabled = this.listView.SelectedItems.Count == 1;

            if (this.Node.Console.ButtonContentTypeDelete.Enabled != this.listView.SelectedItems.Count > 0)
                this.Node.Console.ButtonContentTypeDelete.Enabled = this.listView.SelectedItems.Count > 0;

            if (this.Node.Console.ButtonContentTypeDownload.Enabled != this.listView.SelectedItems.Count > 0)
                this.Node.Console.ButtonContentTypeDownload.Enabled = this.listView.SelectedItems.Count > 0;
        }

        private void listView_MouseClick(object sender, MouseEventArgs e) {
            if (e.Button == System.Windows.Forms.MouseButtons.Right) {
                // The buttons are updated first so that the menu copied from the ribbon panel
                // matches the current selection.
                this.OnSelectionChanged();
                // The menu of the previous right-click is closed by now, so it is released here.
                this.contextMenu?.Dispose();
                (this.contextMenu = FenmeBexDesktopConsole.CreateContextMenuFromRibbonPanel(this.Node.Console.PanelContentType)).Show(this.listView,
                    e.Location);
            }
        }

        private void listView_ItemDrag(object sender, ItemDragEventArgs e) {
            // Offers only Copy as the drag effect, carrying the selected content types wrapped in
            // a ContentTypeItemCollection.
            DoDragDrop(new ContentTypeItemCollection(SelectedContentTypes), DragDropEffects.Copy);
        }

        public void RestoreVisibility(IEnumerable<string> hiddenColumnNames)
        {
            // Hands the names of the columns to hide to the list view, which also raises
            // ColumnVisibilityChanged for listeners of this control.
            this.listView.RestoreVisibility(hiddenColumnNames);
        }
    }
}
