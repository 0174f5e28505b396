/*
 * Produces SimpleErrorReport instances backed by the real file system; null arguments throw
 * ArgumentNullException.
 */
using System;

namespace FenmeBex.WorkflowMigrator.Common
{
    public class ErrorReportFactory : IErrorReportFactory
    {
        public IErrorReport Create(Exception error, string description)
        {
            return new SimpleErrorReport(error, description);
        }
    }
}
