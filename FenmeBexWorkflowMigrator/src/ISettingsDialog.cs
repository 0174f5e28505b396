/*
 * Modal settings dialog that edits the hidden-lists flag and the log folder path.
 */
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator
{
    interface ISettingsDialog
    {
        bool ShowHiddenLists { get; set; }
        string LogFolderPath { get; set; }

        DialogResult ShowDialog();
    }
}
