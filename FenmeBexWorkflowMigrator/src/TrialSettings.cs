/*
 * Static flags recording whether the trial warning has been shown for lists, uploads and
 * downloads; each one starts false.
 */
namespace FenmeBex.WorkflowMigrator
{
    internal static class TrialSettings
    {
        public static bool TrialWarningDisplayedForList;
        public static bool TrialWarningDisplayedForUpload;
        public static bool TrialWarningDisplayedForDownload;
    }
}
