/*
 * Saves the selected content types into one package file on disk. While the save runs, package
 * progress events update the action's percentage and status. The retry handler of each content
 * type that has a context is hooked to the base's retry-limit handling. Every hook is removed in
 * the finally block, whether or not the save succeeds.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowManagement.Lists;
using System;
using FenmeBex.WorkflowManagement.ContentTypes;

namespace FenmeBex.WorkflowMigrator.SaveContentTypeWizard
{
	    internal class SaveContentTypeAction : PageActionBase
    {
        /// <summary>
        /// Holds the caller's array reference, not a copy, so changes made to that array before the
        /// action runs are seen by the save.
        /// </summary>
        private readonly ContentTypeItem[] _contentTypes;
        private readonly string _targetFile;

        public SaveContentTypeAction(ContentTypeItem[] contentTypes, string targetFile, LogFile logFile)
            : base(Properties.Resources.StrDownloadContentTypeButton, logFile)
        {
            _contentTypes = contentTypes;
            _targetFile = targetFile;
        }

        protected override void RunInternal()
        {
            // When an event carries no message, the generic saving text is shown, so the status
            // line never goes blank during the save.
            EventHandler<WorkflowManagement.UpdateProgressEventArgs> packageProgress = (sender, e) =>
                {
                    PercentDone = e.PercentDone;
                    StatusMessage = !string.IsNullOrEmpty(e.Message) ? e.Message : Properties.Resources.StrSaving;
                };
            // The package is created before the try block so that the finally block can detach its
            // progress handler.
            Package package = new Package();
            try
            {
                // Content types without a context are skipped. The finally block applies the same
                // filter, so it unhooks exactly the handlers hooked here.
                foreach (var ct in _contentTypes.Where(t => t.Context != null))
                {
                    //Only save will raise RetryLimitExceeded
                    SubscribeRetryLimitExceeded(ct.Context.RetryHandler);
                }

                package.SaveProgress += packageProgress;

                //add the content types to the package before save the package content.
                package.ContentTypes.AddRange(_contentTypes);
                package.Save(_targetFile);
                // The status is cleared only after a successful save. If the save throws, the last
                // progress message stays and the exception propagates after cleanup.
                StatusMessage = string.Empty;
            }
            finally
            {
                foreach (var ct in _contentTypes.Where(t => t.Context != null))
                {
                    //Only save will raise RetryLimitExceeded
                    UnsubscribeRetryLimitExceeded(ct.Context.RetryHandler);
                }
                package.SaveProgress -= packageProgress;
            }
        }

        public override Image GetImage()
        {
            return Properties.Resources.ImgListDownload16;
        }

        /// <summary>
        /// Returns a fixed name that is the same for every instance of this action.
        /// </summary>
        public override string GetLockName()
        {
            return "SaveContentTypeAction";
        }
    }
}
