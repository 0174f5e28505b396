namespace FenmeBex.WorkflowMigrator
{
    public enum OverwriteDialogResult
    {
        Overwrite,
        Merge,
        Skip,
        Rename,
        Cancel
    }

    /// <summary>
    /// Dialog that should solve the conflict, when the files already exist at the target.
    /// The user can choice, what to do.
    /// </summary>  
    public interface IOverwriteDialog : IUserDialog
    {
        OverwriteDialogResult Result { get; }
        /// <summary>
        /// When set, IsApplyToAll lets one answer apply to every later conflict in the same
        /// operation.
        /// </summary>
        bool EnableApplyToAllOption { get; set; }
        bool EnableMergeOption { get; set; }
        bool IsApplyToAll { get; set; }
    }
}
