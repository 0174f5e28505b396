/*
 * Asks the user how to proceed when no workflow manager is available, through a task dialog owned
 * by a Windows Forms window, with Continue, Back and Close command buttons. The constructors fix
 * the question text and whether Continue appears. ShowDialog builds the buttons in a fixed order,
 * shows the dialog, maps the pressed button back to a DialogResult and stores it in Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
    class NoWorkflowManagerDialog
    {
        public enum DialogResult 
        {
            Continue,
            Back,
            Close
        }

        #region Data members
        protected string _questionText;
        protected string _mainInstructionText;
        protected bool _isCanContinue;
        #endregion

        #region ctor
        /// <summary>
        /// An empty question text is rejected the same way as null; the main instruction always
        /// comes from the same resource string, so only the content text varies.
        /// </summary>
        public NoWorkflowManagerDialog(string questionText, bool isCanContinue = false)
        {
            if (string.IsNullOrEmpty(questionText))
            {
                throw new ArgumentNullException("questionText");
            }
            _mainInstructionText = Properties.Resources.StrNoWorkflowManager;
            _questionText = questionText;
            _isCanContinue = isCanContinue;
        }

        /// <summary>
        /// Picks the single or multi-workflow question; Continue is offered only for several
        /// workflows that include 2010 ones, e.g. (false, true) enables it while (true, true) does
        /// not.
        /// </summary>
        public NoWorkflowManagerDialog(bool isOneWorkflowOnly, bool has2010workflows = false) :
            this(isOneWorkflowOnly ? Properties.Resources.StrNoWorkflowManagerDlg : Properties.Resources.StrNoWorkflowManagerDlgMulti,
                has2010workflows && !isOneWorkflowOnly)
        {
        }
        #endregion

        #region Show dialog

        public DialogResult ShowDialog(System.Windows.Forms.Form owner)
        {
            var dlgOptions = new TaskDialogInterop.TaskDialogOptions();

            dlgOptions.MainInstruction = _mainInstructionText;
            dlgOptions.Content = _questionText;
            dlgOptions.Title = Globals.ProductShortName;
            dlgOptions.AllowDialogCancellation = true;
            // Each entry pairs a result with its label, so a button's position here matches its
            // position in the array given to the dialog.
            var commandButtons = new List<CommandButton>();
            
            if (_isCanContinue)
            {
                commandButtons.Add(
                    new CommandButton(DialogResult.Continue, Properties.Resources.StrNoWorkflowManagerDlgContinue + "\n" +
                                                             Properties.Resources.StrNoWorkflowManagerDlgContinueText));
            }
            commandButtons.Add(
                new CommandButton(DialogResult.Back, Properties.Resources.StrNoWorkflowManagerDlgBackButton + "\n" +
                                                     Properties.Resources.StrNoWorkflowManagerDlgBackText));
            commandButtons.Add(
                new CommandButton(DialogResult.Close, Properties.Resources.StrNoWorkflowManagerDlgClose + "\n" +
                                                      Properties.Resources.StrNoWorkflowManagerDlgCloseText));
            dlgOptions.CommandButtons = commandButtons.Select(i => i.Item2).ToArray();
            dlgOptions.OwnerHandle = owner.Handle;
           
            var result = TaskDialogInterop.TaskDialog.Show(dlgOptions);

            // Dismissing the dialog, which AllowDialogCancellation permits, counts as Back rather
            // than Close.
            if (result.Result == TaskDialogInterop.TaskDialogSimpleResult.Cancel)
            {
                Result = DialogResult.Back;
            }
            else
            {
              // CommandButtonResult is the pressed button's index into commandButtons; without
              // Continue, index 0 is Back and 1 is Close.
              Result = commandButtons[result.CommandButtonResult.Value].Item1;
            }
            return Result;

        }

        
        private bool OnTaskDialogCallback(TaskDialogInterop.IActiveTaskDialog dlg,
                TaskDialogInterop.VistaTaskDialogNotificationArgs args, object data)
        {
          if (args.Notification == TaskDialogInterop.VistaTaskDialogNotification.HyperlinkClicked
            && !string.IsNullOrEmpty(args.Hyperlink)
            && args.Hyperlink.StartsWith("http", StringComparison.OrdinalIgnoreCase))
          {
            Interop.OpenUrl((IntPtr)data, args.Hyperlink);
            return true;
          }
          return false;
        }

        /// <summary>
        /// Holds the last answer from ShowDialog; it reads as Continue, the enum's first value,
        /// before any call.
        /// </summary>
        public DialogResult Result
        {
            get;
            protected set;
        }
        #endregion

        private class CommandButton : Tuple<NoWorkflowManagerDialog.DialogResult, string>
        {
            public CommandButton(NoWorkflowManagerDialog.DialogResult result, string text) : base(result,text)
            {
            }
        }
    }
}
