/*
 * Header and text pair attached to an error report; only same-assembly code constructs it, and
 * either null argument throws ArgumentNullException.
 */
using System;

namespace FenmeBex.WorkflowMigrator.Common
{
    public class ReportMessage
    {
        internal ReportMessage(string header, string message)
        {
            Header = header ?? throw new ArgumentNullException(nameof(header));
            Message = message ?? throw new ArgumentNullException(nameof(message));
        }

        public string Header { get; }
        public string Message { get; }
    }
}
