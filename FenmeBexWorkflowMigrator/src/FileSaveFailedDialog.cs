/*
 * Asks the user what to do after a file could not be saved, using a Windows task dialog whose
 * command buttons map back to FileCopyFailedDialogResult values. The constructor clears both skip
 * flags, so ShowDialog offers only Retry and Cancel unless they are set again first. ShowDialog
 * returns false and leaves Result untouched when the dialog reports a Cancel simple result;
 * otherwise it stores the chosen command in Result.
 */
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Properties;
using System;
using System.Windows.Forms;
using Win32;

namespace FenmeBex.WorkflowMigrator
{
    internal class FileSaveFailedDialog : FileCopyFailedDialogAbstract
    {
        public FileSaveFailedDialog(string filename, Exception error)
            : base(filename, error)
        {
            IsShowSkipButton = false;
            IsShowSkipAllButton = false;
        }

        public override bool ShowDialog(IWin32Window owner)
        {
            // The file name is shortened to 30 characters by cutting out its middle, and the
            // exception message becomes the body text.
            var options = new TaskDialogInterop.TaskDialogOptions
            {
                MainInstruction = string.Format(Resources.StrFileSaveFailedDialogText,
                    StringUtils.TruncateMiddle(Filename, 30)),
                Content = Error.Message,
                Title = Globals.ProductShortName,
                AllowDialogCancellation = true,
                MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Error
            };

            var buttons = new TaskDialogCommandButtonCollection<FileCopyFailedDialogResult>();
            buttons.Add(FileCopyFailedDialogResult.Retry, Resources.StrFileSaveFailedDialogRetry,
                Resources.StrFileSaveFailedDialogRetryDesc);
            if (IsShowSkipButton)
                buttons.Add(FileCopyFailedDialogResult.Skip, Resources.StrFileSaveFailedDialogSkip,
                    Resources.StrFileSaveFailedDialogSkipDesc);
            if (IsShowSkipAllButton)
                buttons.Add(FileCopyFailedDialogResult.SkipAll, Resources.StrFileSaveFailedDialogSkipAll,
                    Resources.StrFileSaveFailedDialogSkipAllDesc);
            buttons.Add(FileCopyFailedDialogResult.Cancel, Resources.StrCancel,
                Resources.StrFileSaveFailedDialogCancelDesc);

            // Captions are passed in the collection's order, and GetResult maps the clicked index
            // back by that same order.
            options.CommandButtons = buttons.ToStringArray();
            options.OwnerHandle = owner.Handle;

            var res = TaskDialogInterop.TaskDialog.Show(options);
            var isCancel = res.Result == TaskDialogInterop.TaskDialogSimpleResult.Cancel;
            if (!isCancel)
                Result = buttons.GetResult(res);

            return !isCancel;
        }
    }
}
