/*
 * Writes error reports into one folder as files named from a yyyyMMddHHmmss timestamp with an .err
 * extension, and removes old reports before each save. SaveReport first deletes each .err file
 * whose name parses as a local time more than 30 days ago, then asks the report to save itself
 * under a name built from the current time. Files whose names do not parse are left in place. If a
 * file cannot be deleted, the failure is logged and that file is skipped.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using NLog;

namespace FenmeBex.WorkflowMigrator.Common
{
    public class ErrorReportExporter
    {
        public static readonly string DateTimeFormat = "yyyyMMddHHmmss";
        public static readonly string Extension = ".err";

        public static readonly TimeSpan RetainReportsThreshold = TimeSpan.FromDays(30);

        private static Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IFileSystem fileSystem;

        public ErrorReportExporter(IFileSystem fileSystem, string errorReportFolder)
        {
            if (String.IsNullOrWhiteSpace(errorReportFolder))
            {
                throw new ArgumentException("The 'errorReportFolder' cannot be null or whitespace.", nameof(errorReportFolder));
            }

            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            ErrorReportFolder = errorReportFolder;
        }

        /// <summary>
        /// The static DefaultErrorReportFolder must hold a non-blank path before this is called;
        /// otherwise the validating constructor throws ArgumentException.
        /// </summary>
        public ErrorReportExporter() : this(new FileSystem(), DefaultErrorReportFolder) { }

        public void SaveReport(IErrorReport report)
        {
            RemoveOldReports();
            // Names have one-second resolution, so two saves within the same second target the
            // same path.
            report.Save(GetNewFilename());
        }

        private void RemoveOldReports()
        {
            var candidates = fileSystem.Directory
                .GetFiles(ErrorReportFolder, "*" + Extension)
                .Where(f => DateCreatedExceedsThreshold(f));
            foreach (var c in candidates)
            {
                try
                {
                    fileSystem.File.Delete(c);
                }
                catch (System.IO.IOException e)
                {
                    logger.Error(e, $"Could not delete old error report {c}");
                }
                catch (UnauthorizedAccessException e)
                {
                    logger.Error(e, $"Could not delete old error report {c}");
                }
            }
        }

        private bool DateCreatedExceedsThreshold(string filename)
        {
            var createdDate = GetReportDateCreated(filename);
            if (createdDate.HasValue)
            {
                // The comparison is strict, so a report exactly 30 days old is kept. The name is
                // parsed as local time, which matches DateTime.Now.
                var diff = DateTime.Now - GetReportDateCreated(filename);
                return (diff > RetainReportsThreshold);
            }
            return false;
        }

        private DateTime? GetReportDateCreated(string filename)
        {
            // Only the bare name is parsed, and it must match the format exactly. Any extra text,
            // such as a suffix, makes parsing fail, and that file is never removed.
            var name = Path.GetFileNameWithoutExtension(filename);
            DateTime? result = null;
            if (DateTime.TryParseExact(name, DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out DateTime date))
            {
                result = date;
            }
            return result;
        }

        private string GetNewFilename()
        {
            return Path.Combine(ErrorReportFolder, DateTime.Now.ToString(DateTimeFormat) + Extension);
        }

        public string ErrorReportFolder { get; }

        public static string DefaultErrorReportFolder = @"";
    }
}
