using System;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Provides user dialog event args.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class UserDialogEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes new instance of UserDialogEventArgs class.
        /// </summary>
        /// <param name="dialog">User dialog instance.</param>
        public UserDialogEventArgs(IUserDialog dialog)
        {
            // A dialog is always required; handlers read it without checking for null.
            if (dialog == null) throw new ArgumentNullException("dialog");

            Dialog = dialog;
        }

        /// <summary>
        /// User dialog instance.
        /// </summary>
        public IUserDialog Dialog { get; protected set; }

        /// <summary>
        /// Determines whether dialog result is specified already.
        /// </summary>
        public bool HasDialogResult { get; set; }
    }
}
