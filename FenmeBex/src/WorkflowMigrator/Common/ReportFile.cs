/*
 * Holds the raw bytes of a named attachment for an error report. Only code in the same assembly
 * can construct it, and a null name or null content throws.
 */
using Newtonsoft.Json;
using System;

namespace FenmeBex.WorkflowMigrator.Common
{
    public class ReportFile
    {
        internal ReportFile(string filename, byte[] content)
        {            
            Filename = filename ?? throw new ArgumentNullException(nameof(filename));
            Content = content ?? throw new ArgumentNullException(nameof(content));
        }

        public string Filename { get; }

        public byte[] Content { get; }

        public int Length => Content.Length;
    }
}
