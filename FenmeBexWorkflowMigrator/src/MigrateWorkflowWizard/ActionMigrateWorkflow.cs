/*
 * Runs the migration of one workflow item as a page action. It uploads the item using a shared
 * options object. If the target already has the workflow, it asks the keeper how to resolve the
 * conflict and uploads once more with the matching AlreadyExistsAction. While uploading, progress
 * events from the options are copied into PercentDone and StatusMessage, and retry-limit
 * notifications from the target context (and the source context if present) are subscribed; all of
 * these are detached in a finally block. After a successful upload, any unavailable lists or
 * fields still make the action fail with an exception tagged through ExceptionType.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
    class ActionMigrateWorkflow : PageActionBase
    {
        /// <summary>
        /// Supplies the user's overwrite choice when the target site already holds the workflow.
        /// </summary>
        private OverwriteOptionKeeper _keeper;
        private WorkflowItemBase _workflowItem;
        private bool _isLicensed;
        /// <summary>
        /// Shared with Upload, which reads the conflict action and fills IsItemExisted, Messages,
        /// WorkflowTitle and the unavailable lists and fields.
        /// </summary>
        private WorkflowItemUploadOptions _options;

        /// <summary>
        /// A list workflow with an empty AssociatedListId is rejected before any field is set, so
        /// every constructed list-workflow action has a target list.
        /// </summary>
        public ActionMigrateWorkflow(WorkflowItemBase workflowItem, WorkflowItemUploadOptions options, OverwriteOptionKeeper keeper,
            bool isLicensed) : base(workflowItem.Title, options.LogFile)
        {
            if (workflowItem.WorkflowType == WorkflowTemplateType.ListWorkflow && options.AssociatedListId == Guid.Empty)
            {
                throw new ArgumentException("AssociatedListId cannot be empty for the list worklow.");
            }

            _workflowItem = workflowItem;
            _keeper = keeper;
            _isLicensed = isLicensed;
            _options = options;
        }

        /// <summary>
        /// Filled in by Upload through the options; read after the upload to decide whether the
        /// action failed.
        /// </summary>
        public IEnumerable<WorkflowItemUploadOptions.UnavailableField> UnavailableFields
        {
            get
            {
                return _options.UnavailableFields;
            }
        }

        public IEnumerable<WorkflowItemUploadOptions.UnavailableList> UnavailableLists
        {
            get
            {
                return _options.UnavailableLists;
            }
        }

        /// <summary>
        /// Null until RunInternal starts; after that it holds the target site URL used in the
        /// detailed message.
        /// </summary>
        public string Url { get; private set; }

        public WorkflowItemBase WorkflowItem
        {
            get { return _workflowItem; }
        }

        public string WorkflowTitle
        {
            get
            {
                return _workflowItem.Title;
            }
        }

        protected override void RunInternal()
        {
            try
            {
                // The handler is kept in a variable so the same delegate instance can be removed
                // in the finally block.
                EventHandler<UpdateProgressEventArgs> handler = (e, a) =>
                {
                    PercentDone = a.PercentDone;
                    StatusMessage = a.Message;
                };
                try
                {
                    Url = _options.TargetSiteContext.Url;
                    _options.UpdateProgress += handler;
                    SubscribeRetryLimitExceeded(_options.TargetSiteContext.RetryHandler);
                    // The source context can be null, so subscription is conditional; the finally
                    // block repeats the same check so subscribe and unsubscribe stay paired.
                    if (_workflowItem.Context != null)
                    {
                        SubscribeRetryLimitExceeded(_workflowItem.Context.RetryHandler);
                    }
                    try
                    {
                        UploadWorkflow();
                    }
                    catch (WorkflowAlreadyExistsException ex)
                    {
                        WriteLog("Workflow already exists on target site: {0}, asking user to overwrite...", ex.Title);
                        var choice = _keeper.GetOverwriteChoice(ex.Item, ex.Title, WorkflowItem.SourcePath, _options.Url);
                        WriteLog("Workflow already exists on target site: {0}, action={1}", _workflowItem.Title, choice);
                        switch (choice)
                        {
                            // Each of these three choices retries exactly once; a second conflict
                            // thrown by that retry is not caught here and propagates.
                            case OverwriteDialogResult.Overwrite:
                            case OverwriteDialogResult.Merge:
                            case OverwriteDialogResult.Rename:
                                UploadWorkflow(choice);
                                break;
                            // Skip turns into a failure tagged with ExceptionType, while Cancel
                            // throws PageActionsAbortException instead.
                            case OverwriteDialogResult.Skip:
                                throw new Exception(string.Format(Resources.StrItemAlreadyExists,
                                    Resources.StrWorkflow.ToLower(), _workflowItem.Title))
                                {
                                    Data = { { ExceptionType, ExceptionTypeValue } }
                                };
                            case OverwriteDialogResult.Cancel:
                                throw new PageActionsAbortException();
                            default:
                                throw new InvalidOperationException();
                        }
                    }
                }
                finally
                {
                    // Runs on both success and failure so the handlers never stay attached to the
                    // shared options or contexts.
                    _options.UpdateProgress -= handler;
                    UnsubscribeRetryLimitExceeded(_options.TargetSiteContext.RetryHandler);
                    if (_workflowItem.Context != null)
                    {
                        UnsubscribeRetryLimitExceeded(_workflowItem.Context.RetryHandler);
                    }
                }

                // Missing lists or fields are reported as a failure even though the upload itself
                // returned normally.
                if (UnavailableLists.Any() || UnavailableFields.Any())
                {
                    throw new Exception(Resources.StrInvalidField)
                    {
                        Data = { { ExceptionType, ExceptionTypeValue } }
                    };
                }
            }
            catch (WorkflowPublishException ex)
            {
                // Publish failures get the same ExceptionType tag as the Skip and missing-field
                // failures.
                ex.Data.Add(ExceptionType, ExceptionTypeValue);
                throw ex;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Progress is forced to 100 whatever the outcome.
                PercentDone = 100;
            }
        }

        private void UploadWorkflow()
        {
            UploadWorkflow(null);
        }

        /// <summary>
        /// A null choice leaves AlreadyExistsAction as the caller set it for the first attempt;
        /// Merge maps to OverwriteItem, the same as Overwrite.
        /// </summary>
        private void UploadWorkflow(OverwriteDialogResult? choice)
        {
            if (choice != null)
            {
                switch (choice.Value)
                {
                    case OverwriteDialogResult.Skip:
                    case OverwriteDialogResult.Cancel:
                        _options.AlreadyExistsAction = MigrationItemAlreadyExists.SkipItem;
                        break;
                    case OverwriteDialogResult.Overwrite:
                    case OverwriteDialogResult.Merge:
                        _options.AlreadyExistsAction = MigrationItemAlreadyExists.OverwriteItem;
                        break;
                    case OverwriteDialogResult.Rename:
                        _options.AlreadyExistsAction = MigrationItemAlreadyExists.RenameItem;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }

            try
            {
                _workflowItem.Upload(_options);
                // The status is cleared first and then set only when the item already existed and
                // was renamed or overwritten; a rename reports the new title from
                // options.WorkflowTitle.
                StatusMessage = string.Empty;
                if (_options.IsItemExisted)
                {
                    if (_options.AlreadyExistsAction == MigrationItemAlreadyExists.RenameItem)
                    {
                        StatusMessage = string.Format(Resources.StrItemHasBeenRenamed,
                            Resources.StrWorkflow, _options.WorkflowTitle);
                    }
                    else if (_options.AlreadyExistsAction == MigrationItemAlreadyExists.OverwriteItem)
                    {
                        StatusMessage = string.Format(Resources.StrItemHasBeenOverwritten,
                            Resources.StrWorkflow.ToLower());
                    }
                }
            }
            finally
            {
                // Runs in finally so the messages collected by the options are written even when
                // Upload throws.
                foreach (string msg in _options.Messages)
                {
                    WriteDetailedMessage(msg);
                }
            }
        }

        /// <summary>
        /// Format arguments 0 to 5 are: newline, title, source URL, target URL, workflow type and
        /// msg. The accumulated DetailedMessage is appended after them, with leading and trailing
        /// CR and LF characters removed.
        /// </summary>
        public override string GetDetailedMessage(string msg)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(Resources.StrWorkflowDetailedMessageTitle,
                Environment.NewLine, WorkflowTitle, WorkflowItem.SourceUrl, Url, WorkflowItem.WorkflowType, msg);
            sb.Append(DetailedMessage.Trim(Environment.NewLine.ToCharArray()));
            return sb.ToString();
        }

        public override Image GetImage()
        {
            // Both reusable workflow types share one icon; any other type returns null.
            switch (WorkflowItem.WorkflowType)
            {
                case WorkflowTemplateType.ListWorkflow:
                    return Resources.ImgListWorkflow16;
                case WorkflowTemplateType.ReusableWorkflow2010:
                case WorkflowTemplateType.ReusableWorkflow:
                    return Resources.ImgReusableWorkflow16;
                case WorkflowTemplateType.SiteWorkflow:
                    return Resources.ImgSiteWorkflow16;
                default:
                    return null;
            }
        }

        public override string GetLockName()
        {
            // Every instance returns the type's full name, so all workflow migrations share one
            // lock name.
            return typeof(ActionMigrateWorkflow).FullName;
        }
    }
}
