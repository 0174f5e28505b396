/*
 * Writes export data to a CSV file through an IFileSystem, which the second constructor lets
 * callers replace. Save creates or truncates the file and builds one dynamic record per item,
 * keyed by field name. It passes the records to CsvHelper, which writes the header from those
 * keys. Progress is raised while records are built, at most once per half second.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Collections.Generic;
using System.Linq;
using CsvHelper;
using System.Globalization;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    class CsvExportFormat : IExportFormat
    {
        private readonly IFileSystem fileSystem;

        public CsvExportFormat()
            : this(new FileSystem())
        {

        }

        public CsvExportFormat(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem ?? throw new ArgumentNullException("fileSystem");
        }

        public event EventHandler<FenmeBex.WorkflowManagement.UpdateProgressEventArgs> ProgressChanged;

        public string Extension
        {
            get
            {
                return ".csv";
            }
        }

        public void Save(string path, ExportData dataToExport)
        {
            if (dataToExport == null)
            {
                throw new ArgumentNullException("dataToExport");
            }

            // FileShare.Read lets other readers open the file while it is written.
            using (var sw = new StreamWriter(fileSystem.FileStream.Create(path, FileMode.Create, FileAccess.Write, FileShare.Read)))
            using (var csv = new CsvWriter(sw, CultureInfo.CurrentCulture))
            {
                csv.WriteRecords(this.GetRecords(dataToExport));
            }
        }

        /// <summary>
        /// Every record is built in memory before anything is written. Items is enumerated twice,
        /// once to count and once to build.
        /// </summary>
        protected IEnumerable<dynamic> GetRecords(ExportData dataToExport)
        {
            List<dynamic> result = new List<dynamic>();
            var totalItemsToExport = dataToExport.Items.Count();
            var processedItems = 0;

            var progressCheck = DateTime.UtcNow;
            foreach (var itemToExport in dataToExport.Items)
            {
                var record = new System.Dynamic.ExpandoObject() as IDictionary<string, Object>;
                foreach (var field in dataToExport.Fields)
                {
                    // When two fields share a name, the first one's value is kept.
                    if (!record.ContainsKey(field.FieldName))
                    {
                        record.Add(field.FieldName, field.GetFieldValue(itemToExport));
                    }
                }

                result.Add(record);

                processedItems++;
                // Throttles reports to one per 500 ms. For example, 250 of 1000 items done when
                // the interval passes reports 25. No final 100 is raised, and with no items the
                // loop never runs, so the division by zero is never reached.
                if ((DateTime.UtcNow - progressCheck).TotalMilliseconds > 500)
                {
                    progressCheck = DateTime.UtcNow;
                    OnProgressChanged(processedItems * 100 / totalItemsToExport);
                }
            }

            return result;
        }

        protected virtual void OnProgressChanged(int percentDone)
        {
            ProgressChanged?.Invoke(this, new WorkflowManagement.UpdateProgressEventArgs(percentDone));
        }
    }
}
