/*
 * Writes the chosen workflows into one package file as a page action. While saving, it forwards
 * retry-limit events from each workflow's context and maps package save progress onto the action's
 * percent and status. Items go into the two package lists by runtime type, WorkflowItem or
 * WorkflowItem13. The retry subscriptions are removed in a finally block whether or not the save
 * succeeds.
 */
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using WorkflowPackage = FenmeBex.WorkflowManagement.ZipPackage.Package;

namespace FenmeBex.WorkflowMigrator.SaveWorkflowWizard
{
    internal class SaveWorkflowAction : PageActionBase
    {
        /// <summary>
        /// Armazena os workflows que serão salvos no pacote.
        /// </summary>
        private readonly WorkflowItemBase[] _workflows;

        /// <summary>
        /// Path that the package is saved to.
        /// </summary>
        private readonly string _targetFile;

        /// <summary>
        /// Salva os workflows informados em um arquivo de pacote.
        /// </summary>
        /// <param name="workflows">Lista de workflows para serem exportar.</param>
        /// <param name="targetFile">caminho para o arquivo do workflow exportado.</param>
        /// <param name="logFile">Caminho do arquivo de log do processo.</param>
        public SaveWorkflowAction(WorkflowItemBase[] workflows, string targetFile, LogFile logFile)
            : base(Resources.StrDownloadWorkflowButton, logFile)
        {
            _workflows = workflows;
            _targetFile = targetFile;
        }

        protected override void RunInternal()
        {
            // Relays package progress to the action, so an update without a message still shows
            // the generic saving text.
            var saveProgressHandler = new EventHandler<UpdateProgressEventArgs>((e, a) =>
                {
                    PercentDone = a.PercentDone;
                    StatusMessage = !string.IsNullOrEmpty(a.Message) ? a.Message : Resources.StrSaving;
                });

            using (var package = new WorkflowPackage())
            {
                try
                {
                    // Workflows without a context have no retry handler and are skipped. The
                    // unsubscribe loop uses the same filter, so each subscription made here is
                    // undone exactly once.
                    foreach (var workflow in _workflows.Where(t => t.Context != null))
                    {
                        SubscribeRetryLimitExceeded(workflow.Context.RetryHandler);
                    }
                    
                    package.SaveProgress += saveProgressHandler;

                    package.Workflows.AddRange(_workflows.OfType<WorkflowItem>());
                    package.Workflows13.AddRange(_workflows.OfType<WorkflowItem13>());

                    package.Save(_targetFile);

                    package.SaveProgress -= saveProgressHandler;
                    // This line is reached only after Save returns, so the status is cleared on
                    // success, while a thrown error leaves the last progress message in place.
                    StatusMessage = string.Empty;
                }
                finally
                {
                    foreach (var workflow in _workflows.Where(t => t.Context != null))
                    {
                        UnsubscribeRetryLimitExceeded(workflow.Context.RetryHandler);
                    }
                }
            }
        }

        public override System.Drawing.Image GetImage()
        {
            return Resources.ImgListDownload16;
        }

        public override string GetLockName()
        {
            // The value is a constant, so every instance of this action returns the same lock
            // name.
            return "SaveWorkflowAction";
        }
    }
}
