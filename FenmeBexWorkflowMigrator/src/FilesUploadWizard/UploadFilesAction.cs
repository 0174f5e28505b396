/*
 * Uploads the files of a local source into a document library on the target site, and creates the
 * library first unless an existing one is chosen. RunInternal cleans up the subfolder path and
 * resolves the target list. It then loads the client-side list and its content types and hands
 * them, with the upload options, to an ItemsUploader that reads a file item source. Progress
 * events update the action's own progress, and in unlicensed mode the per-item events enforce the
 * trial limit. Failed files raise a user dialog, and messages collected during the upload are
 * written out and, after a normal finish, rethrown as a tagged exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Security;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.Properties;
using Microsoft.SharePoint.Client;
using System.Management;
using NLog;
using ListItem = FenmeBex.WorkflowManagement.Lists.ListItem;

namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    public sealed class UploadFilesAction : PageActionBase
    {
        public string DocumentLibraryName { get; set; }
        public string SubfolderName { get; set; }

        public bool IsUseExisting { get; set; }
        
        readonly ClientContextEx _context;
        readonly LocalFilesSource _source;
        /// <summary>
        /// Built inside RunInternal only while null, then kept, so a second run reuses the first
        /// run's destination URL even if SubfolderName has changed since.
        /// </summary>
        IDocumentItemSource _itemsSource;
        readonly bool _isLicensed;

        public ContentTypeItem ContentType { get; set; }

        public MigrationItemAlreadyExists ExistingAction { get; set; }

        public UploadDocumentHistoryOption UploadHistory { get; set; }

        public UploadFilesAction(ClientContextEx targetSite, LocalFilesSource source, bool isLicensed, LogFile logFile) : this(targetSite, logFile)
        {
            _source = source;
            _isLicensed = isLicensed;
        }
        /// <summary>
        /// Sets the defaults: no subfolder, and items that already exist are updated.
        /// </summary>
        UploadFilesAction(ClientContextEx targetSite, LogFile logFile) 
            : base(Resources.StrActionUploadFiles, logFile)
        {
            _context = targetSite;
            SubfolderName = string.Empty;
            ExistingAction = MigrationItemAlreadyExists.Update;
        }

        protected override void RunInternal()
        {
            if (SubfolderName == null)
            {
                SubfolderName = string.Empty;
            }
            // Example: @"\Docs\\Q1\" becomes "/Docs//Q1/", then "Docs//Q1" after the trim, and the
            // loop below collapses it to "Docs/Q1". Unescaping turns "%20" into a space.
            SubfolderName = Uri.UnescapeDataString(SubfolderName.Replace(@"\", @"/").Trim(new char[] {'/'}));
            while (SubfolderName.Contains("//"))
            {
                SubfolderName = SubfolderName.Replace("//", "/");
            }

            ListItem targetList = GetTargetList();
            // The count comes from the local source, not from the library's current contents.
            targetList.ItemCount = _source.FilesCount;

            var uploadOptions = new ListItemUploadOptions(_context, targetList.Title, _logFile);

            EventHandler<UpdateProgressEventArgs> updateProgress = (e, a) =>
            {
                PercentDone = a.PercentDone;
                StatusMessage = a.Message;
            };

            // Example: with a trial limit of 10, the handler asks the uploader to stop once 10
            // items are processed. Licensed runs, and trials with no limit set, never stop here.
            EventHandler<ItemProcessedEventArgs> itemProcessed = (e, a) =>
            {
                if(!_isLicensed)
                {
                    if(TrialLimitations.MaxUploadFiles.HasValue)
                    {
                        if(a.ItemsProcessed >= TrialLimitations.MaxUploadFiles.Value)
                        { a.StopProcessing = true; }
                    }
                }
            };

            uploadOptions.UpdateProgress += updateProgress;
            uploadOptions.ItemProcessed += itemProcessed;

            // Any option other than CurrentVersionOnly copies file versions.
            uploadOptions.IsCopyFileVersions = UploadHistory != UploadDocumentHistoryOption.CurrentVersionOnly;

            // Set only when Upload returns, so the finally block can tell a normal finish from a
            // thrown error.
            bool isUploaded = false;
            try
            {
                SubscribeRetryLimitExceeded(_context.RetryHandler);
                
                List spTargetList = null;
                _context.Execute(() => 
                        {
                            spTargetList = _context.Web.Lists.GetById(targetList.Id);
                            _context.Load(spTargetList, ListManager.ListProperties);
                        } 
                );
                
                // The site and list content types are both derived from one fetch of the online
                // content types.
                var allListVariables = new ListItemUploadVariables(null);
                allListVariables.TargetList = spTargetList;
                var onlineContentTypes = ContentTypeManager.GetOnlineContentTypes(_context);
                allListVariables.AllContentTypes = ContentTypeManager.GetContentTypes(_context, onlineContentTypes,null);
                allListVariables.ListContentTypes = ContentTypeManager.GetListContentTypes(spTargetList, _context, onlineContentTypes, null);

                var uploader = new ItemsUploader(targetList, uploadOptions, allListVariables);
                
                uploader.ExistingAction = ExistingAction;
                uploader.FileUploadFailed += FileUploadFailed;

                if (_itemsSource == null)
                {
                    // Example: "/sites/a/Docs/" with subfolder "Q1" gives "/sites/a/Docs/Q1". An
                    // empty subfolder leaves a trailing slash.
                    string listDestinationUrl = targetList.ServerRelativeUrl.TrimEnd('/') + "/" + this.SubfolderName;
                    _itemsSource = new FileItemSource(_source, listDestinationUrl);
                }
                uploader.Upload(_itemsSource);

                // Progress is forced to 100 only after Upload returns without throwing.
                uploadOptions.OnUpdateProgress(100, null);
                isUploaded = true;
            }
            finally
            {
                // Unsubscribed first, since the throws below leave the finally block.
                uploadOptions.UpdateProgress -= updateProgress;

                uploadOptions.ItemProcessed -= itemProcessed;
                UnsubscribeRetryLimitExceeded(_context.RetryHandler);

                // Any collected message is written; after an upload that returned normally it
                // turns the run into a warning, with an exception tagged with ExceptionType that
                // carries an empty text unless fields were not created. An error of the upload
                // itself goes on unchanged.
                if (uploadOptions.Messages.Count() > 0)
                {
                    foreach (string msg in uploadOptions.Messages)
                    { WriteDetailedMessage(msg); }

                    if (isUploaded)
                    {
                        if (uploadOptions.FieldsNotCreated.Count > 0)
                        { throw new Exception(Resources.StrErrorFieldsNotCreated) { Data = { { PageActionBase.ExceptionType, PageActionBase.ExceptionTypeValue } } }; }
                        throw new Exception(string.Empty) { Data = { { PageActionBase.ExceptionType, PageActionBase.ExceptionTypeValue } } };
                    }
                }
            }
        }

        /// <summary>
        /// Shows the failure to the user. Only when the dialog yields a result is the event marked
        /// handled and the choice passed back; otherwise the uploader keeps its own handling.
        /// </summary>
        void FileUploadFailed(object sender, FileUploadFailedEventArgs e)
        {
            var report = new FileUploadFailedDialog(e.Filename, e.Error);
            var args = new UserDialogEventArgs(report);
            RaiseUserDialogRequested(args);
            if (args.HasDialogResult)
            {
                e.Handled = true;
                e.Result = report.Result;
            }
        }

        /// <summary>
        /// Creates the library unless an existing one is used, then matches it by exact title among
        /// document libraries only. If none matches, it throws FileNotFoundException, and with
        /// duplicate titles the first match wins.
        /// </summary>
        private ListItem GetTargetList()
        {
            if (!IsUseExisting)
            { ListItem.CreateList(_context, DocumentLibraryName, ListTemplateType.DocumentLibrary); }

            var lists = from l in ListManager.GetLists(_context) where l.Title == this.DocumentLibraryName && l.Type == ListItemType.DocumentLibrary select l;
            if (!lists.Any())
            { throw new FileNotFoundException(string.Format(Resources.StrErrorListNotFound, DocumentLibraryName)); }

            return lists.First();
        }

        /// <summary>
        /// The message template gets a newline, the library name twice, the source description and
        /// msg. Then the accumulated DetailedMessage is appended, with leading and trailing newline
        /// characters removed.
        /// </summary>
        public override string GetDetailedMessage(string msg)
        {
            var sb = new StringBuilder();
            sb.AppendFormat(Resources.StrListDetailedMessageTitle, Environment.NewLine, DocumentLibraryName, _source.SourceString, DocumentLibraryName, msg);
            sb.Append(DetailedMessage.Trim(Environment.NewLine.ToCharArray()));
            return sb.ToString();
        }

        public override Image GetImage()
        {
            return Resources.ImgListUploadFiles16;
        }
    }
}
