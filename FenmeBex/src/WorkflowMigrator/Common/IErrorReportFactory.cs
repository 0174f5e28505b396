/*
 * Builds an error report for an exception and its description.
 */
using System;

namespace FenmeBex.WorkflowMigrator.Common
{
    public interface IErrorReportFactory
    {
        IErrorReport Create(Exception error, string description);
    }
}
