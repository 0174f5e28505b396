/*
 * Writes export data as an HTML table by filling a template. Save parses a fresh copy of the
 * template and lets CreateHeader add one header cell per field to the first thead. Save then
 * appends one row per item to the first tbody, and CreateHeader also points the anchor in the
 * paragraph with id sourceUrl at the source site. The finished document is written to the given
 * path through an abstracted file system. The template must contain a thead, a tbody and that
 * paragraph with an anchor inside it, or the First calls throw InvalidOperationException.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using FenmeBex.WorkflowManagement;
using HtmlAgilityPack;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    internal class HtmlExportFormat : IExportFormat
    {
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// Called once per Save, and the stream it returns is disposed as soon as the template has
        /// been loaded.
        /// </summary>
        private readonly Func<Stream> template;
        private readonly SourceSite sourceSite;
        private readonly NodeSiteType listType;

        /// <summary>
        /// Uses the real file system; the other constructor lets any IFileSystem be supplied.
        /// </summary>
        public HtmlExportFormat(Func<Stream> template, SourceSite sourceSite, NodeSiteType listType)
            : this(template, sourceSite, listType, new FileSystem())
        {
        }

        public HtmlExportFormat(Func<Stream> template, SourceSite sourceSite, NodeSiteType listType, IFileSystem fileSystem)
        {
            this.template = template ?? throw new ArgumentNullException(nameof(template));
            this.sourceSite = sourceSite ?? throw new ArgumentNullException(nameof(sourceSite));
            this.listType = listType;
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public string Extension => ".html";

        public event EventHandler<UpdateProgressEventArgs> ProgressChanged;

        /// <summary>
        /// Saves the <paramref name="dataToExport"/> into a file on the provided <paramref name="path"/>.
        /// </summary>
        /// <param name="path">Path to the file where to save the data.</param>
        /// <param name="dataToExport">Data to export.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="dataToExport"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">Parameter <paramref name="path"/> is <see langword="null"/>, empty or a whitespace.</exception>
        /// <exception cref="IOException">An I/O error occurred.</exception>
        public void Save(string path, ExportData dataToExport)
        {
            if (dataToExport == null)
            {
                throw new ArgumentNullException(nameof(dataToExport));
            }

            var doc = new HtmlDocument();
            // Each call loads a new document, so repeated saves start clean and never append rows
            // to an earlier export.
            using (var templateStream = template())
                doc.Load(templateStream);
            CreateHeader(doc, dataToExport);

            // Rows go into the first tbody in document order.
            var tbody = doc.DocumentNode.Descendants("tbody").First();
            foreach (var item in dataToExport.Items)
            {
                var row = tbody.AppendChild(doc.CreateElement("tr"));
                // Cells follow the order of Fields, matching the header cells added by
                // CreateHeader, and a null value becomes an empty cell.
                foreach (var field in dataToExport.Fields)
                {
                    var cell = row.AppendChild(doc.CreateElement("td"));
                    // Encoding makes text such as <b> appear literally instead of being parsed as
                    // markup.
                    cell.InnerHtml = HtmlDocument.HtmlEncode(field.GetFieldValue(item) ?? string.Empty);
                }
            }

            // FileMode.Create overwrites an existing file, and FileShare.Read lets other readers
            // open it while it is being written.
            using (var sw = new StreamWriter(fileSystem.FileStream.Create(path, FileMode.Create, FileAccess.Write, FileShare.Read)))
            {
                doc.Save(sw);
            }
        }

        private void CreateHeader(HtmlDocument doc, ExportData dataToExport)
        {
            var headerRow = doc.DocumentNode.Descendants("thead").First().AppendChild(doc.CreateElement("tr"));
            foreach (var field in dataToExport.Fields)
            {
                var headerCell = headerRow.AppendChild(doc.CreateElement("th"));
                headerCell.InnerHtml = HtmlDocument.HtmlEncode(field.Title ?? string.Empty);
            }

            var headerAnchor = doc.DocumentNode.Descendants("p").First(x => x.Id == "sourceUrl").Descendants("a").First();
            // The template's anchor must already carry an href attribute, because its existing
            // value is replaced; the URL is set as given, while the title is encoded.
            headerAnchor.Attributes["href"].Value = sourceSite.Url;
            headerAnchor.InnerHtml = HtmlDocument.HtmlEncode(sourceSite.Title ?? "");
        }

        /// <summary>
        /// Raises ProgressChanged with the given percentage when there is a subscriber.
        /// </summary>
        protected virtual void OnProgressChanged(int percentDone)
        {
            ProgressChanged?.Invoke(this, new UpdateProgressEventArgs(percentDone));
        }
    }
}
