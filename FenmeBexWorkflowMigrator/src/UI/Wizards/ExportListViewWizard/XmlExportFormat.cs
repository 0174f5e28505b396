/*
 * Writes export data as XML, built in memory with LINQ to XML. The root element is named after the
 * list type, and each item becomes a child named by GetNodeName. Inside each item, every field
 * becomes an element named by its FieldName that holds the field's value. The document is then
 * written to the given path through an abstracted file system.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Xml.Linq;
using FenmeBex.WorkflowManagement;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    internal class XmlExportFormat : IExportFormat
    {
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// Sets ListType and uses the real file system; the IFileSystem constructor leaves ListType
        /// at its default enum value.
        /// </summary>
        public XmlExportFormat(NodeSiteType listType)
            : this(new FileSystem())
        {
            ListType = listType;
        }

        public XmlExportFormat(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public NodeSiteType ListType { get; }

        public string Extension => ".xml";

        public event EventHandler<UpdateProgressEventArgs> ProgressChanged;

        /// <summary>
        ///     Saves the <paramref name="dataToExport" /> into a file on the provided <paramref name="path" />.
        /// </summary>
        /// <param name="path">Path to the file where to save the data.</param>
        /// <param name="dataToExport">Data to export.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="dataToExport" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException">
        ///     Parameter <paramref name="path" /> is <see langword="null" />, empty or a
        ///     whitespace.
        /// </exception>
        /// <exception cref="IOException">An I/O error occurred.</exception>
        public void Save(string path, ExportData dataToExport)
        {
            if (dataToExport == null)
            {
                throw new ArgumentNullException(nameof(dataToExport));
            }

            var doc = new XDocument();
            // The root name is the enum member's text, such as Workflows.
            var root = new XElement(ListType.ToString());
            doc.Add(root);

            foreach (var item in dataToExport.Items)
            {
                // GetNodeName runs once per item, so an unsupported list type throws
                // ArgumentException at the first item; with no items the file holds only an empty
                // root.
                var itemElement = new XElement(GetNodeName());
                foreach (var field in dataToExport.Fields)
                {
                    // FieldName must be a valid XML element name or the conversion to XName
                    // throws, and a null value produces an empty element.
                    itemElement.Add(new XElement(field.FieldName, field.GetFieldValue(item)));
                }

                root.Add(itemElement);
            }

            // Overwrites any existing file and lets other readers open it while it is written.
            using (var sw = new StreamWriter(fileSystem.FileStream.Create(path, FileMode.Create, FileAccess.Write,
                FileShare.Read)))
            {
                doc.Save(sw);
            }
        }

        /// <summary>
        /// Maps the list type to the element name used for each item, so Workflows gives Workflow;
        /// any other type throws.
        /// </summary>
        private string GetNodeName()
        {
            switch (this.ListType)
            {
                case NodeSiteType.Workflows:
                    return "Workflow";
                case NodeSiteType.ContentTypes:
                    return "ContentType";
                case NodeSiteType.Lists:
                    return "List";
                default:
                    throw new ArgumentException($"The specified list type '{ListType}' is not supported.");
            }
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
