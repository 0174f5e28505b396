using System;
using System.Globalization;

namespace FenmeBex.WorkflowMigrator.Common
{
    /// <summary>
    /// FrontPage RPC document properties. A property goes out as "name;TYPE|value", so each key below
    /// carries its type (SW string, TW time) and the encoders give the value part.
    /// </summary>
    public static class MetaInfoProperty
    {
        public static readonly string ModifiedBy = "vti_modifiedby;SW";
        public static readonly string Author = "vti_author;SW";
        public static readonly string TimeLastModified = "vti_timelastmodified;TW";
        public static readonly string PrivateListExempt = "vti_privatelistexempt;SW";

        /// <summary>
        /// URL-encodes the value, so the separators of the request (";", "|", "&amp;", "]") stay out of it.
        /// </summary>
        public static string FromString(string value)
        {
            return UrlEncoder.UrlEncode(value ?? string.Empty);
        }

        /// <summary>
        /// A time as "dd MMM yyyy HH:mm:ss -0000" in UTC, e.g. "05 Mar 2024 14:30:00 -0000".
        /// </summary>
        public static string FromDateTime(DateTime value)
        {
            return FromString(value.ToUniversalTime().ToString("dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " -0000");
        }
    }
}
