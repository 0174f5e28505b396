/*
 * Describes what to export. ExportData pairs a sequence of objects with a list of ExportFields.
 * Each field names a public property, read by reflection, gives a column title and may hold a
 * converter that turns the raw value into text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    public class ExportField
    {
        public ExportField(string fieldName, string title)
            : this(fieldName, title, null)
        {
        }

        /// <summary>
        /// The field name and title are required; the converter may be null.
        /// </summary>
        public ExportField(string fieldName, string title, Func<object, string> fieldConverter)
        {
            this.FieldName = fieldName ?? throw new ArgumentNullException("fieldName");
            this.Title = title ?? throw new ArgumentNullException("title");
            this.FieldConverter = fieldConverter;
        }

        public Func<object, string> FieldConverter { get; set; }

        public string FieldName { get; set; }

        public string Title { get; set; }

        protected bool HasConverter
        {
            get
            {
                return FieldConverter != null;
            }
        }

        /// <summary>
        /// Looks up the property by exact name on the object's runtime type. A missing property
        /// throws InvalidOperationException. Without a converter a null value yields null; a
        /// converter receives the raw value, including null.
        /// </summary>
        public string GetFieldValue(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            PropertyInfo propInfo = obj.GetType().GetProperty(this.FieldName);
            if (propInfo == null)
            {
                throw new InvalidOperationException(
                    "The specified object '" + obj.GetType().FullName +
                    "' doesn't have field '" + this.FieldName + "'.");
            }

            object value = propInfo.GetValue(obj);

            return !this.HasConverter
                ? value?.ToString()
                : this.FieldConverter(value);
        }
    }

    /// <summary>
    /// Contains data that can be exported + some metadata about transformation to the exported format.
    /// </summary>
    public class ExportData
    {
        public ExportData()
        {
        }

        /// <summary>
        /// Neither property has a default; both must be set before export, since CsvExportFormat
        /// enumerates them.
        /// </summary>
        public IEnumerable<object> Items { get; set; }

        public IEnumerable<ExportField> Fields { get; set; }
    }
}
