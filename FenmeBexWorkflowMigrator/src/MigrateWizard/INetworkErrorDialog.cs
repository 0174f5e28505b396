using FenmeBex.WorkflowManagement;

namespace FenmeBex.WorkflowMigrator.MigrateWizard
{
    /// <summary>
    /// Dialog that can inform about the issues with failed file downloads during the migration.
    /// It allows retry operation without losing the current migration progress.
    /// </summary>
    internal interface INetworkErrorDialog : IUserDialog
    {
        /// <summary>
        /// Set by the dialog so the caller can decide whether to retry the failed download or stop.
        /// </summary>
        RetriableNetworkErrorDialogResult Result { get; set; }
    }
}
