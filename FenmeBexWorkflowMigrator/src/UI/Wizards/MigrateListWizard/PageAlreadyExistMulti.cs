/*
 * Wizard page that lists the migrate-list actions whose new title is already among the wizard's
 * list titles, and lets the user choose per list what to do. Activated fills the grid when the
 * wizard moves forward, with one row per such action preset to Cancel. Deactivated reads each row
 * back and passes the chosen OverwriteDialogResult to the matching action through
 * SetAlreadyExistsAction. The combo column offers AlreadyExistActionValue items bound by their
 * Value and Title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.MigrateListWizard;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.MigrateListWizard
{
    public partial class PageAlreadyExistMulti : PageBase
    {
        public PageAlreadyExistMulti()
        {
            InitializeComponent();
            InitializeControls();
        }

        public PageAlreadyExistMulti(Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            InitializeControls();
        }

        private void InitializeControls()
        {
            // With ValueType and ValueMember set, each action cell holds the enum value itself,
            // not the wrapper. That is why Activated stores the enum and Deactivated casts the
            // cell value straight to it.
            columnAlreadyExistAction.ValueType = typeof(OverwriteDialogResult);
            columnAlreadyExistAction.DisplayMember = "Title";
            columnAlreadyExistAction.ValueMember = "Value";
            // Only these four choices are offered; Skip has a display text but is not listed, so
            // the grid never yields it.
            columnAlreadyExistAction.Items.AddRange(new object[]
            {
                new AlreadyExistActionValue(OverwriteDialogResult.Cancel),
                new AlreadyExistActionValue(OverwriteDialogResult.Overwrite),
                new AlreadyExistActionValue(OverwriteDialogResult.Merge),
                new AlreadyExistActionValue(OverwriteDialogResult.Rename),
            });
        }

        class AlreadyExistActionValue
        {
            /// <summary>
            /// Maps each value to its display text; Cancel is shown with StrAskLater. ToString
            /// throws KeyNotFoundException for a value missing here.
            /// </summary>
            static readonly Dictionary<OverwriteDialogResult, string> stringValues = new Dictionary<OverwriteDialogResult, string>()
            {
                { OverwriteDialogResult.Overwrite, Resources.StrOverwrite },
                { OverwriteDialogResult.Merge, Resources.StrMerge },
                { OverwriteDialogResult.Skip, Resources.StrSkip },
                { OverwriteDialogResult.Rename, Resources.StrRename },
                { OverwriteDialogResult.Cancel, Resources.StrAskLater },
            };

            public AlreadyExistActionValue() { }

            public AlreadyExistActionValue(OverwriteDialogResult value)
            {
                this.Value = value;
            }

            /// <summary>
            /// Equality rests on Value alone, matching GetHashCode, so two wrappers around the same
            /// enum value compare equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null) { return false; }
                var asValue = obj as AlreadyExistActionValue;
                if (asValue != null)
                {
                    return Value.Equals(asValue.Value);
                }
                else
                {
                    return false;
                }
            }

            public override int GetHashCode()
            {
                return this.Value.GetHashCode();
            }

            public OverwriteDialogResult Value { get; set; }
            public string Title { get { return this.ToString(); } }
            public override string ToString() { return stringValues[this.Value]; }
        }

        // model class of a grid row
        class GridRow
        {
            public GridRow(string title, OverwriteDialogResult value)
            {
                Title = title;
                Value = new AlreadyExistActionValue(value);
            }
            public string Title { get; set; }
            public AlreadyExistActionValue Value { get; set; }
        }

        public override void Activated()
        {
            base.Activated();
            
            // Rows are rebuilt only when moving forward; returning from a later page keeps the
            // user's choices.
            if (Wizard.MoveForward)
            {
                dataGridView.Rows.Clear();
                foreach (var action in AlreadyExisting)
                {
                    var row = new DataGridViewRow();
                    row.CreateCells(dataGridView);

                    // Values follow the column order: title first, then the action.
                    row.SetValues(action.Options.NewListTitle, OverwriteDialogResult.Cancel);
                    dataGridView.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Re-evaluated on each access against the current initial actions and list titles.
        /// </summary>
        IEnumerable<ActionMigrateList> AlreadyExisting
        {
            get
            {
                return Wizard.PageActions.InitialActions
                    .OfType<ActionMigrateList>()
                    .Where(a => Wizard.ListTitles.Contains(a.Options.NewListTitle));
           }
        }

        public override bool Deactivated()
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                var listTitle = (string)row.Cells[columnListTitle.Index].Value;
                // Unboxes the enum stored in the cell, relying on the binding set in
                // InitializeControls.
                var action = (OverwriteDialogResult)row.Cells[columnAlreadyExistAction.Index].Value;

                // SingleOrDefault throws InvalidOperationException if two actions share a title
                // ignoring case; rows with no matching action are skipped.
                var toBeSet = AlreadyExisting.SingleOrDefault(a => a.Options.NewListTitle.Equals(listTitle, StringComparison.OrdinalIgnoreCase));
                if (toBeSet != null)
                {
                    toBeSet.SetAlreadyExistsAction(action);
                }
            }

            return base.Deactivated();
        }

        public new Wizard Wizard { get { return (Wizard)base.Wizard; } }
           
        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
