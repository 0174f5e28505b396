/*
 * Adapts the general auto-retry dialog to the file-copy and network error dialog interfaces by
 * translating between its own result enum and each interface's result enum. The file-save variant
 * builds its message from a format resource, the filename shortened in the middle to 30
 * characters, a new line and the exception message. The network variant hands the exception
 * straight to the base. Each explicit interface Result reads through a dictionary lookup and
 * writes through a reverse search of the same table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FormsTimer = System.Windows.Forms.Timer;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator
{
    internal class AutoRetryFileSaveDialog : AutoRetryDialog, IFileCopyFailedDialog
    {
        /// <summary>
        /// The getter can only return values keyed here, and the lookup throws KeyNotFoundException
        /// if the base Result holds any other value.
        /// </summary>
        private readonly Dictionary<AutoRetryDialogResult, FileCopyFailedDialogResult> resultMapping =
            new Dictionary<AutoRetryDialogResult, FileCopyFailedDialogResult>
                {
                    {AutoRetryDialogResult.Cancel, FileCopyFailedDialogResult.Cancel},
                    {AutoRetryDialogResult.Retry, FileCopyFailedDialogResult.Retry},
                    {AutoRetryDialogResult.Skip, FileCopyFailedDialogResult.Skip},
                    {AutoRetryDialogResult.SkipAll, FileCopyFailedDialogResult.SkipAll}
                };

        public AutoRetryFileSaveDialog(string filename, Exception ex)
            : base(string.Format(Resources.StrFileSaveFailedDialogText, StringUtils.TruncateMiddle(filename, 30)) +
                   Environment.NewLine +
                   ex.Message)
        { }

        FileCopyFailedDialogResult IFileCopyFailedDialog.Result
        {
            get { return resultMapping[Result]; }
            set
            {
                // Reverse lookup by value, which is unique because the mapping is one-to-one;
                // First throws InvalidOperationException for an unmapped value.
                Result = resultMapping.First(kvp => kvp.Value == value).Key;
            }
        }
    }

    internal class AutoRetryNetworkDialog : AutoRetryDialog, INetworkErrorDialog
    {
        private readonly Dictionary<AutoRetryDialogResult, RetriableNetworkErrorDialogResult> resultMapping;

        public AutoRetryNetworkDialog(Exception exception)
            : base(exception)
        {
            // Only Cancel and Retry are mapped, so setting any other network result fails in the
            // reverse search below.
            resultMapping = new Dictionary<AutoRetryDialogResult, RetriableNetworkErrorDialogResult>
                                {
                                    {AutoRetryDialogResult.Cancel, RetriableNetworkErrorDialogResult.Cancel},
                                    {AutoRetryDialogResult.Retry, RetriableNetworkErrorDialogResult.Retry}
                                };
        }

        RetriableNetworkErrorDialogResult INetworkErrorDialog.Result
        {
            get { return resultMapping[Result]; }
            set
            {
                // For example, setting Retry finds the pair keyed by AutoRetryDialogResult.Retry
                // and stores that key in the base Result.
                Result = resultMapping.First(kvp => kvp.Value == value).Key;
            }
        }
    }
}
