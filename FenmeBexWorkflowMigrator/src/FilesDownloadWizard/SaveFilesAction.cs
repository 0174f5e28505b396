/*
 * Downloads the files of one list to a local folder as a single wizard action, optionally limited
 * to a set of source folders. RunInternal creates an ItemFilesDownloader and attaches three
 * handlers to it: one for progress, one for per-item trial limits and one for download failures.
 * It also subscribes to the list context's retry handler, then calls SaveItems once per source
 * folder, or once with a null folder when none are given. Progress is rescaled so that each folder
 * fills an equal share of 100 percent. The handlers and the retry subscription are removed in a
 * finally block, so this happens even when SaveItems throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Lists;

using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.MigrateWizard;

namespace FenmeBex.WorkflowMigrator.FilesDownloadWizard
{
    internal sealed class SaveFilesAction : PageActionBase
    {
        public SaveFilesAction(ListItem listItem, string targetFolder, bool isLicensed, LogFile logFile)
            : base(listItem.Title, logFile)
        {
            _listItem = listItem;
            _targetFolder = targetFolder;
            _isLicensed = isLicensed;
        }

        public MigrationItemAlreadyExists ExistingAction { get; set; } = MigrationItemAlreadyExists.Cancel;
        public SaveDocumentHistoryOption SaveHistory { get; set; }
        /// <summary>
        /// An empty sequence means the whole list is saved in one SaveItems call with a null source
        /// folder.
        /// </summary>
        public IEnumerable<string> SourceFolders { get; set; } = new string[] { };

        protected override void RunInternal()
        {
            int processed = 0;
            // The count and array are taken once; the progress lambda reads maxFolders and the
            // captured processed counter on every report.
            var maxFolders = SourceFolders.Count();
            var folders = SourceFolders.ToArray();

            var saver = new ItemFilesDownloader
            {
                ExistingAction = ExistingAction,
                SaveHistory = SaveHistory,
            };
            EventHandler<UpdateProgressEventArgs> reportProgress = (e, a) =>
            {
                StatusMessage = a.Message;
                // With no folders there is a single pass, so the downloader's percentage is used
                // unchanged.
                if (maxFolders == 0)
                {
                    PercentDone = a.PercentDone;
                }
                else
                {
                    // Completed folders count 100 each and the current one adds its own
                    // percentage, divided by the folder count with integer division. For example,
                    // 4 folders, 1 done and the second at 50% gives (100 + 50) / 4 = 37.
                    PercentDone = (processed * 100 + a.PercentDone) / maxFolders;
                }
            };
            EventHandler<ItemProcessedEventArgs> itemProcessed = (e, a) =>
            {
                // disable actions after maximum if not licensed
                if (!_isLicensed)
                {
                    if (TrialLimitations.MaxDownloadFiles.HasValue)
                    {
                        // The comparison is strict, so with a limit of 10 the stop flag is first
                        // set when ItemsProcessed reports 11.
                        if (a.ItemsProcessed > TrialLimitations.MaxDownloadFiles.Value)
                        {
                            a.StopProcessing = true;
                        }
                    }
                }
            };
            saver.ReportProgress += reportProgress;
            saver.FileDownloadFailed += FileDownloadFailed;
            saver.ItemProcessed += itemProcessed;

            // subscribe to manage retry limit exceeded
            if (_listItem.Context != null)
            {
                SubscribeRetryLimitExceeded(_listItem.Context.RetryHandler);
            }

            try
            {
                if (SourceFolders.Any())
                {
                    processed = 0;
                    while (processed < maxFolders)
                    {
                        saver.SaveItems(_listItem, folders[processed], _targetFolder);
                        // The counter is incremented only after SaveItems returns, so during a
                        // folder the progress lambda still counts it as unfinished.
                        processed++;
                    }
                }
                else
                {
                    saver.SaveItems(_listItem, null, _targetFolder);
                }
            }
            finally
            {
                saver.ReportProgress -= reportProgress;
                saver.ItemProcessed -= itemProcessed;
                saver.FileDownloadFailed -= FileDownloadFailed;

                //unsubscribe retry limit exceeded
                if (_listItem.Context != null)
                {
                    UnsubscribeRetryLimitExceeded(_listItem.Context.RetryHandler);
                }
            }
        }

        public override Image GetImage()
        {
            return Resources.ImgListDownloadFiles16;
        }

        public override string GetLockName()
        {
            return "SaveFilesAction";
        }

        /// <summary>
        /// Asks the user through a dialog request; e is marked handled with the dialog's result
        /// only when a result came back, otherwise it is left as the downloader raised it.
        /// </summary>
        private void FileDownloadFailed(object sender, FileUploadFailedEventArgs e)
        {
            var dialog = new FileUploadFailedDialog(e.Filename, e.Error);
            var eventArgs = new UserDialogEventArgs(dialog);
            RaiseUserDialogRequested(eventArgs);

            if (eventArgs.HasDialogResult)
            {
                e.Handled = true;
                e.Result = dialog.Result;
            }
        }

        private readonly ListItem _listItem;
        private readonly string _targetFolder;
        private readonly bool _isLicensed;
    }
}
