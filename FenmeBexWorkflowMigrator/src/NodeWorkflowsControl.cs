/*
 * Shows a node's workflows in a list view grouped by workflow type and keeps the ribbon's workflow
 * buttons in step with what is selected. UpdateWorkflowsList fills the list and stores each
 * workflow in its row's Tag, which the selection, drag and SelectedWorkflows code later reads
 * back. A selection change first trims the selection to a single workflow type, then restarts a
 * 200 ms timer; the tick posts OnSelectionChanged, so a burst of changes causes only one button
 * update. Column clicks install or flip a sorter, and dragging copies the selected workflows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BetterListViewExpress;
using FenmeBex.DesktopConsole;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Controller;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;
using FenmeBex.WorkflowMigrator.Properties;


namespace FenmeBex.WorkflowMigrator
{
    public partial class NodeWorkflowsControl : NodeSiteChildControl, INodeWorkflowsView
    {
        /// <summary>
        /// Re-entrancy guard: clearing Selected inside listView_ItemSelectionChanged raises that
        /// same event again, and those nested calls must return at once.
        /// </summary>
        private bool selectionChangedInProgress;

        public NodeWorkflowsControl(NodeWorkflows node) : base(node)
        {
            InitializeComponent();

            // Major version 6 is Windows Vista and later, so the Explorer theme is applied only
            // there.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                ConsoleInterop.SetExplorerTheme(listView);
            }

            // Shows the sort arrow on the Name column, matching the ascending Sorting set in the
            // designer, before any column has been clicked.
            listView.SetSortIcon(columnWorkflowTitle.Index, SortOrder.Ascending);
            listView.ColumnClick += listView_ColumnClick;

            Node = node;
        }

        protected NodeWorkflows Node { get; private set; }

        public Guid DefaultHistoryList { get; set; }

        /// <summary>
        /// Rebuilds the whole list from items. BeginUpdate and EndUpdate hold back repainting while
        /// rows are added. The group keys used below must match the Name values given to the groups
        /// in the designer.
        /// </summary>
        public void UpdateWorkflowsList(IEnumerable<WorkflowItemBase> items)
        {
            listView.BeginUpdate();

            listView.Items.Clear();

            foreach (var item in items)
            {
                var lvi = new ListViewItem(item.Title);

                switch (item.WorkflowType)
                {
                    case WorkflowTemplateType.ReusableWorkflowGlobal:
                        lvi.Group = listView.Groups["groupGloballyReusable"];
                        // No separate image exists for globally reusable workflows, so they share
                        // the Reusable icon.
                        lvi.ImageKey = "Reusable";
                        break;

                    case WorkflowTemplateType.List:
                        lvi.Group = listView.Groups["groupListWorkflow"];
                        lvi.ImageKey = "List";
                        break;

                    case WorkflowTemplateType.ReusableWorkflow:
                        lvi.Group = listView.Groups["groupReusableWorkflow"];
                        lvi.ImageKey = "Reusable";
                        break;

                    case WorkflowTemplateType.Site:
                        lvi.Group = listView.Groups["groupSiteWorkflow"];
                        lvi.ImageKey = "Site";
                        break;

                    default:
                        // A workflow of any other type is skipped before it is added, so it never
                        // appears and does not count toward the empty check at the end.
                        continue;
                }

                // These values must follow the column order Type, Modified By, Created Date,
                // Modified Date, Platform; the Type text is taken from the group header.
                lvi.SubItems.AddRange(new[]
                                          {
                                              lvi.Group.Header, item.ModifiedBy.DisplayName,
                                              item.TimeCreated.ToLocalTime().ToString(),
                                              item.TimeLastModified.ToLocalTime().ToString(),
                                              item.PlatformName
                                          });

                lvi.Tag = item;

                listView.Items.Add(lvi);
            }

            listView.EndUpdate();

            // The empty state also shows when items held only types that were skipped.
            ShowNoItems(listView.Items.Count == 0);
        }

        private void listView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Updates the button states right away instead of waiting for the timer, because
                // the context menu is built from the ribbon panel and should reflect the current
                // selection.
                OnSelectionChanged();
                FenmeBexDesktopConsole.CreateContextMenuFromRibbonPanel(Node.Console.PanelWorkflow).Show(listView, e.Location);
            }
        }

        private void listView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            var lvis = listView.SelectedItems.Cast<ListViewItem>().Select(lvi => lvi.Tag as WorkflowItemBase);

            DoDragDrop(new WorkflowItemBaseCollection(lvis), DragDropEffects.Copy);
        }

        public IEnumerable<WorkflowItemBase> SelectedWorkflows
        {
            get
            {
                // Deferred LINQ query: each enumeration reads the selection as it is at that
                // moment.
                return listView.SelectedItems.Cast<ListViewItem>().Select(lvi => lvi.Tag as WorkflowItemBase);
            }
        }

        private void listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (selectionChangedInProgress)
            {
                return;
            }

            try
            {
                selectionChangedInProgress = true;

                // Keeps the selection to one workflow type. For example, if two List workflows are
                // selected and the user adds a Site workflow, both List rows are deselected and
                // only the Site row stays selected.
                if (e.IsSelected)
                {
                    var selectedWorkflow = e.Item.Tag as WorkflowItemBase;
                    foreach (ListViewItem lvi in listView.SelectedItems)
                    {
                        if ((lvi.Tag as WorkflowItemBase).WorkflowType != selectedWorkflow.WorkflowType)
                        {
                            lvi.Selected = false;
                        }
                    }
                }
            }
            finally
            {
                selectionChangedInProgress = false;
            }
            // Stop followed by Start resets the 200 ms countdown, so the buttons update only once,
            // 200 ms after the last change in a burst.
            timerOnSelectionChanged.Stop();
            timerOnSelectionChanged.Start();
        }

        /// <summary>
        /// Does nothing unless the node is selected. Each ribbon property is written only when it
        /// differs from the value it should have. Download, Migrate and Delete need at least one
        /// selected row, Information needs exactly one, and Open in Designer also needs the
        /// designer to be installed; otherwise its tooltip explains why it is unavailable.
        /// </summary>
        public override void OnSelectionChanged()
        {
            if (!Node.IsSelected)
            {
                return;
            }

            Node.Console.PanelWorkflow.Enabled = (Node.IsConnected && !Node.IsRefreshInProgress);

            if (Node.Console.ButtonWorkflowDownload.Enabled != listView.SelectedItems.Count > 0)
            {
                Node.Console.ButtonWorkflowDownload.Enabled = listView.SelectedItems.Count > 0;
            }
            if (Node.Console.ButtonWorkflowMigrate.Enabled != listView.SelectedItems.Count > 0)
            {
                Node.Console.ButtonWorkflowMigrate.Enabled = listView.SelectedItems.Count > 0;
            }
            if (Node.Console.ButtonWorkflowInformation.Enabled != (listView.SelectedItems.Count == 1))
            {
                Node.Console.ButtonWorkflowInformation.Enabled = (listView.SelectedItems.Count == 1);
            }
            if (Node.Console.ButtonWorkflowOpenInDesigner.Enabled != (listView.SelectedItems.Count == 1 && Node.Console.IsDesignerInstalled))
            {
                Node.Console.ButtonWorkflowOpenInDesigner.Enabled = (listView.SelectedItems.Count == 1 && Node.Console.IsDesignerInstalled);
            }
            if (Node.Console.ButtonWorkflowOpenInDesigner.ToolTip != (Node.Console.IsDesignerInstalled ? "" : Resources.StrSharePointDesignerNotAvailable))
            {
                Node.Console.ButtonWorkflowOpenInDesigner.ToolTip = Node.Console.IsDesignerInstalled ? "" : Resources.StrSharePointDesignerNotAvailable;
            }
            if (Node.Console.ButtonWorkflowDelete.Enabled != listView.SelectedItems.Count > 0)
            {
                Node.Console.ButtonWorkflowDelete.Enabled = listView.SelectedItems.Count > 0;
            }
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clicking the column that is already sorted reverses the existing sorter's direction.
        /// Clicking any other column installs a new ascending sorter, using a date comparer for the
        /// two date columns.
        /// </summary>
        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            var sorter = listView.ListViewItemSorter as ListViewItemComparer;
            var sortOrder = SortOrder.Ascending;

            if (sorter != null && sorter.ColumnIndex == e.Column)
            {
                sorter.IsAscending = !sorter.IsAscending;
                sortOrder = sorter.IsAscending ? SortOrder.Ascending : SortOrder.Descending;
            }
            else
            {
                if (e.Column == columnCreatedDate.Index || e.Column == columnModifiedDate.Index)
                {
                    listView.ListViewItemSorter = new DateTimeListItemItemComparer(e.Column, true);
                }
                else
                {
                    listView.ListViewItemSorter = new ListViewItemComparer(e.Column, true);
                }
            }

            listView.Sort();
            listView.SetSortIcon(e.Column, sortOrder);
        }

        protected override void EnableControls(bool enable)
        {
            base.EnableControls(enable);

            // The ribbon panel is enabled or disabled together with the list.
            Node.Console.PanelWorkflow.Enabled = enable;
            listView.Enabled = enable;
        }

        public override void ShowControls(bool show)
        {
            base.ShowControls(show);

            listView.Visible = show;
        }

        private void timerOnSelectionChanged_Tick(object sender, EventArgs e)
        {
            // Bails out when the control is disposed or without a handle; BeginInvoke needs a
            // window handle.
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }
            // The timer is stopped inside the posted call, so each burst of selection changes runs
            // OnSelectionChanged only once.
            BeginInvoke(new MethodInvoker(() =>
            {
                timerOnSelectionChanged.Stop();
                OnSelectionChanged();
            }));
        }
    }
}
