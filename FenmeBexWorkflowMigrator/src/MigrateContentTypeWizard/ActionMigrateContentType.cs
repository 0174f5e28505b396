/*
 * Uploads a set of content types to a target site, either an array passed in or the content types
 * of one list. RunInternal resolves the items, watches the target site's retry handler for the
 * whole run and calls UploadContentTypes. UploadContentTypes uploads each item that the options do
 * not report as already uploaded, using a cloned copy of the shared options. When an upload
 * reports that the item already exists, the optional Keeper is asked for an overwrite choice,
 * which leads to an update, copy, skip or cancel path. Any messages collected in the options are
 * written out after the run, and the action then fails with a tagged exception.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowMigrator.MigrateWorkflowWizard;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.MigrateContentTypeWizard
{
    /// <summary>
    /// Migrates the content types.
    /// </summary>
    class ActionMigrateContentType : PageActionBase
    {
        /// <summary>
        /// Defaults to Globals.ActionSingleThread; GetLockName returns it and SetLockName replaces
        /// it.
        /// </summary>
        private string _lockName = Globals.ActionSingleThread;

        public ActionMigrateContentType(ContentTypeItem[] contentTypeItems, ContentTypeUploadOptions options, string title, bool isLicensed)
            : base(title, options.LogFile)
        {
            // Array mode: ListItem stays null, so RunInternal keeps this array.
            this.Items = contentTypeItems;
            this.Options = options;
            this.IsLicensed = isLicensed;
        }

        public ActionMigrateContentType(ListItem listItem, ContentTypeUploadOptions options, bool isLicensed)
            : base(listItem.Title + " " + Resources.StrActionMigrateContentTypeSuffix, options.LogFile)
        {
            // List mode: Items stays null until RunInternal reads the list's content types.
            this.ListItem = listItem;
            this.Options = options;
            this.IsLicensed = isLicensed;
        }

        /// <summary>
        /// When null, an already-exists exception from an upload is rethrown unchanged instead of
        /// asking for a choice.
        /// </summary>
        public OverwriteOptionKeeper Keeper
        {
            set;
            get;
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public ContentTypeItem[] Items
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the list whose content types are migrated.
        /// </summary>
        /// <value>The list whose content types are migrated.</value>
        public ListItem ListItem
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the uploading options.
        /// </summary>
        /// <value>The uploading options.</value>
        public ContentTypeUploadOptions Options
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this action is licensed.
        /// </summary>
        /// <value><c>true</c> if licensed; otherwise, <c>false</c>.</value>
        public bool IsLicensed
        {
            get;
            private set;
        }

        /// <summary>
        /// Migrates the content types.
        /// </summary>
        protected override void RunInternal()
        {
            // Items are taken from the list when the action runs, not when it is constructed.
            if (this.ListItem != null)
            {
                this.Items = this.ListItem.ContentTypes.ToArray();
            }

            try
            {
                // Paired with the unsubscribe in the finally block, so the handler is released
                // even when an upload throws.
                this.SubscribeRetryLimitExceeded(this.Options.TargetSiteContext.RetryHandler);

                this.UploadContentTypes();
            }
            finally
            {
                this.UnsubscribeRetryLimitExceeded(this.Options.TargetSiteContext.RetryHandler);

                // For example, two collected messages are each written as a detailed message, and
                // then the exception is thrown. A throw from this finally block replaces any
                // exception already leaving the try block.
                if (this.Options.Messages.Count() > 0)
                {
                    foreach (var msg in this.Options.Messages)
                    {
                        this.WriteDetailedMessage(msg);
                    }
                    // The message is empty; the exception is marked only by the ExceptionType
                    // entry in its Data.
                    Exception ex = new Exception(string.Empty);
                    ex.Data.Add(ExceptionType, ExceptionTypeValue);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Uploads the content type.
        /// </summary>
        private void UploadContentTypes()
        {
            foreach (var contentTypeItem in this.Items)
            {
                try
                {
                    // Items reported as already uploaded are only logged, not uploaded again.
                    if (this.Options.IsAlreadyUploaded(contentTypeItem.ContentTypeId) == false )
                    {
                        if (contentTypeItem.Context != null)
                        {
                            // The item's own context may differ from the target site context, so
                            // its retry handler is watched only for this item; the finally block
                            // below releases it.
                            this.SubscribeRetryLimitExceeded(contentTypeItem.Context.RetryHandler);
                        }

                        // Each upload gets its own clone of Options. The overwrite branches below
                        // also change AlreadyExistsAction only on a clone, so the next item starts
                        // from the original policy.
                        contentTypeItem.Upload(this.Options.Clone() as ContentTypeUploadOptions);
                    }
                    else
                    {
                        WriteLog("Content type '{0}' has already been uploaded.", contentTypeItem.ContentTypeId);
                    }
                }
                catch (MigrationItemAlreadyExistsException ex)
                {
                    if (Keeper != null)
                    {
                        WriteLog("Content type {0} (id={1}) already exists.", ex.Title, contentTypeItem.ContentTypeId);

                        // content type does already exist, prepare to ask user for overwrite options
                        var choice = Keeper.GetOverwriteChoice(ex.Item, ex.Title, contentTypeItem.SourcePath, this.Options.Url);
                        // Overwrite and Merge both upload again with Update, and Rename uploads
                        // with Copy. Skip and Cancel throw. Any other value does nothing, and the
                        // loop moves on to the next item.
                        switch (choice)
                        {
                            case OverwriteDialogResult.Overwrite:
                            case OverwriteDialogResult.Merge:
                                // upload with update policy
                                ContentTypeUploadOptions updatePolicyOptions = this.Options.Clone() as ContentTypeUploadOptions;
                                updatePolicyOptions.AlreadyExistsAction = MigrationItemAlreadyExists.Update;
                                contentTypeItem.Upload(updatePolicyOptions);
                                break;

                            case OverwriteDialogResult.Rename:
                                // upload with rename policy
                                ContentTypeUploadOptions renamePolicyOptions = this.Options.Clone() as ContentTypeUploadOptions;
                                renamePolicyOptions.AlreadyExistsAction = MigrationItemAlreadyExists.Copy;
                                contentTypeItem.Upload(renamePolicyOptions);
                                break;

                            // Throwing here also stops the loop, so the remaining items are not
                            // uploaded.
                            case OverwriteDialogResult.Skip:
                                // leave the loop
                                Exception skipException = new Exception(string.Format(Resources.StrItemAlreadyExists, Resources.StrContentType.ToLower(), contentTypeItem.Title));
                                skipException.Data.Add(ExceptionType, ExceptionTypeValue);
                                throw skipException;

                            case OverwriteDialogResult.Cancel:
                                // Leaves the loop and aborts the page actions.
                                throw new PageActionsAbortException();
                        }
                    }
                    else
                    {
                        // A bare throw keeps the original stack trace.
                        throw;
                    }
                }
                finally
                {
                    // Runs after success, skip, cancel or error alike, so every per-item
                    // subscription is removed.
                    if (contentTypeItem.Context != null)
                    {
                        this.UnsubscribeRetryLimitExceeded(contentTypeItem.Context.RetryHandler);
                    }
                }
            }
        }

        /// <summary>
        /// Joins item titles with ", " and trims trailing spaces and commas, for example "A, B, "
        /// becomes "A, B". The format then gets a newline, the titles, the target URL and msg, and
        /// DetailedMessage is appended without leading or trailing newline characters.
        /// </summary>
        public override string GetDetailedMessage(string msg)
        {
            StringBuilder sbContentTypeTitle = new StringBuilder();
            foreach (ContentTypeItem item in this.Items)
            {
                sbContentTypeTitle.Append(item.Title);
                sbContentTypeTitle.Append(", ");
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(Resources.StrContentTypeDetailedMessageTitle, Environment.NewLine, sbContentTypeTitle.ToString().TrimEnd(new char[] { ' ', ',' }), this.Options.TargetSiteContext.Url, msg);
            sb.Append(this.DetailedMessage.Trim(Environment.NewLine.ToCharArray()));
            return sb.ToString();
        }

        public override string GetLockName()
        {
            return this._lockName;
        }

        public void SetLockName(string lockName)
        {
            this._lockName = lockName;
        }

        /// <summary>
        /// Icon shown for this action.
        /// </summary>
        public override Image GetImage()
        {
            return Resources.ImgContentType16;
        }
    }
}
