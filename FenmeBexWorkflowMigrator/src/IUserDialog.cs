using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Basic interface that every dialog should implement.
    /// </summary>  
    public interface IUserDialog
    {
        /// <summary>
        /// Returns true when the user confirmed; the caller then reads the dialog's result.
        /// </summary>
        bool ShowDialog(IWin32Window owner);
    }
}
