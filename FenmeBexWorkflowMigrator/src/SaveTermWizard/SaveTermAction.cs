/*
 * Builds a package from the given term items and writes it to the target file. Save progress is
 * copied into PercentDone and StatusMessage. Each term's retry handler is subscribed for the
 * length of the save and unsubscribed afterwards.
 */
using System;
using System.Drawing;
using System.Linq;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common;

namespace FenmeBex.WorkflowMigrator.SaveTermWizard
{
    /// <summary>
    /// Saves the term sets to a package file.
    /// </summary>
    internal class SaveTermAction : PageActionBase
    {
        private readonly TermItem[] _terms;
        private readonly string _targetFile;

        public SaveTermAction(TermItem[] terms, string targetFile, LogFile logFile)
            : base(Properties.Resources.StrDownloadTermButton, logFile)
        {
            _terms = terms;
            _targetFile = targetFile;
        }

        protected override void RunInternal()
        {
            // Falls back to the generic saving text when a progress event carries no message, so
            // the status line never goes blank mid-save.
            EventHandler<WorkflowManagement.UpdateProgressEventArgs> packageProgress = (sender, e) =>
            {
                PercentDone = e.PercentDone;
                StatusMessage = !string.IsNullOrEmpty(e.Message) ? e.Message : Properties.Resources.StrSaving;
            };
            // Terms without a Context are skipped. The handlers are collected into an array once,
            // so the finally block unsubscribes exactly the set that was subscribed.
            var retryHandlers = _terms.Where(t => t.Context != null).Select(t => t.Context.RetryHandler).ToArray();
            using (var package = new Package())
            {
                try
                {
                    foreach (var handler in retryHandlers)
                        SubscribeRetryLimitExceeded(handler);
                    package.SaveProgress += packageProgress;
                    package.Terms.AddRange(_terms);
                    package.Save(_targetFile);
                    // Cleared only after a successful save. If Save throws, the last progress
                    // message is left in place.
                    StatusMessage = string.Empty;
                }
                finally
                {
                    // Runs even when Save throws, so the handlers and the progress delegate are
                    // detached before the package is disposed.
                    foreach (var handler in retryHandlers)
                        UnsubscribeRetryLimitExceeded(handler);
                    package.SaveProgress -= packageProgress;
                }
            }
        }

        public override Image GetImage()
        {
            return Properties.Resources.ImgListDownload16;
        }

        public override string GetLockName()
        {
            return "SaveTermAction";
        }
    }
}
