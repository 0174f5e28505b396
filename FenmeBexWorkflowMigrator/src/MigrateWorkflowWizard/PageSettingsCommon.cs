/*
 * Fills shared lookup tables for the workflow settings pages from the wizard's target site, using
 * a background worker. A derived page calls RunWorkerAsync. The worker runs LoadLists, which does
 * four things: it loads the web's lists while holding a lock on the shared context, clears and
 * refills the association, history and task tables, and records whether the server is version 15
 * or later. OnRunWorkerCompleted then reports any error, and derived pages can override it to use
 * the results. The content type table is created here but never filled by this class, and its ID
 * column holds strings rather than Guids.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
    /// <summary>
    /// Base of the workflow settings pages: reads the target site's lists in the background
    /// into the association, history and task list tables (ID, DisplayName), in the order the
    /// site returns them, so the first row is the oldest list.
    /// </summary>
    public class PageSettingsCommon : PageBase
    {
        /// <summary>
        /// Base template numbers that LoadLists compares with each list's BaseTemplate to pick the
        /// history or task table; a list matching none of them lands in no typed table.
        /// </summary>
        private const int TasksTemplate = 107, GanttTasksTemplate = 171, WorkflowHistoryTemplate = 140;
        private readonly BackgroundWorker worker = new BackgroundWorker();
        protected DataTable _tableAssociationList, _tableHistoryList, _tableTaskList, _tableContentType;

        public PageSettingsCommon()
        {
            CreateTables();
        }

        /// <summary>
        /// Only this constructor attaches the worker handlers; the parameterless one just creates
        /// the tables.
        /// </summary>
        public PageSettingsCommon(Wizard wizard)
            : base(wizard)
        {
            CreateTables();
            worker.DoWork += (s, e) => LoadLists();
            // Forwards to the virtual method so a derived page can override completion handling
            // and still reach the error report by calling base.
            worker.RunWorkerCompleted += (s, e) => OnRunWorkerCompleted(s, e);
        }

        protected static class ColumnNames
        {
            public const string ID = "ID";
            public const string DisplayName = "DisplayName";
        }

        /// <summary>
        /// The wizard's target context; callers lock it while they use it.
        /// </summary>
        protected ClientContextEx ClientContext => Wizard.TargetClientContext;

        protected bool IsWorkerBusy => worker.IsBusy;

        protected bool IsWorkflowServicesAvailable { get; private set; }

        protected void RunWorkerAsync()
        {
            worker.RunWorkerAsync();
        }

        protected virtual void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown inside LoadLists arrives here as e.Error; the full text
            // including the stack goes to the log, and only the message goes to the user.
            if (e.Error != null)
            {
                WriteLogFull(e.Error.ToString());
                MessageBox.Show(this, e.Error.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected static DataView CreateDataView(DataTable table)
        {
            // The view sorts by display name for display only; the table keeps its load order,
            // which GetOldestRowId relies on.
            return new DataView(table) { Sort = ColumnNames.DisplayName };
        }

        protected static Guid GetOldestRowId(DataTable table)
        {
            // Reads row 0, the first row LoadLists added; an empty table gives Guid.Empty instead
            // of throwing.
            return table.Rows.Count == 0 ? Guid.Empty : (Guid)table.Rows[0][ColumnNames.ID];
        }

        protected Guid? GetListIdByName(string name)
        {
            // Searches the association table only, ignoring case, so "Tasks" matches a list titled
            // "tasks"; the first matching row wins when titles repeat, and null comes back when
            // nothing matches.
            var row = _tableAssociationList.Rows.Cast<DataRow>().FirstOrDefault(r => string.Equals(r[ColumnNames.DisplayName] as string, name, StringComparison.OrdinalIgnoreCase));
            return row == null ? (Guid?)null : (Guid)row[ColumnNames.ID];
        }

        protected static bool IsWorkflowNameValid(string name)
        {
            // Rejects null, empty and whitespace-only names and any name holding one of the listed
            // characters: "Approve/Reject" fails, "Approve Reject" passes.
            return !string.IsNullOrWhiteSpace(name) && name.IndexOfAny("~\"#%&*:<>?/\\{|}".ToCharArray()) < 0;
        }

        private void CreateTables()
        {
            _tableAssociationList = CreateTable();
            _tableHistoryList = CreateTable();
            _tableTaskList = CreateTable();
            _tableContentType = new DataTable();
            // Content type IDs are kept as strings, unlike the Guid IDs of the list tables.
            _tableContentType.Columns.Add(ColumnNames.ID, typeof(string));
            _tableContentType.Columns.Add(ColumnNames.DisplayName, typeof(string));
        }

        private static DataTable CreateTable()
        {
            var table = new DataTable();
            table.Columns.Add(ColumnNames.ID, typeof(Guid));
            table.Columns.Add(ColumnNames.DisplayName, typeof(string));
            return table;
        }

        private void LoadLists()
        {
            var context = ClientContext;
            var lists = context.Web.Lists;
            // The lock serializes this round trip with other users of the same context, since the
            // worker runs off the UI thread.
            lock (context)
                context.Execute(() => context.Load(lists));
            // Clearing first keeps a second run from duplicating every row.
            foreach (var table in new[] { _tableAssociationList, _tableHistoryList, _tableTaskList })
                table.Rows.Clear();
            foreach (var list in lists)
            {
                // History lists go to the history table, task and Gantt task lists to the task
                // table, and any other template to none.
                var table = list.BaseTemplate == WorkflowHistoryTemplate ? _tableHistoryList
                    : list.BaseTemplate == TasksTemplate || list.BaseTemplate == GanttTasksTemplate ? _tableTaskList : null;
                table?.Rows.Add(list.Id, list.Title);
                // Independent of the choice above: every list not marked hidden, including visible
                // task and history lists, is also offered as an association list.
                if (!list.Hidden)
                    _tableAssociationList.Rows.Add(list.Id, list.Title);
            }
            // A major version of 16 gives true, 14 gives false.
            IsWorkflowServicesAvailable = context.ServerVersion.Major >= 15;
        }
    }

    /// <summary>
    /// One workflow: the rows of the multi-workflow page for it.
    /// </summary>
    public class PageSettings : PageSettingsMulti
    {
        public PageSettings()
        {
        }

        public PageSettings(Wizard wizard)
            : base(wizard)
        {
        }
    }

    /// <summary>
    /// The lists a 2013 list workflow subscribes to, as display names separated by "; ".
    /// </summary>
    public class SubscriptionListsColumn : DataGridViewTextBoxColumn
    {
        public SubscriptionListsColumn(DataTable associationLists)
        {
            // The table is kept as given, not copied, so rows loaded into it later show through
            // this property.
            AssociationLists = associationLists;
            ToolTipText = "List names separated by \"; \"";
        }

        public DataTable AssociationLists { get; }
    }
}
