/*
 * Collects an exception, a description, attached files and titled messages, then writes them as
 * one JSON document. Callers can add files and messages in any order before calling Save. Json.NET
 * serializes the public properties Description, Error, Files and Messages, so file contents appear
 * as base64 strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Newtonsoft.Json;

namespace FenmeBex.WorkflowMigrator.Common
{
    public class SimpleErrorReport : IErrorReport
    {
        protected readonly IFileSystem fileSystem;
        protected readonly List<ReportFile> files = new List<ReportFile>();
        protected readonly List<ReportMessage> messages = new List<ReportMessage>();

        public SimpleErrorReport(Exception error, string description)
            : this(new FileSystem(), error, description)
        {
        }

        public SimpleErrorReport(IFileSystem fileSystem, Exception error, string description)
        {
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));

            Error = error ?? throw new ArgumentNullException(nameof(error));
            Description = description ?? throw new ArgumentNullException(nameof(description));
        }

        public string Description { get; protected set; }
        
        public Exception Error { get; protected set; }

        public IEnumerable<ReportFile> Files => files;

        public IEnumerable<ReportMessage> Messages => messages;

        public void AddFile(string filename, Stream content)
        {
            // The stream is read into memory right away, so the caller may close it once AddFile
            // returns. It is not disposed here.
            files.Add(new ReportFile(filename, ToByteArray(content)));
        }

        public void AddFile(string filename, byte[] content)
        {
            files.Add(new ReportFile(filename, content));
        }

        public void AddMessage(string header, string message)
        {
            messages.Add(new ReportMessage(header, message));
        }

        public void Save(string filename)
        {
            // Files and Messages expose the live lists, so the output includes everything added up
            // to this call.
            var data = JsonConvert.SerializeObject(this);
            // WriteAllText replaces any existing file at that path instead of appending to it.
            fileSystem.File.WriteAllText(filename, data);
        }

        protected static byte[] ToByteArray(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            if (stream is MemoryStream memoryStream)
            {
                // ToArray copies the whole buffer whatever the current Position is, unlike the
                // CopyTo branch, which reads only from Position onward.
                return memoryStream.ToArray();
            }
            else
            {
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    ms.Position = 0;
                    return ms.ToArray();
                }
            }
        }
    }
}
