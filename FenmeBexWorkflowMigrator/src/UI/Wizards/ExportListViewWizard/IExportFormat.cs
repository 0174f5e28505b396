/*
 * Defines an export writer that saves ExportData to a path and raises ProgressChanged while
 * saving.
 */
using System;
using FenmeBex.WorkflowManagement;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    public interface IExportFormat
    {
        void Save(string path, ExportData dataToExport);

        event EventHandler<UpdateProgressEventArgs> ProgressChanged;
        /// <summary>
        /// File extension this format writes.
        /// </summary>
        string Extension { get; }
    }
}
