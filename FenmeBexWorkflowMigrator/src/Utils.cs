/*
 * Static helpers that turn values into display strings. They shorten text, name workflow and
 * migration item kinds using localized resources, and format byte counts in KB, MB or GB.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator
{
    internal static class Utils
    {
#region Strings

        public static string Truncate(string str, int maxChars)
        {
            // A limit below one turns truncation off and returns the input unchanged.
            if (maxChars < 1)
            {
                return str;
            }

            // One character is kept for the ellipsis, so the result is exactly maxChars long:
            // Truncate("Workflow", 5) gives "Work…".
            if (str.Length > maxChars)
            {
                return str.Substring(0, maxChars - 1) + "…";
            }

            return str;
        }

        public static string GetWorkflowTypeString(WorkflowTemplateType type)
        {
            switch (type)
            {
                case WorkflowTemplateType.Feature:
                    return Resources.StrFeatureWorkflow;

                case WorkflowTemplateType.GlobalReusable:
                    return Resources.StrGloballyReusableWorkflow;

                case WorkflowTemplateType.List:
                    return Resources.StrListWorkflow;

                case WorkflowTemplateType.Reusable:
                    return Resources.StrReusableWorkflow;

                case WorkflowTemplateType.Site:
                    return Resources.StrSiteWorkflow;

                // Any enum value not listed above falls back to the unknown text.
                default:
                    return Resources.StrUnknown;
            }
        }

        public static string GetMigrationItemTypeString(MigrationItem item)
        {
            // The checks run in order and the first matching type wins. Names are lower-cased, and
            // an item matching none of the types gets the literal "item".
            if (item is WorkflowItemBase)
            {
                return Resources.StrWorkflow.ToLower();
            }

            if (item is ContentTypeItem)
            {
                return Resources.StrContentType.ToLower();
            }

            if (item is ListItem)
            {
                // Document libraries and plain lists share one item type and are told apart by
                // their Type property.
                return (item as ListItem).Type == ListItemType.DocumentLibrary ? Resources.StrDocumentLibrary.ToLower() : Resources.StrList.ToLower();
            }

            if (item is TermItem)
            {
                return Resources.StrTermSet.ToLower();
            }

            return "item";
        }

        public static string GetBytesCount(long bytesCount)
        {
            // Decimal division keeps the fractions that integer division by 1024 would drop.
            var kilobytes = (decimal)bytesCount / 1024;
            var megabytes = (decimal)bytesCount / 1024 / 1024;
            var gigabytes = (decimal)bytesCount / 1024 / 1024 / 1024;

            // Sizes under 500 KB stay in KB: 300000 bytes shows as 292.97 KB, while 600000 bytes
            // shows as 0.57 MB. Negative counts also end up here.
            if (kilobytes < 500) // less than 500 kylobytes
            {
                return string.Format("{0:0.00} {1}", kilobytes, Resources.StrKB);
            }

            // Values below 1024 MB stay in MB; from 1 GB upward the gigabyte value is shown.
            if (megabytes < 1024)
            {
                return string.Format("{0:0.00} {1}", megabytes, Resources.StrMB);
            }

            return string.Format("{0:0.00} {1}", gigabytes, Resources.StrGB);
        }

#endregion
    }
}
