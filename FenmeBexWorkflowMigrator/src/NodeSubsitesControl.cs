/*
 * Shows a parent node's subsites in a details list with name, URL and local last-modified time,
 * and mirrors each subsite as a NodeSite child in the console tree. UpdateSubsites is the entry
 * point: it rebuilds every row and creates any missing child node, giving each new node the
 * injected retry handler factory and the parent site's sign-in settings. Double-clicking a row
 * finds the child node by the row's text, connects it and selects it. ShowControls and
 * EnableControls pass the same flag to the base class and then to the list view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;
using Microsoft.SharePoint.Client;
using PelriRia.ExchangeUtils.SnapInLib;
using FenmeBex.DesktopConsole;
using FenmeBex.Network;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Lists the parent site's subsites and keeps one NodeSite child in the tree for each subsite
    /// display name.
    /// </summary>
    public class NodeSubsitesControl : NodeSiteChildControl, INodeSubsitesView
    {
        /// <summary>
        /// Passed to every NodeSite that UpdateSubsites creates. The constructor rejects null.
        /// </summary>
        private readonly IRetryHandlerFactory retryHandlerFactory;

        private System.ComponentModel.IContainer components = null;
        private PelriRia.ExchangeUtils.SnapInLib.ListViewFilter listView;
        private System.Windows.Forms.ColumnHeader columnSiteTitle;
        private System.Windows.Forms.ColumnHeader columnSiteUrl;
        private System.Windows.Forms.ColumnHeader columnModifiedDate;
        private System.Windows.Forms.ImageList imageListIcons;

        public NodeSubsitesControl(IRetryHandlerFactory retryHandlerFactory, NodeSubsites node) 
            : base(node)
        {
            // Must run first, because the following lines use the list view and image list that it
            // creates.
            this.InitializeComponent();
            // The Explorer theme is applied only when the OS major version is 6 or higher.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                ConsoleInterop.SetExplorerTheme(this.listView);
            }
            this.listView.Shaded = false;
            // This is the only image, at index 0, which every row uses.
            this.imageListIcons.Images.Add(Resources.ImgSite16);
            // The null check comes after the UI setup, so a null factory throws only after the
            // controls are built.
            this.retryHandlerFactory = retryHandlerFactory ?? throw new ArgumentNullException(nameof(retryHandlerFactory));
        }

        /// <summary>
        /// Null when the base node is some other type, because the cast uses as.
        /// </summary>
        protected NodeSubsites Node => base.Node as NodeSubsites;

        public override void ShowControls(bool show)
        {
            base.ShowControls(show);
            this.listView.Visible = show;
        }

        protected override void EnableControls(bool enable)
        {
            base.EnableControls(enable);
            this.listView.Enabled = enable;
        }

        public void UpdateSubsites(IEnumerable<Subsite> items)
        {
            try
            {
                // Both update pairs are closed in the finally block, so a failure while
                // enumerating items cannot leave the list or console frozen.
                this.Node.Console.BeginUpdate();

                this.listView.BeginUpdate();
                // Each call replaces every row, while existing child nodes stay in the tree.
                this.listView.Items.Clear();
                foreach (var item in items)
                {
                    var lvItem = new System.Windows.Forms.ListViewItem(item.DisplayName);
                    // Sub-items must follow the column order: Url, then Modified Date.
                    lvItem.SubItems.AddRange(new[] { item.Url, item.TimeLastModified.ToLocalTime().ToString() });
                    // The row keeps its Subsite object in Tag.
                    lvItem.Tag = item;
                    lvItem.ImageIndex = 0;
                    this.listView.Items.Add(lvItem);

                    // Child nodes are matched by display name and never removed here. Two subsites
                    // with the same name share the first node.
                    var node = this.Node.GetFirstChild<NodeSite>(item.DisplayName);
                    if (node == null)
                    {
                        // A new node gets the parent site's authentication method, username and
                        // password as they are during this call.
                        node = new NodeSite(this.retryHandlerFactory, item.DisplayName, item.Url, this.Node.Parent.AuthenticationMethod, this.Node.Parent.CurrentUsername, this.Node.Parent.CurrentPassword);
                        this.Node.AddChildNode(node);
                    }
                }
                // An empty sequence switches the control to its no-items state.
                ShowNoItems(this.listView.Items.Count == 0);
            }
            finally
            {
                this.listView.EndUpdate();
                // Closes the console update that the try block opened first, after the list's own
                // update is closed.
                this.Node.Console.EndUpdate(true);
            }
        }

        public override void OnSelectionChanged()
        {
            if (this.Node != null && this.Node.IsSelected)
            {
            }
        }

        private void listView_ItemDrag(object sender, ItemDragEventArgs e)
        {
        }

        private void listView_DoubleClick(object sender, EventArgs e)
        {
            // Acts only on exactly one selected row, which also covers an empty selection.
            if (this.listView.SelectedItems.Count != 1)
            {
                return;
            }

            // Looks the node up by the row text, the same display name used when the nodes were
            // created. If no node matches, the double-click does nothing.
            var site = this.Node.GetFirstChild<NodeSite>(this.listView.SelectedItems[0].Text);
            if (site != null)
            {
                // Connects before selecting, so the selected node already has a connection.
                site.Connect();
                site.Select();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns the image list, so disposing it also releases the icons.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The list view is anchored on all four sides, allows a single
        /// selection, sorts ascending as strings and uses the details view. It is wired to the drag
        /// and double-click handlers. The order of the columns set here fixes the order of the
        /// sub-items in UpdateSubsites.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("List", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Document Library", System.Windows.Forms.HorizontalAlignment.Left);
            this.listView = new PelriRia.ExchangeUtils.SnapInLib.ListViewFilter();
            this.columnSiteTitle = new System.Windows.Forms.ColumnHeader();
            this.columnSiteUrl = new System.Windows.Forms.ColumnHeader();
            this.columnModifiedDate = new System.Windows.Forms.ColumnHeader();
            this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnSiteTitle,
            this.columnSiteUrl,
            this.columnModifiedDate});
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
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.ShadeColor = System.Drawing.Color.WhiteSmoke;
            this.listView.Size = new System.Drawing.Size(449, 288);
            this.listView.SmallImageList = this.imageListIcons;
            this.listView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView.SortOrder = true;
            this.listView.SortType = PelriRia.ExchangeUtils.SnapInLib.LVFDataType.String;
            this.listView.TabIndex = 9;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView_ItemDrag);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // columnSiteTitle
            // 
            this.columnSiteTitle.Text = "Site Name";
            this.columnSiteTitle.Width = 150;
            // 
            // columnSiteUrl
            // 
            this.columnSiteUrl.Text = "Url";
            this.columnSiteUrl.Width = 200;
            // 
            // columnModifiedDate
            // 
            this.columnModifiedDate.Text = "Modified Date";
            this.columnModifiedDate.Width = 120;
            // 
            // imageListIcons
            // 
            this.imageListIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListIcons.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // NodeSubsitesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Name = "NodeSubsitesControl";
            this.Controls.SetChildIndex(this.header, 0);
            this.Controls.SetChildIndex(this.listView, 0);
            this.ResumeLayout(false);
        }
    }
}
