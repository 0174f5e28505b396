/*
 * Immutable event data naming the column header whose visibility changed and whether it is now
 * visible; ListViewEx raises it after a toggle in its header menu.
 */
using System;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.UI.Controls
{
    public class ColumnHeaderVisibilityChangedEventArgs : EventArgs
    {
        public ColumnHeaderVisibilityChangedEventArgs(ColumnHeader columnHeader, bool isVisible)
    {
            ColumnHeader = columnHeader;
            IsVisible = isVisible;
        }

        public ColumnHeader ColumnHeader { get; }
        public bool IsVisible { get; }
    }
}
