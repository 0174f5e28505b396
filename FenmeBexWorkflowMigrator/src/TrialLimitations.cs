/*
 * Fixed feature switches and item caps for the trial build, with workflow migration off and lists,
 * uploads and downloads capped.
 */
namespace FenmeBex.WorkflowMigrator
{
    public static class TrialLimitations
    {
        public static bool EnableListMigration { get; } = true;
        public static bool EnableWorkflowMigration { get; } = false;
        public static bool EnableFilesUpload { get; } = true;
        public static bool EnableFilesDownload { get; } = true;

        public static int? MaxListItems { get; } = 100;
        /// <summary>
        /// Static initializers run in textual order, so this copies the 100 already set above, as
        /// does the next line.
        /// </summary>
        public static int? MaxUploadFiles { get; } = MaxListItems;
        public static int? MaxDownloadFiles { get; } = MaxListItems;
    }
}
