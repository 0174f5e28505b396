using FenmeBex.WorkflowManagement;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Dialog that can inform about issues during the "copy to folder" operation.
    /// It should inform the user about the failed files and give the user the opportunity
    /// to cancel that operation.
    /// </summary>
    internal interface IFileCopyFailedDialog : IUserDialog
    {
        FileCopyFailedDialogResult Result { get; set; }
    }

    /// <summary>
    /// Explicit values keep the numbers fixed if members are reordered.
    /// </summary>
    internal enum AutoRetryDialogResult
    {
        Retry = 0,
        Skip = 1,
        SkipAll = 2,
        Cancel = 3,
    }
}
