/*
 * Lists a site's workflows in a ListViewEx that holds model rows mapped from WorkflowItemBase. The
 * ListItemFormat handler puts each row into one of four groups with a matching icon. Selecting a
 * row deselects any selected rows of another workflow kind, and a 200 ms timer holds back the
 * ribbon update until the selection settles. Column visibility changes from ListViewEx are raised
 * again as this view's ColumnVisibilityChanged, which NodeSiteChild subscribes to, and
 * RestoreVisibility hands saved column names back. Dragging copies the selected workflows as a
 * WorkflowItemBaseCollection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.DesktopConsole;
using FenmeBex.Migrator.UI.Model.Workflows;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.UI;
using FenmeBex.WorkflowMigrator.UI.Controls;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// The site's workflows as model rows grouped by workflow kind, with the column menu of
    /// ListViewEx; selection keeps to one kind, as in NodeWorkflowsControl.
    /// </summary>
    public class NodeWorkflowsControlEx : NodeSiteChildControl, INodeWorkflowsView, INodeSiteColumnView
    {
        private ListViewEx listView;
        private ColumnHeader columnTitle, columnType, columnModifiedBy, columnCreated, columnModified, columnPlatform;
        private Timer timerOnSelectionChanged;
        /// <summary>
        /// Guards against re-entry, because unselecting rows inside the selection handler raises
        /// ItemSelectionChanged again.
        /// </summary>
        private bool selectionChangedInProgress;

        public NodeWorkflowsControlEx(NodeWorkflows node)
            : base(node)
        {
            InitializeComponent();
            // These keys must match the ImageKey values set in ListViewItemFormat; the two
            // reusable kinds share one icon.
            listView.SmallImageList.Images.Add("List", Resources.ImgListWorkflow16);
            listView.SmallImageList.Images.Add("Reusable", Resources.ImgReusableWorkflow16);
            listView.SmallImageList.Images.Add("Site", Resources.ImgSiteWorkflow16);
            listView.EnableHideColumns(this);
            listView.ColumnVisibilityChanged += (s, a) => ColumnVisibilityChanged?.Invoke(s, a);
            listView.SetupColumn(columnTitle, "Title", "Title");
            listView.SetupColumn(columnType, "WorkflowType", "WorkflowType", o => Utils.GetWorkflowTypeString((WorkflowTemplateType)o));
            listView.SetupColumn(columnModifiedBy, "ModifiedBy", "ModifiedBy");
            listView.SetupColumn(columnCreated, "Created", "Created", o => ((DateTime)o).ToLocalTime().ToString());
            listView.SetupColumn(columnModified, "Modified", "Modified", o => ((DateTime)o).ToLocalTime().ToString());
            // Formatters receive the raw model value. Dates are shown in local time, and the
            // engine is shown as 2010 for SharePoint2007 and as 2013 for any other value.
            listView.SetupColumn(columnPlatform, "Platform", "Platform", o => (WorkflowEngine)o == WorkflowEngine.SharePoint2007 ? "2010" : "2013");
            listView.ListItemFormat += ListViewItemFormat;
            listView.Sort(columnTitle, true);
        }

        protected new NodeWorkflows Node => base.Node as NodeWorkflows;

        public Guid DefaultHistoryList { get; set; }

        /// <summary>
        /// Evaluated each time it is enumerated, so it reflects the selection at that moment; the
        /// cast throws if a row's Tag is not a NodeWorkflowModel.
        /// </summary>
        public IEnumerable<WorkflowItemBase> SelectedWorkflows =>
            listView.SelectedItems.Cast<ListViewItem>().Select(i => ((NodeWorkflowModel)i.Tag).WorkflowItem);

        public override ExportData ExportData => listView.ToExportData();

        public event EventHandler<ColumnHeaderVisibilityChangedEventArgs> ColumnVisibilityChanged;

        public void RestoreVisibility(IEnumerable<string> hiddenColumnNames)
        {
            listView.RestoreVisibility(hiddenColumnNames);
        }

        public void UpdateWorkflowsList(IEnumerable<WorkflowItemBase> items)
        {
            listView.Content = items.Select(i => ItemToModelAdapter.Map(i)).ToList();
            listView.Redraw();
            // Counts the rows in the list view, not the items passed in.
            ShowNoItems(listView.Items.Count == 0);
        }

        public override void OnSelectionChanged()
        {
            if (Node == null || !Node.IsSelected)
                return;
            var console = Node.Console;
            int count = listView.SelectedItems.Count;
            // The whole panel is disabled while a refresh runs or the site is disconnected.
            // Download, migrate and delete need at least one row; information and the designer
            // need exactly one, and the designer also needs the designer installed.
            console.PanelWorkflow.Enabled = Node.IsConnected && !Node.IsRefreshInProgress;
            console.ButtonWorkflowDownload.Enabled = count > 0;
            console.ButtonWorkflowMigrate.Enabled = count > 0;
            console.ButtonWorkflowInformation.Enabled = count == 1;
            console.ButtonWorkflowOpenInDesigner.Enabled = count == 1 && console.IsDesignerInstalled;
            console.ButtonWorkflowOpenInDesigner.ToolTip = console.IsDesignerInstalled ? string.Empty : Resources.StrSharePointDesignerNotAvailable;
            console.ButtonWorkflowDelete.Enabled = count > 0;
        }

        public override void ShowControls(bool show)
        {
            base.ShowControls(show);
            listView.Visible = show;
        }

        protected override void EnableControls(bool enable)
        {
            base.EnableControls(enable);
            // Unlike OnSelectionChanged, this does not check Node for null.
            Node.Console.PanelWorkflow.Enabled = enable;
            listView.Enabled = enable;
        }

        /// <summary>
        /// Only the four kinds the list shows get a row; the others are left out.
        /// </summary>
        private void ListViewItemFormat(object sender, ListItemFormatEventArgs e)
        {
            var lvi = e.ListViewItem;
            // Groups are looked up by the keys given in InitializeComponent.
            switch (((WorkflowModel)e.Item).WorkflowType)
            {
                case WorkflowTemplateType.ReusableWorkflowGlobal:
                    lvi.Group = listView.Groups["groupGloballyReusable"];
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
                    lvi.Remove();
                    break;
            }
        }

        private void listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (selectionChangedInProgress)
                return;
            try
            {
                selectionChangedInProgress = true;
                // With two list workflows selected, adding a site workflow deselects both, leaving
                // only the site workflow selected.
                if (e.IsSelected)
                {
                    var type = ((WorkflowModel)e.Item.Tag).WorkflowType;
                    foreach (ListViewItem lvi in listView.SelectedItems)
                        if (((WorkflowModel)lvi.Tag).WorkflowType != type)
                            lvi.Selected = false;
                }
            }
            finally
            {
                selectionChangedInProgress = false;
            }
            // Restarting the timer on each change makes OnSelectionChanged run once, 200 ms after
            // the last change, so a range selection firing many events causes one update; the
            // nested calls return before reaching this point.
            timerOnSelectionChanged.Stop();
            timerOnSelectionChanged.Start();
        }

        /// <summary>
        /// The group keys here are the ones ListViewItemFormat looks up. The right-click handler
        /// updates the ribbon at once instead of waiting for the timer, so the menu built from the
        /// workflow panel matches the current selection.
        /// </summary>
        private void InitializeComponent()
        {
            listView = new ListViewEx();
            columnTitle = new ColumnHeader { Text = "Name", Width = 200 };
            columnType = new ColumnHeader { Text = "Type", Width = 120 };
            columnModifiedBy = new ColumnHeader { Text = "Modified By", Width = 120 };
            columnCreated = new ColumnHeader { Text = "Created", Width = 120 };
            columnModified = new ColumnHeader { Text = "Modified", Width = 120 };
            columnPlatform = new ColumnHeader { Text = "Platform", Width = 70 };
            timerOnSelectionChanged = new Timer { Interval = 200 };
            SuspendLayout();
            listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listView.Columns.AddRange(new[] { columnTitle, columnType, columnModifiedBy, columnCreated, columnModified, columnPlatform });
            listView.Groups.AddRange(new[]
            {
                new ListViewGroup("groupListWorkflow", Resources.StrListWorkflow),
                new ListViewGroup("groupReusableWorkflow", Resources.StrReusableWorkflow),
                new ListViewGroup("groupGloballyReusable", Resources.StrGloballyReusableWorkflow),
                new ListViewGroup("groupSiteWorkflow", Resources.StrSiteWorkflow)
            });
            listView.FullRowSelect = true;
            listView.HideSelection = false;
            listView.SetBounds(0, 62, 449, 288);
            listView.SmallImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            listView.View = View.Details;
            listView.ItemSelectionChanged += listView_ItemSelectionChanged;
            listView.ItemDrag += (s, e) => DoDragDrop(new WorkflowItemBaseCollection(SelectedWorkflows), DragDropEffects.Copy);
            listView.MouseClick += (s, e) =>
            {
                if (e.Button != MouseButtons.Right)
                    return;
                OnSelectionChanged();
                FenmeBexDesktopConsole.CreateContextMenuFromRibbonPanel(Node.Console.PanelWorkflow).Show(listView, e.Location);
            };
            timerOnSelectionChanged.Tick += (s, e) =>
            {
                timerOnSelectionChanged.Stop();
                OnSelectionChanged();
            };
            Controls.Add(listView);
            Controls.SetChildIndex(header, 0);
            Controls.SetChildIndex(listView, 0);
            ResumeLayout(false);
        }
    }
}
