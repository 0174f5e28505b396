/*
 * A wizard page that, each time it is shown, takes the workflow migration actions from its parent
 * page and lists in two read-only grids the lists and fields each action reports as unavailable,
 * writing every row to the log as well. Each grid is made tall enough for all its rows, and the
 * outer panel scrolls instead. A grid with no rows is hidden along with its label.
 * InitializeComponent builds the controls: a scrolling panel that holds a one-column table of
 * label and grid pairs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.MigrateWizard;

namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
    /// <summary>
    /// The report with lists and fields which workflows use
    /// and they are not exist on the target site.
    /// </summary>
    public class PageWarnings : PageBase
    {
        #region Private Fields
        /// <summary>
        /// Dispose releases this when it is set; InitializeComponent does not create it.
        /// </summary>
        private IContainer components;
        #endregion


        #region Controls
        private DataGridView dataGridLists;
        private Label labelLists;
        /// <summary>
        /// Cells are placed by each column's Index, so a row's layout follows the order given to
        /// Columns.AddRange in InitializeComponent, not the order the cells are filled in.
        /// </summary>
        private DataGridViewTextBoxColumn HeaderListWorkflowTitle;
        private DataGridViewTextBoxColumn HeaderListListTitle;
        private DataGridViewTextBoxColumn HeaderListListId;
        private DataGridView dataGridFields;
        private Label label1;
        private TableLayoutPanel tableLayoutPanel;
        private Panel panelScroll;
        
        private DataGridViewTextBoxColumn HeaderFieldWorkflowTitle;
        private DataGridViewTextBoxColumn HeaderFieldListTitle;
        private DataGridViewTextBoxColumn HeaderFieldFieldTitle;
        private DataGridViewTextBoxColumn HeaderFieldInternalName;
        private DataGridViewTextBoxColumn HeaderFieldListId;
        #endregion


        #region Constructors
        /// <summary>Standard constructor</summary>
        public PageWarnings()
        {
            // Builds the same controls as the wizard constructor, but goes through the base
            // parameterless constructor, so no wizard is passed to PageBase.
            InitializeComponent();
        }

        /// <summary>Create page with specified wizard</summary>
        public PageWarnings(Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();
        }
        #endregion


        #region Public Methods
        /// <summary>Occurs when page has been activated</summary>
        public override void Activated()
        {
            base.Activated();

            // The cast fails if the parent page is not a PageActions. Only workflow migration
            // actions are kept, ordered by title. The query is deferred, so it runs again in each
            // of the two loops below.
            var actions = ((PageActions)this.ParentPage).Actions
                .Select(act => new {Page = act, Workflow = act as ActionMigrateWorkflow})
                .Where(a => a.Workflow != null)
                .OrderBy(a => a.Workflow.WorkflowTitle)
                .Select(a => a.Workflow);

            #region  -- collecting and written missing lists to the log --
            // The heading is logged even when no rows follow it.
            WriteLogFull("Unavailable Lists: ");
            // Activated runs each time the page is shown, so rows from an earlier visit are
            // cleared first to avoid duplicates.
            dataGridLists.Rows.Clear();
            foreach (var act in actions)
            {
                // A null list title shows as N/A, and each workflow's lists are ordered by that
                // shown name. The "B" format gives braces and hyphens, and ToUpper makes the hex
                // digits upper case.
                var lists = act.UnavailableLists
                    .Select(lst => new {lst = lst, name = lst.Title ?? Properties.Resources.StrNA})
                    .OrderBy(l => l.name)
                    .Select(l => new 
                    {
                        WorkflowTitle = act.WorkflowTitle,
                        ListName = l.name, 
                        ListId = l.lst.Id.ToString("B").ToUpper()
                    });  
                foreach(var lst in lists)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    // CreateCells gives the row one cell per column of this grid, which makes the
                    // Index lookups below valid.
                    row.CreateCells(dataGridLists);

                    row.Cells[HeaderListWorkflowTitle.Index].Value  = lst.WorkflowTitle;
                    row.Cells[HeaderListListTitle.Index].Value      = lst.ListName;
                    row.Cells[HeaderListListId.Index].Value         = lst.ListId;

                    dataGridLists.Rows.Add(row);

                    // Each grid row gets one log line with the same three values.
                    WriteLogFull("  - Workflow={0}, ListTitle={1}, ListId={2}",
                        lst.WorkflowTitle, lst.ListName, lst.ListId);
                }

                // The grid only has a horizontal scroll bar, so it is sized to show every row and
                // the outer panel does the vertical scrolling. For example, a 20 px header, a 17
                // px scroll bar and three 22 px rows give 20 + 17 + 15 + 66 = 118. The sum covers
                // all rows so far, so the last pass sets the final height.
                int gridHeight = dataGridLists.ColumnHeadersHeight + 
                         SystemInformation.HorizontalScrollBarHeight + 15;
                // This runs inside the per-action loop over every row added so far. With no
                // actions, the grid keeps its designer height of 50, but it is hidden below in
                // that case anyway.
                foreach (DataGridViewRow r in dataGridLists.Rows)
                    gridHeight += r.Height;
                dataGridLists.Height = gridHeight;
            }

            // User-added rows are turned off, so RowCount counts only the rows added above; zero
            // means no action reported an unavailable list.
            if (dataGridLists.RowCount == 0)
            {
                // AutoSize is turned off first so that the zero height holds instead of the label
                // sizing to its text.
                labelLists.AutoSize = false;
                // The zero height lets the label's auto-sized table row collapse, so no gap is
                // left above the fields section.
                labelLists.Height = 0;
                labelLists.Visible = false;
                dataGridLists.Visible = false;
            }
            else
            {
                // AutoSize is restored because a later activation may find rows again.
                labelLists.AutoSize = true;
                labelLists.Visible = true;
                dataGridLists.Visible = true;
            }
            #endregion

            #region  -- collecting and written missing fields to the log --
            WriteLogFull("Unavailable Fields: ");
            // Cleared for the same reason as the lists grid: each activation rebuilds it from
            // scratch.
            dataGridFields.Rows.Clear();
            // Enumerating the deferred query again reads ParentPage.Actions afresh, so both
            // sections use the same source.
            foreach (var act in actions)
            {
                // Fields are ordered by internal name, not title. An empty title, as well as a
                // null one, shows as N/A.
                var fields = act.UnavailableFields
                    .OrderBy(f => f.InternalName)
                    .Select(f => new
                    {
                        WorkflowTitle = act.WorkflowTitle,
                        ListTitle = !string.IsNullOrEmpty(f.ParentListTitle) ? f.ParentListTitle : Properties.Resources.StrNA,
                        ListId  = f.ParentListId,
                        InternalName = f.InternalName,
                        Title = !string.IsNullOrEmpty(f.Title) ? f.Title : Properties.Resources.StrNA
                    });
                foreach (var f in fields)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    row.CreateCells(dataGridFields);

                    // The columns were added in the order workflow, list title, field title,
                    // internal name, ID; lookups by Index keep these assignments correct whatever
                    // order they are written in.
                    row.Cells[HeaderFieldWorkflowTitle.Index].Value = f.WorkflowTitle;
                    row.Cells[HeaderFieldInternalName.Index].Value  = f.InternalName;
                    row.Cells[HeaderFieldFieldTitle.Index].Value    = f.Title;
                    row.Cells[HeaderFieldListTitle.Index].Value     = f.ListTitle;
                    // This column is hidden, so the ID is stored but not displayed. The log below
                    // writes the Guid in its default format, not this one.
                    row.Cells[HeaderFieldListId.Index].Value = f.ListId.ToString("B").ToUpper();

                    dataGridFields.Rows.Add(row);

                    WriteLogFull("  - Workflow={0}, FieldInternalName={1}, FieldTitle={2}, ListTitle={3}, ListId={4}",
                        f.WorkflowTitle, f.InternalName, f.Title, f.ListTitle, f.ListId);
                }

                // Same sizing rule as the lists grid.
                int gridHeight = dataGridFields.ColumnHeadersHeight +
                         SystemInformation.HorizontalScrollBarHeight + 15;
                foreach (DataGridViewRow r in dataGridFields.Rows)
                    gridHeight += r.Height;
                dataGridFields.Height = gridHeight;
            }

            // Same hide and restore rule as the lists section, applied to the fields label and
            // grid.
            if (dataGridFields.RowCount == 0)
            {
                label1.AutoSize = false;
                label1.Height = 0;
                label1.Visible = false;
                dataGridFields.Visible = false;
            }
            else
            {
                label1.AutoSize = true;
                label1.Visible = true;
                dataGridFields.Visible = true;
            }
            #endregion
        }
        #endregion


        #region Overrides
        /// <summary>Outside resource cleanup</summary>
        protected override void Dispose(bool disposing)
        {
            // The base class disposes the child controls; only the components container is handled
            // here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// BeginInit and SuspendLayout hold back grid setup and layout until every property is set,
        /// and EndInit and ResumeLayout at the end apply them in one pass. Each control is placed
        /// in a table cell given explicitly, so the order of the Controls.Add calls does not
        /// matter: labels go in rows 0 and 2, grids in rows 1 and 3. The table auto-sizes inside an
        /// AutoScroll panel, so once the grids grow past the panel's 358 px height, the panel shows
        /// a scroll bar. The fields grid's list ID column is hidden.
        /// </summary>
        private void InitializeComponent()
        {
            dataGridLists = new DataGridView();
            HeaderListWorkflowTitle = new DataGridViewTextBoxColumn();
            HeaderListListTitle = new DataGridViewTextBoxColumn();
            HeaderListListId = new DataGridViewTextBoxColumn();
            labelLists = new Label();
            dataGridFields = new DataGridView();
            label1 = new Label();
            tableLayoutPanel = new TableLayoutPanel();
            panelScroll = new Panel();
            HeaderFieldWorkflowTitle = new DataGridViewTextBoxColumn();
            HeaderFieldListTitle = new DataGridViewTextBoxColumn();
            HeaderFieldFieldTitle = new DataGridViewTextBoxColumn();
            HeaderFieldInternalName = new DataGridViewTextBoxColumn();
            HeaderFieldListId = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(dataGridLists)).BeginInit();
            ((ISupportInitialize)(dataGridFields)).BeginInit();
            tableLayoutPanel.SuspendLayout();
            panelScroll.SuspendLayout();
            SuspendLayout();
            // 
            // dataGridLists
            // 
            dataGridLists.AllowUserToAddRows = false;
            dataGridLists.AllowUserToDeleteRows = false;
            dataGridLists.AllowUserToResizeRows = false;
            dataGridLists.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            dataGridLists.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridLists.BackgroundColor = SystemColors.Control;
            dataGridLists.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridLists.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridLists.Columns.AddRange(new DataGridViewColumn[] {
            HeaderListWorkflowTitle,
            HeaderListListTitle,
            HeaderListListId});
            dataGridLists.EditMode = DataGridViewEditMode.EditProgrammatically;
            dataGridLists.GridColor = SystemColors.Control;
            dataGridLists.Location = new Point(3, 16);
            dataGridLists.MultiSelect = false;
            dataGridLists.Name = "dataGridLists";
            dataGridLists.ReadOnly = true;
            dataGridLists.RowHeadersVisible = false;
            dataGridLists.ScrollBars = ScrollBars.Horizontal;
            dataGridLists.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridLists.Size = new Size(412, 50);
            dataGridLists.TabIndex = 1;
            // 
            // HeaderListWorkflowTitle
            // 
            HeaderListWorkflowTitle.HeaderText = "Workflow Title";
            HeaderListWorkflowTitle.Name = "HeaderListWorkflowTitle";
            HeaderListWorkflowTitle.ReadOnly = true;
            // 
            // HeaderListListTitle
            // 
            HeaderListListTitle.HeaderText = "List Title";
            HeaderListListTitle.Name = "HeaderListListTitle";
            HeaderListListTitle.ReadOnly = true;
            HeaderListListTitle.Width = 71;
            // 
            // HeaderListListId
            // 
            HeaderListListId.HeaderText = "List ID";
            HeaderListListId.Name = "HeaderListListId";
            HeaderListListId.ReadOnly = true;
            HeaderListListId.Width = 62;
            // 
            // labelLists
            // 
            labelLists.AutoSize = true;
            labelLists.Location = new Point(3, 0);
            labelLists.Name = "labelLists";
            labelLists.Size = new Size(276, 13);
            labelLists.TabIndex = 0;
            labelLists.Text = "Lists used in workflow that are not exist on the target site:";
            // 
            // dataGridFields
            // 
            dataGridFields.AllowUserToAddRows = false;
            dataGridFields.AllowUserToDeleteRows = false;
            dataGridFields.AllowUserToResizeRows = false;
            dataGridFields.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            dataGridFields.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridFields.BackgroundColor = SystemColors.Control;
            dataGridFields.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridFields.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridFields.Columns.AddRange(new DataGridViewColumn[] {
            HeaderFieldWorkflowTitle,
            HeaderFieldListTitle,
            HeaderFieldFieldTitle,
            HeaderFieldInternalName,
            HeaderFieldListId});
            dataGridFields.EditMode = DataGridViewEditMode.EditProgrammatically;
            dataGridFields.GridColor = SystemColors.Control;
            dataGridFields.Location = new Point(3, 85);
            dataGridFields.MultiSelect = false;
            dataGridFields.Name = "dataGridFields";
            dataGridFields.ReadOnly = true;
            dataGridFields.RowHeadersVisible = false;
            dataGridFields.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridFields.Size = new Size(412, 50);
            dataGridFields.TabIndex = 3;
            // 
            // label1
            // 
            label1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)));
            label1.AutoSize = true;
            label1.Location = new Point(3, 69);
            label1.Name = "label1";
            label1.Size = new Size(282, 13);
            label1.TabIndex = 2;
            label1.Text = "Fields used in workflow that are not exist on the target site:";
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            tableLayoutPanel.AutoSize = true;
            tableLayoutPanel.BackColor = SystemColors.Control;
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel.Controls.Add(labelLists, 0, 0);
            tableLayoutPanel.Controls.Add(dataGridLists, 0, 1);
            tableLayoutPanel.Controls.Add(dataGridFields, 0, 3);
            tableLayoutPanel.Controls.Add(label1, 0, 2);
            tableLayoutPanel.Location = new Point(3, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 4;
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.Size = new Size(418, 150);
            tableLayoutPanel.TabIndex = 3;
            // 
            // panelScroll
            // 
            panelScroll.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            panelScroll.AutoScroll = true;
            panelScroll.Controls.Add(tableLayoutPanel);
            panelScroll.Location = new Point(26, 3);
            panelScroll.Name = "panelScroll";
            panelScroll.Size = new Size(424, 358);
            panelScroll.TabIndex = 4;
            // 
            // HeaderFieldWorkflowTitle
            // 
            HeaderFieldWorkflowTitle.HeaderText = "Workflow Title";
            HeaderFieldWorkflowTitle.Name = "HeaderFieldWorkflowTitle";
            HeaderFieldWorkflowTitle.ReadOnly = true;
            // 
            // HeaderFieldListTitle
            // 
            HeaderFieldListTitle.HeaderText = "List Title";
            HeaderFieldListTitle.Name = "HeaderFieldListTitle";
            HeaderFieldListTitle.ReadOnly = true;
            HeaderFieldListTitle.Width = 71;
            // 
            // HeaderFieldFieldTitle
            // 
            HeaderFieldFieldTitle.HeaderText = "Title";
            HeaderFieldFieldTitle.Name = "HeaderFieldFieldTitle";
            HeaderFieldFieldTitle.ReadOnly = true;
            HeaderFieldFieldTitle.Width = 52;
            // 
            // HeaderFieldInternalName
            // 
            HeaderFieldInternalName.HeaderText = "Internal Name";
            HeaderFieldInternalName.Name = "HeaderFieldInternalName";
            HeaderFieldInternalName.ReadOnly = true;
            HeaderFieldInternalName.Width = 98;
            // 
            // HeaderFieldListId
            // 
            HeaderFieldListId.HeaderText = "List ID";
            HeaderFieldListId.Name = "HeaderFieldListId";
            HeaderFieldListId.ReadOnly = true;
            HeaderFieldListId.Visible = false;
            HeaderFieldListId.Width = 62;
            // 
            // PageWarnings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            Controls.Add(panelScroll);
            Description = "Review fields and lists that are not exist on the target site.";
            Name = "PageWarnings";
            Size = new Size(450, 372);
            Title = "Invalid Fields";
            ((ISupportInitialize)(dataGridLists)).EndInit();
            ((ISupportInitialize)(dataGridFields)).EndInit();
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            panelScroll.ResumeLayout(false);
            panelScroll.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
