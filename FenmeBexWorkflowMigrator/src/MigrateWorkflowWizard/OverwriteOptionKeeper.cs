/*
 * Asks, possibly from worker threads, whether an existing target item may be overwritten, and
 * remembers the answer once the user applies it to all or cancels. Calls are serialised by a lock,
 * and the dialog runs on the parent form's UI thread through Invoke, which blocks the caller until
 * the user answers.
 */
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;

namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
    public class OverwriteOptionKeeper
    {
        #region DataMembers
        private OverwriteDialogResult? _choice;
        private readonly object SyncRoot = new object();
        private readonly Form _parentForm;
        private bool _showApplyToAll;
        private bool _isApplyToAll;
        #endregion

        #region Ctor
        public OverwriteOptionKeeper(Form parent, bool showApplyToAll = true)
        {
            _parentForm = parent;
            _showApplyToAll = showApplyToAll;
        }
        #endregion

        #region Public methods
        public OverwriteDialogResult GetOverwriteChoice(MigrationItem item, string migrationItemName, string sourceUrl, string targetUrl)
        {
            lock (SyncRoot)
            {
                // A cached choice answers every later call, so after Cancel or an apply-to-all
                // answer no dialog appears again.
                if (_choice != null) return _choice.Value;

                var result = OverwriteDialogResult.Cancel;
                // A disposed parent yields Cancel without caching it.
                if (_parentForm.IsDisposed) return OverwriteDialogResult.Cancel;

                _parentForm.Invoke(new MethodInvoker(() =>
                {
                    //there is possibility that parent form is closed at this time
                    if (!_parentForm.IsHandleCreated || _parentForm.IsDisposed)
                        return;
                    IOverwriteDialog overwriteDlg = new OverwriteDialogTaskDlg
                        (Utils.GetMigrationItemTypeString(item), migrationItemName, sourceUrl, targetUrl);
                    overwriteDlg.EnableApplyToAllOption = EnableApplyToAllOption;
                    overwriteDlg.EnableMergeOption = EnableMergeOption;
                    overwriteDlg.IsApplyToAll = _isApplyToAll;
                    overwriteDlg.ShowDialog(_parentForm);
                    // The apply-to-all tick is kept and preset in the next dialog.
                    _isApplyToAll = overwriteDlg.IsApplyToAll;
                    result = overwriteDlg.Result;
                }));

                // If the form lost its handle inside Invoke, result stays Cancel and is cached as
                // well.
                if (_isApplyToAll || result == OverwriteDialogResult.Cancel)
                {
                    _choice = result;
                }

                return result;
            }
        }
        #endregion

        #region Properties
        public bool EnableApplyToAllOption { get { return _showApplyToAll; } set { _showApplyToAll = value; } }

        public bool EnableMergeOption { get; set; }

        public bool IsApplyToAll { get { return _isApplyToAll; } set { _isApplyToAll = value; } }
        #endregion
    }
}
