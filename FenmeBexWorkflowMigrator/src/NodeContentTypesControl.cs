/*
 * Shows a node's content types in a sortable, grouped list and keeps the console's content-type
 * ribbon buttons in step with the selection. UpdateContentTypes fills the list and tags each row
 * with its ContentTypeItem, which SelectedContentTypes, drag-and-drop and the button logic read
 * back. Each selection change restarts a timer, and its tick queues OnSelectionChanged, so a burst
 * of changes ends in one button update. A right click runs that update at once, before opening a
 * context menu built from the ribbon panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.DesktopConsole;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;
using PelriRia.ExchangeUtils.SnapInLib;

namespace FenmeBex.WorkflowMigrator
{
    public partial class NodeContentTypesControl : NodeSiteChildControl, INodeContentTypesView, IExportListView
    {
        public NodeContentTypesControl(NodeContentTypes node) : base(node)
        {
            InitializeComponent();

            // The Explorer theme is applied only on OS major version 6 or later.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                ConsoleInterop.SetExplorerTheme(listView);
            }

            // Marks column 0 as ascending at start, matching the designer's ascending sort.
            listView.SetSortIcon(0, SortOrder.Ascending);
            listView.ColumnClick += listView_ColumnClick;

            listViewImageList.Images.Add(Resources.ImgContentType16);
        }

        protected NodeContentTypes Node
        {
            get { return base.Node as NodeContentTypes; }
        }

        /// <summary>
        /// Besides the base controls, this enables or disables the console's content-type ribbon
        /// panel together with the list.
        /// </summary>
        protected override void EnableControls(bool enable)
        {
            base.EnableControls(enable);
            Node.Console.PanelContentType.Enabled = enable;
            listView.Enabled = enable;
        }

        public override void ShowControls(bool show)
        {
            base.ShowControls(show);
            listView.Visible = show;
        }

        /// <summary>
        /// Clicking the column that is already sorted flips its direction; any other column, or
        /// having no comparer yet, installs a new ascending comparer. For example, when sorted by
        /// column 0, clicking column 2 sorts it ascending, and clicking column 2 again turns it
        /// descending, with the icon following.
        /// </summary>
        void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            var comparer = listView.ListViewItemSorter as ListViewItemComparer;
            var sortOrder = SortOrder.Ascending;

            if (comparer != null && comparer.ColumnIndex == e.Column)
            {
                comparer.IsAscending = !comparer.IsAscending;
                sortOrder = comparer.IsAscending ? SortOrder.Ascending : SortOrder.Descending;
            }
            else
            {
                listView.ListViewItemSorter = new ListViewItemComparer(e.Column, true);
            }

            listView.Sort();
            listView.SetSortIcon(e.Column, sortOrder);
        }

        #region INodeContentTypesView Members

        /// <summary>
        /// This is a lazy query over the current selection that runs when enumerated; a row whose
        /// Tag isn't a ContentTypeItem yields null.
        /// </summary>
        public IEnumerable<ContentTypeItem> SelectedContentTypes
        {
            get { return listView.SelectedItems.Cast<ListViewItem>().Select(lvi => lvi.Tag as ContentTypeItem); }
        }

        #endregion

        public void UpdateContentTypes(IEnumerable<ContentTypeItem> items)
        {
            // Rebuilds the list from scratch between BeginUpdate and EndUpdate, so it repaints
            // once.
            listView.BeginUpdate();
            listView.Items.Clear();

            foreach (var item in items)
            {
                // Sub-items follow the column order Group, Parent, Source (from Scope) and
                // Description, and a missing parent shows the not-available string. Image 0 is the
                // only image, added in the constructor.
                var lvi = new ListViewItem(item.Title)
                {
                    Group = EnsureGroup(item.Group),
                    ImageIndex = 0,
                    SubItems = { item.Group, item.Parent != null ? item.Parent.Title : Resources.StrNA, item.Scope, item.Description},
                    Tag = item
                };

                listView.Items.Add(lvi);
            }
            listView.EndUpdate();

            // Empty input leaves no rows and switches to the no-items state.
            ShowNoItems(listView.Items.Count == 0);
        }

        /// <summary>
        /// Finds a group by Name and, when none matches, adds one whose name and header are both
        /// groupName, so repeated group strings share a single group.
        /// </summary>
        private ListViewGroup EnsureGroup(string groupName)
        {
            var group = listView.Groups.Cast<ListViewGroup>().Where(g => g.Name == groupName).FirstOrDefault();
            if (group == null)
            {
                group = listView.Groups.Add(groupName, groupName);
            }

            return group;
        }

        bool selectionChangedInProgress = false;

        private void listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (selectionChangedInProgress)
            {
                return;
            }

            try
            {
                selectionChangedInProgress = true;
            }
            finally
            {
                selectionChangedInProgress = false;
            }

            // Stopping and then starting restarts the 200 ms interval, so the tick fires only
            // after the selection has been quiet that long.
            timerOnSelectionChanged.Stop();
            timerOnSelectionChanged.Start();
        }

        private void timerOnSelectionChanged_Tick(object sender, EventArgs e)
        {
            // Skips BeginInvoke once the control is disposed or before its handle exists, since
            // BeginInvoke needs a handle.
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }

            BeginInvoke(new MethodInvoker(() =>
            {
                // Stopping inside the queued call makes each quiet period end in a single update.
                timerOnSelectionChanged.Stop();

                OnSelectionChanged();
            }));
        }


        public override void OnSelectionChanged()
        {
            // The buttons belong to the shared console ribbon, so only the selected node sets
            // them.
            if (Node == null || !Node.IsSelected) return;

            // main ribbon:

            {
                // Each block assigns only when the value differs, which avoids needless ribbon
                // updates. Open in designer needs exactly one row and an installed designer;
                // without the designer, its tool tip explains why.
                bool enabled = listView.SelectedItems.Count == 1 && Node.Console.IsDesignerInstalled;
                if (Node.Console.ButtonContentTypeOpenInDesigner.Enabled != enabled)
                {
                    Node.Console.ButtonContentTypeOpenInDesigner.Enabled = enabled;
                }

                string toolTip = Node.Console.IsDesignerInstalled ? "" : Resources.StrSharePointDesignerNotAvailable;
                if (Node.Console.ButtonContentTypeOpenInDesigner.ToolTip != toolTip)
                {
                    Node.Console.ButtonContentTypeOpenInDesigner.ToolTip = toolTip;
                }
            }

            {
                // Migrate, delete and download accept one or more rows, while information needs
                // exactly one.
                bool enabled = listView.SelectedItems.Count > 0;
                if (Node.Console.ButtonContentTypeMigrate.Enabled != enabled)
                {
                    Node.Console.ButtonContentTypeMigrate.Enabled = enabled;
                }
            }

            {
                bool enabled = listView.SelectedItems.Count == 1;
                if (Node.Console.ButtonContentTypeInformation.Enabled != enabled)
                {
                    Node.Console.ButtonContentTypeInformation.Enabled = enabled;
                }
            }

            {
                bool enabled = listView.SelectedItems.Count > 0;

                if (Node.Console.ButtonContentTypeDelete.Enabled != enabled)
                {
                    Node.Console.ButtonContentTypeDelete.Enabled = enabled;
                }
            }

            {
                bool enabled = listView.SelectedItems.Count > 0;

                if (Node.Console.ButtonContentTypeDownload.Enabled != enabled)
                {
                    Node.Console.ButtonContentTypeDownload.Enabled = enabled;
                }
            }
        }

        private void listView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Refreshes the button states first, so the context menu built from the panel
                // matches the current selection.
                OnSelectionChanged();

                var contextMenu = FenmeBexDesktopConsole.CreateContextMenuFromRibbonPanel(Node.Console.PanelContentType);
                contextMenu.Show(listView, e.Location);
            }
        }

        private void listView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Drags a copy of all selected content types as one collection, not just the row being
            // dragged.
            var selectedItems = listView.SelectedItems.Cast<ListViewItem>()
                .Select(lvi => lvi.Tag as ContentTypeItem);

            var itemCollection = new ContentTypeItemCollection();
            itemCollection.AddRange(selectedItems);

            DoDragDrop(itemCollection, DragDropEffects.Copy);
        }
    }

}
