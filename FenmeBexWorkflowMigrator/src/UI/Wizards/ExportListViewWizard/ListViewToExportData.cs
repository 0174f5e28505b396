/*
 * Builds export data from a list view: its Content becomes the items, and each column becomes a
 * field, in column order, made from that column's setting and its header text.
 */
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.UI.Controls;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    public static class ListViewToExportData
    {
        /// <summary>
        /// Converts the ListView to ExportData.
        /// </summary>
        /// <param name="listView">The list view.</param>
        public static ExportData ToExportData(this ListViewEx listView)
        {
            // Content is cast, not converted, so it must already be an IEnumerable<object>; Fields
            // is a lazy query that runs again each time it is enumerated.
            return new ExportData
            {
                Items = (System.Collections.Generic.IEnumerable<object>)listView.Content,
                Fields = listView.Columns
                    .Cast<ColumnHeader>()
                    .Select(c => listView.ColumnSetting(c).ToExportField(c.Text))
            };
        }
    }
}
