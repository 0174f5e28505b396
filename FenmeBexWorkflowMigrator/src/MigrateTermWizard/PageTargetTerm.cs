/*
 * Loads the target site's term stores on a background worker each time the wizard moves forward
 * onto this page, and lets the user pick the parent node for the migrated term items. Activated
 * calls BeginRefreshData, which clears and disables the tree, shows the status panel and starts
 * the worker. DoWork fills the shared _stores field, and RunWorkerCompleted passes it to the tree
 * through UpdateControls. IsDataValid keeps Next disabled while loading, when nothing or a
 * placeholder is selected, or when the selected node cannot hold the first item's type. The page
 * is revalidated on every selection or focus change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using PelriRia.ExchangeSearch.Controls;
using FenmeBex.WorkflowManagement.MigrateUI;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowManagement.Taxonomy;

namespace FenmeBex.WorkflowMigrator.MigrateTermWizard
{
    /// <summary>
    /// Wizard page where the user picks the parent for migrated term items from the target site's
    /// term stores, loaded on a background worker.
    /// </summary>
    public class PageTargetTerm : PageBase
    {
        private IContainer components;
        private BackgroundWorker bwRefreshData;
        private Panel panelRefreshStatus;
        private Panel panelControls;
        private Label labelPrompt;
        /// <summary>
        /// Written on the worker thread and read on the UI thread only after the worker has
        /// finished. If a load fails, UpdateControls is skipped and the cleared tree stays empty.
        /// </summary>
        private TermStore[] _stores;
        private TreeListColumn treeListColumnTitle;
        private Label labelRefreshingLists;
        private TermsListControl treeList;

        /// <summary>
        /// Builds the controls only; unlike the wizard constructor, it leaves
        /// IsDisableTermStoreSelection unset.
        /// </summary>
        public PageTargetTerm()
        {
            InitializeComponent();
        }

        public PageTargetTerm(Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            // Lets store nodes be selected; IsDataValid then decides whether a store is an
            // acceptable parent for the item type.
            treeList.IsDisableTermStoreSelection = false;
        }
        /// <summary>
        /// Gets target term item that is selected by current user.
        /// </summary>
        public TermItem TargetTerm
        {
            get
            {
                // Only the first selected node counts. The cast gives null when its tag is not a
                // TermItem.
                if (treeList.Selection.Count <= 0)
                    return null;

                return treeList.Selection[0].Tag as TermItem;
            }
        }

        public override void Activated()
        {
            base.Activated();

            // refresh data only when moving forward
            if (Wizard.MoveForward)
            {
                BeginRefreshData();
            }
        }

        public override bool IsDataValid
        {
            get
            {
                if (treeList.Selection.Count == 0)
                    return false;
                // Placeholder nodes carry a FakeTerm tag and can never be chosen as a target.
                if (treeList.Selection.Cast<TreeListNode>().Any(n => n.Tag is FakeTerm))
                    return false;
                // Stays invalid while loading so Next cannot be pressed before the tree is filled.
                if (bwRefreshData.IsBusy)
                    return false;

                // A null target, from a tag that is not a TermItem, fails neither type check below
                // and is left to base.IsDataValid.
                var target = treeList.Selection[0].Tag as TermItem;

                // A term set needs a group as parent, so a store alone is rejected; a term needs a
                // set or another term, so stores and groups are rejected.
                if (Wizard.Items[0] is TermSet && target is TermStore)
                    return false;
                
                // For example, when migrating a Term, a selected TermGroup returns false, while a
                // selected TermSet goes on to the base check.
                if (Wizard.Items[0] is Term)
                    if (target is TermStore || target is TermGroup)
                        return false;
                    

                // invoke base assertion
                return base.IsDataValid;
            }
        }

        private void BeginRefreshData()
        {
            // A load already running is reused rather than started twice; its completion handler
            // fills the tree.
            if (bwRefreshData.IsBusy)
                return;

            // show refreshing panel
            treeList.Nodes.Clear();
            // Only the first term is consulted, so all items are assumed to be of the same type.
            treeList.TermItemNotExpandType = GetTermTypeLimit(Wizard.Terms[0]);
            panelControls.Enabled = false;
            panelRefreshStatus.Visible = true;
            // Revalidating here disables Next, because IsDataValid sees the worker as busy.
            Wizard.ValidatePage(this);
            // start refreshing
            bwRefreshData.RunWorkerAsync();
        }

        /// <summary>
        /// Returns the tree level at which expansion stops: for a term set the groups, for a group
        /// the stores. Terms return null, so there is no limit.
        /// </summary>
        private Type GetTermTypeLimit(TermItem item)
        {
            if (item is TermSet )
                return typeof (TermGroup);

            if (item is TermGroup)
                return typeof (TermStore);

            if (item is TermStore)
                return typeof(TermStore);

            return null;
        }

        /// <summary>
        /// Runs off the UI thread, so it only stores results; the controls are touched in
        /// RunWorkerCompleted.
        /// </summary>
        private void bwRefreshData_DoWork(object sender, DoWorkEventArgs e)
        {
            // get metadata
            var service = TaxonomyService.Create(Wizard.TargetClientContext);

            // An exception thrown here is caught by the BackgroundWorker and arrives as e.Error in
            // the completed handler.
            _stores = service.GetTermStores();

        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends, whether or not it failed, so the panels are
        /// restored in both cases.
        /// </summary>
        private void bwRefreshData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // populate controls
            if (e.Error != null)
            {
                // The full exception text goes to the log, while the dialog shows only the
                // message.
                WriteLogFull(e.Error.ToString());
                MessageBox.Show(this, e.Error.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                UpdateControls();
            }

            // hide refreshing panel
            panelControls.Enabled = true;
            panelRefreshStatus.Visible = false;
            // Revalidate now that the worker is idle and the tree may hold a valid selection.
            Wizard.ValidatePage(this);
        }

        private void UpdateControls()
        {
            // Called only after a load that raised no error. TermItemNotExpandType was set before
            // the load began.
            treeList.TermStores = _stores;
        }

        /// <summary>
        /// Selection and focus changes both revalidate, so the Next state follows the current node.
        /// </summary>
        private void treeList_SelectionChanged(object sender, EventArgs e)
        {
            ValidatePage();
        }

        private void treeList_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            ValidatePage();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The status panel overlaps the bottom of the controls panel and starts hidden. The tree
        /// starts with one placeholder row, which BeginRefreshData removes when it clears the
        /// nodes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bwRefreshData = new System.ComponentModel.BackgroundWorker();
            this.panelRefreshStatus = new System.Windows.Forms.Panel();
            this.labelRefreshingLists = new System.Windows.Forms.Label();
            this.panelControls = new System.Windows.Forms.Panel();
            this.treeList = new TermsListControl();
            this.treeListColumnTitle = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.labelPrompt = new System.Windows.Forms.Label();
            this.panelRefreshStatus.SuspendLayout();
            this.panelControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            this.SuspendLayout();
            // 
            // bwRefreshData
            // 
            this.bwRefreshData.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwRefreshData_DoWork);
            this.bwRefreshData.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwRefreshData_RunWorkerCompleted);
            // 
            // panelRefreshStatus
            // 
            this.panelRefreshStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelRefreshStatus.Controls.Add(this.labelRefreshingLists);
            this.panelRefreshStatus.Location = new System.Drawing.Point(33, 333);
            this.panelRefreshStatus.Name = "panelRefreshStatus";
            this.panelRefreshStatus.Size = new System.Drawing.Size(404, 22);
            this.panelRefreshStatus.TabIndex = 12;
            this.panelRefreshStatus.Visible = false;
            // 
            // labelRefreshingLists
            // 
            this.labelRefreshingLists.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRefreshingLists.BackColor = System.Drawing.SystemColors.Info;
            this.labelRefreshingLists.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelRefreshingLists.Location = new System.Drawing.Point(0, 0);
            this.labelRefreshingLists.Name = "labelRefreshingLists";
            this.labelRefreshingLists.Size = new System.Drawing.Size(401, 20);
            this.labelRefreshingLists.TabIndex = 0;
            this.labelRefreshingLists.Text = "Downloading data from the SharePoint website...";
            this.labelRefreshingLists.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelControls
            // 
            this.panelControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControls.Controls.Add(this.treeList);
            this.panelControls.Controls.Add(this.labelPrompt);
            this.panelControls.Location = new System.Drawing.Point(0, 3);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(450, 369);
            this.panelControls.TabIndex = 13;
            // 
            // treeList
            // 
            this.treeList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnTitle});
            this.treeList.Location = new System.Drawing.Point(12, 18);
            this.treeList.LookAndFeel.SkinName = "Office 2013";
            this.treeList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.treeList.Name = "treeList";
            this.treeList.BeginUnboundLoad();
            this.treeList.AppendNode(new object[] {
            "There are no items to show in this view."}, -1, 0, 0, 3);
            this.treeList.EndUnboundLoad();
            this.treeList.OptionsBehavior.Editable = false;
            this.treeList.OptionsView.ShowIndicator = false;
            this.treeList.Size = new System.Drawing.Size(435, 348);
            this.treeList.TabIndex = 11;
            this.treeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList_FocusedNodeChanged);
            this.treeList.SelectionChanged += new System.EventHandler(this.treeList_SelectionChanged);
            // 
            // treeListColumnTitle
            // 
            this.treeListColumnTitle.Caption = "Title";
            this.treeListColumnTitle.FieldName = "Title";
            this.treeListColumnTitle.MinWidth = 51;
            this.treeListColumnTitle.Name = "treeListColumnTitle";
            this.treeListColumnTitle.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumnTitle.Visible = true;
            this.treeListColumnTitle.VisibleIndex = 0;
            // 
            // labelPrompt
            // 
            this.labelPrompt.AutoSize = true;
            this.labelPrompt.Location = new System.Drawing.Point(9, 2);
            this.labelPrompt.Name = "labelPrompt";
            this.labelPrompt.Size = new System.Drawing.Size(207, 13);
            this.labelPrompt.TabIndex = 3;
            this.labelPrompt.Text = "Select a parent term set for migrated items:";
            // 
            // PageTargetTerm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRefreshStatus);
            this.Controls.Add(this.panelControls);
            this.Description = "Select target term set that will contain all migrated terms.";
            this.Name = "PageTargetTerm";
            this.Title = "Target Term Set";
            this.panelRefreshStatus.ResumeLayout(false);
            this.panelControls.ResumeLayout(false);
            this.panelControls.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
