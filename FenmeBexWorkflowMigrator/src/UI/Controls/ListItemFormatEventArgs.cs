/*
 * Event data pairing a newly built ListViewItem with the source object it displays; both are
 * required, and ListViewEx raises it after adding each item.
 */
using System;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.UI.Controls
{
    public class ListItemFormatEventArgs : EventArgs
    {
        public ListItemFormatEventArgs(ListViewItem listViewItem, object item)
        {
            ListViewItem = listViewItem ?? throw new ArgumentNullException(nameof(listViewItem));
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public ListViewItem ListViewItem { get; }
        public object Item { get; }
    }
}
