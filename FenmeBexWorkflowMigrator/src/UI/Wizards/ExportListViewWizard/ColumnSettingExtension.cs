/*
 * Converts a grid column setting into an ExportField that reads the column's display property by
 * name and formats it with the column's converter, under the given title.
 */
using System;

using FenmeBex.WorkflowMigrator.UI.Controls;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    public static class ColumnSettingExtension
    {
        public static ExportField ToExportField(this ColumnSetting columnSetting, string title)
        {
            if (columnSetting == null)
            {
                throw new ArgumentNullException("columnSetting");
            }

            return new ExportField(columnSetting.DisplayProperty, title, columnSetting.DisplayValueConverter);
        }
    }
}
