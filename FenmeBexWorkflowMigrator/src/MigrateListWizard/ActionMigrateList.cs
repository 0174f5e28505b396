/*
 * Migrates one source list to the target site as a single page action, then queues the migration
 * of the workflows associated with it. RunInternal attaches progress, trial-limit and retry-limit
 * handlers to the options and contexts, then calls UploadListImpl. If the list already exists on
 * the target, it asks the keeper what to do, records the choice in Options through
 * SetAlreadyExistsAction and uploads again. UploadListImpl does the upload, builds an
 * ActionMigrateWorkflow for each matching workflow into NextActions, and turns any messages
 * collected in Options into an exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.MigrateListWizard;
using FenmeBex.WorkflowMigrator.MigrateWorkflowWizard;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
    internal class ActionMigrateList : PageActionBase
    {
        ///////////////////////
        /// CTOR
        ///////////////////////

        #region CTOR

        public ActionMigrateList(ListItem listItem, OverwriteOptionKeeper keeper, ListItemUploadOptions options, bool isLicensed)
            : base(listItem.Title, options.LogFile)
        {
            Item = listItem;
            Options = options;
            IsLicensed = isLicensed;
            Url = options.TargetSiteContext.Url;
            Keeper = keeper;
            // Apply-to-all is turned on here when workflows or content types are copied along.
            // MigrateListActionFactory.GetActions sets this flag again from the number of list
            // actions, after every action has been built.
            if (options.IsCopyListWorkflows || options.IsCopyReusableWorkflows || options.IsCopyContentTypes)
            {
                Keeper.EnableApplyToAllOption = true;
            }
        }

        #endregion

        ///////////////////////
        /// PROPERTIES
        ///////////////////////

        #region PROPERTIES

        public ListItem Item
        {
            get;
            private set;
        }

        public ListItemUploadOptions Options
        {
            get;
            private set;
        }

        public bool IsLicensed
        {
            get;
            private set;
        }

        public string Url
        {
            get;
            private set;
        }

        /// <summary>
        /// The factory sets this to one set shared by all list actions of a run, so a workflow
        /// bound to several lists is queued only once. A null set turns that check off.
        /// </summary>
        public HashSet<Guid> WorkflowsAlreadyCopied { get; set; }

        public OverwriteOptionKeeper Keeper { get; private set; }

        #endregion

        protected override void RunInternal()
        {
            // Options is disposed when the run ends, whether it succeeds or throws.
            using (Options)
            {

                EventHandler<UpdateProgressEventArgs> progressHandler = (e, a) =>
                {
                    this.PercentDone = a.PercentDone;
                    this.StatusMessage = a.Message;
                };

                // In trial mode this stops the item copy once the count reaches the limit. For
                // example, with MaxListItems = 50 the flag is raised when ItemsProcessed reaches
                // 50. Licensed runs, or a null limit, never stop here.
                var itemProcessedHandler = new EventHandler<ItemProcessedEventArgs>((e, a) =>
                    {
                        if (!IsLicensed && TrialLimitations.MaxListItems.HasValue)
                        {
                            if (a.ItemsProcessed >= TrialLimitations.MaxListItems)
                            {
                                a.StopProcessing = true;
                            }
                        }
                    });

                Options.UpdateProgress += progressHandler;
                Options.ItemProcessed += itemProcessedHandler;

                SubscribeRetryLimitExceeded(Options.TargetSiteContext.RetryHandler);
                // The source context may be null, and then only the target retry handler is
                // watched. The same check guards the unsubscribe in the finally below.
                if (Item.Context != null)
                {
                    SubscribeRetryLimitExceeded(Item.Context.RetryHandler);
                }

                try
                {
                    UploadListImpl();

                    StatusMessage = string.Empty;
                }
                catch (MigrationItemAlreadyExistsException ex)
                {
                    WriteLog("List exists on target site: {0}, asking user to overwrite...", ex.Title);
                    // Merge is offered only while this conflict dialog is open; the inner finally
                    // turns it off again.
                    Keeper.EnableMergeOption = true;
                    try
                    {
                        var choice = Keeper.GetOverwriteChoice(ex.Item, ex.Title, Item.SourcePath, Options.Url);
                        WriteLog("List already exists on target site: {0}, action={1}", Item.Title, choice);

                        switch (choice)
                        {
                            case OverwriteDialogResult.Overwrite:
                            case OverwriteDialogResult.Merge:
                            case OverwriteDialogResult.Rename:
                                {
                                    SetAlreadyExistsAction(choice);

                                    // This second upload runs outside the catch, so a further
                                    // conflict or error propagates to the caller.
                                    UploadListImpl();

                                    // Merge sets no message here, so the last message from the
                                    // progress handler stays.
                                    if (choice == OverwriteDialogResult.Rename)
                                    {
                                        StatusMessage = string.Format(Resources.StrItemHasBeenRenamed, Resources.StrList, Options.NewListTitle);
                                    }
                                    else if (choice == OverwriteDialogResult.Overwrite)
                                    {
                                        StatusMessage = string.Format(Resources.StrItemHasBeenOverwritten,
                                                                      Resources.StrList.ToLower());
                                    }
                                }
                                break;

                            case OverwriteDialogResult.Skip:
                                // The ExceptionType data entry tags this failure the same way
                                // UploadListImpl tags its message exceptions.
                                throw new Exception(string.Format(Resources.StrItemAlreadyExists, Resources.StrList.ToLower(),
                                    Item.Title))
                                { Data = { { ExceptionType, ExceptionTypeValue } } };
                            case OverwriteDialogResult.Cancel:
                                throw new PageActionsAbortException();
                            default:
                                throw new InvalidOperationException();
                        }
                    }
                    finally
                    {
                        Keeper.EnableMergeOption = false;
                    }
                }
                finally
                {
                    // This runs on success and on failure, so the action always reports 100
                    // percent and every handler attached above is removed.
                    this.PercentDone = 100;

                    Options.UpdateProgress -= progressHandler;
                    Options.ItemProcessed -= itemProcessedHandler;

                    UnsubscribeRetryLimitExceeded(Options.TargetSiteContext.RetryHandler);
                    if (Item.Context != null)
                    {
                        UnsubscribeRetryLimitExceeded(Item.Context.RetryHandler);
                    }
                }
            }
        }

        public override string GetLockName()
        {
            return Globals.ActionSingleThread;
        }

        #region Helper methods

        private void UploadListImpl()
        {
            try
            {
                var resultListId = Guid.Empty;

                // The dialog handler is attached only for this upload and removed in the finally,
                // so a retried upload does not attach it twice.
                Item.FileSaveFailed += FileUploadFailed;

                // Upload returns the id of the list on the target, which becomes AssociatedListId
                // for every workflow queued below.
                resultListId = Item.Upload(Options);
                WriteLog("List has been uploaded.");

                // Workflows are gathered only when licensed or when the trial allows workflow
                // migration; otherwise NextActions is left as it was.
                if (IsLicensed || TrialLimitations.EnableWorkflowMigration)
                {
                    if (Options.IsCopyListWorkflows || Options.IsCopyReusableWorkflows)
                    {
                        WriteLog("Getting associated worklfows.");
                        var associatedWorkflows = Item.GetAssociatedWorkflows();

                        WriteLog("Associated worklfows: {0}", associatedWorkflows.Count());
                        var actions = new List<PageActionBase>();

                        foreach (var associatedWorkflow in associatedWorkflows)
                        {
                            if (WorkflowsAlreadyCopied != null)
                            {
                                // The check and the add happen under one lock, so two actions
                                // sharing the set cannot both claim the same workflow id.
                                lock (WorkflowsAlreadyCopied)
                                {
                                    if (WorkflowsAlreadyCopied.Contains(associatedWorkflow.Id)) continue;
                                    WorkflowsAlreadyCopied.Add(associatedWorkflow.Id);
                                }
                            }

                            // Each workflow gets its own clone of the target context, and content
                            // types are not copied with it.
                            var uploadWorkflowOptions = new WorkflowItemUploadOptions(Options.TargetSiteContext.Clone(),
                                _logFile, Guid.Empty, Guid.Empty) { IsCopyContentType = false, AssociatedListId = resultListId };

                            var workflowAction = new ActionMigrateWorkflow(associatedWorkflow, uploadWorkflowOptions, Keeper, IsLicensed);
                            // Reusable workflows follow IsCopyReusableWorkflows and 2010 list
                            // workflows follow IsCopyListWorkflows; any other kind is not queued.
                            if ((associatedWorkflow.IsReusable && Options.IsCopyReusableWorkflows) ||
                                (associatedWorkflow.WorkflowType == WorkflowTemplateType.Workflow2010 && Options.IsCopyListWorkflows))
                            {
                                actions.Add(workflowAction);
                            }
                        }

                        NextActions = actions.ToArray();
                    }
                }
            }
            finally
            {
                Item.FileSaveFailed -= FileUploadFailed;

                // Any collected message makes the whole action fail. The messages go to the
                // detailed log first. Missing fields then raise a specific error, and anything
                // else raises an empty-message error. Because this throw sits in a finally, it
                // replaces any exception already leaving the try, including an already-exists
                // conflict.
                if (Options.Messages.Count() > 0)
                {
                    foreach (var msg in Options.Messages)
                    {
                        WriteDetailedMessage(msg);
                    }

                    if (Options.FieldsNotCreated.Count > 0)
                    {
                        throw new Exception(Resources.StrErrorFieldsNotCreated)
                                        { Data = { { ExceptionType, ExceptionTypeValue } } };
                    }

                    throw new Exception(string.Empty)
                    { Data = { { ExceptionType, ExceptionTypeValue } } };
                }
            }
        }

        /// <summary>
        /// Turns the dialog choice into Options.AlreadyExistsAction for the next upload; Skip
        /// leaves the current value unchanged.
        /// </summary>
        public void SetAlreadyExistsAction(OverwriteDialogResult choice)
        {
            switch (choice)
            {
                case OverwriteDialogResult.Overwrite:
                    Options.AlreadyExistsAction = MigrationItemAlreadyExists.Overwrite;
                    break;
                case OverwriteDialogResult.Rename:
                    Options.AlreadyExistsAction = MigrationItemAlreadyExists.Rename;
                    break;
                case OverwriteDialogResult.Merge:
                    Options.AlreadyExistsAction = MigrationItemAlreadyExists.Merge;
                    break;
                case OverwriteDialogResult.Skip:
                    break;
                case OverwriteDialogResult.Cancel:
                    Options.AlreadyExistsAction = MigrationItemAlreadyExists.Cancel;
                    break;

            }
        }

        /// <summary>
        /// When a file fails to save, this shows a dialog through the page. Only when the user
        /// returns a result is the event marked handled and that result passed back; otherwise the
        /// uploader sees it unhandled.
        /// </summary>
        private void FileUploadFailed(object sender, FileUploadFailedEventArgs e)
        {
            var dlg = new FileUploadFailedDialog(e.Filename, e.Error);
            var args = new UserDialogEventArgs(dlg);
            RaiseUserDialogRequested(args);
            if (args.HasDialogResult)
            {
                e.Handled = true;
                e.Result = dlg.Result;
            }
        }
        #endregion

        public override string GetDetailedMessage(string msg)
        {
            var builder = new System.Text.StringBuilder();

            // The format arguments, in order, are a newline, the list title, the source display
            // name, the target URL and the message.
            builder.AppendFormat(Resources.StrListDetailedMessageTitle,
                                new object[] { Environment.NewLine, Item.Title, Item.ItemSourceDisplayName, Url, msg });

            // Leading and trailing newline characters are trimmed from the collected detailed text
            // before it is appended.
            builder.Append(DetailedMessage.Trim(Environment.NewLine.ToCharArray()));

            return builder.ToString();
        }

        public override Image GetImage()
        {
            switch (Item.Type)
            {
                case ListItemType.GenericList:
                    return Resources.ImgList16;
                case ListItemType.DocumentLibrary:
                    return Resources.ImgDocumentLibrary16;
            }

            // List types other than generic lists and document libraries get no icon.
            return null;
        }
    }
}
