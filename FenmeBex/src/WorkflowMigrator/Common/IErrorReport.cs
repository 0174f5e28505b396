using System;
using System.Collections.Generic;
using System.IO;

namespace FenmeBex.WorkflowMigrator.Common
{
    /// <summary>
    /// An error with its description, attached files and messages, saved to one file.
    /// </summary>
    public interface IErrorReport
    {
        string Description { get; }
        Exception Error { get; }
        IEnumerable<ReportFile> Files { get; }
        IEnumerable<ReportMessage> Messages { get; }
        void AddFile(string filename, Stream content);
        void AddFile(string filename, byte[] content);
        void AddMessage(string header, string message);
        void Save(string filename);
    }
}
