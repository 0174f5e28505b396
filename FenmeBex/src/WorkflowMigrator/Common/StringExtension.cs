/*
 * Compares two strings ordinally, ignoring case; two nulls count as equal.
 */
using System;

namespace FenmeBex.WorkflowMigrator.Common
{
    public static class StringExtension
    {
        public static bool EqualsNoCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}
