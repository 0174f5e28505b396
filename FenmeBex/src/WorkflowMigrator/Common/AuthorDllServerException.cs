/*
 * Exception that carries a numeric error code and the source URL next to its message; both are set
 * once when it is constructed.
 */
using System;

namespace FenmeBex.WorkflowMigrator.Common
{
    public class AuthorDllServerException : Exception
    {
        public AuthorDllServerException(string message, int code, string sourceUrl) : base(message)
        {
            ErrorCode = code;
            SourceUrl = sourceUrl;
        }

        public int ErrorCode { get; private set; }
        public string SourceUrl { get; private set; }
    }
}
