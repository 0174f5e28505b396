/*
 * Turns an error that a SharePoint client ExceptionHandlingScope caught on the server into a .NET
 * exception. The scope constructor builds a message from the server's error text, hex error code
 * and stack trace, and the Message property returns it.
 */
using System;
using System.Runtime.Serialization;
using Microsoft.SharePoint.Client;

namespace FenmeBex.SharePoint.Csom
{
    public class ExceptionHandlingScopeException : Exception
    {
        /// <summary>
        /// Only the scope constructor sets this; otherwise it stays null and Message falls back to
        /// base.Message.
        /// </summary>
        private readonly string message;

        public ExceptionHandlingScopeException()
        {
        }

        public ExceptionHandlingScopeException(ExceptionHandlingScope scope)
        {
            if (scope == null)
                throw new ArgumentNullException("scope");

            // Refuses scopes that hold no error, or whose error has no text, before building the
            // message.
            if (!scope.HasException)
                throw new ArgumentException("The scope doesn't contain any exception.");

            if (scope.ErrorMessage == null)
                throw new ArgumentException("The scope doesn't contain any readable exception.");

            // Trailing periods are trimmed so exactly one remains: "Access denied." with code 5
            // gives "Access denied. ServerCode=0x5, serverTrace=…".
            message = string.Format("{0}. ServerCode=0x{1:X}, serverTrace={2}",
                scope.ErrorMessage.TrimEnd('.'),
                scope.ServerErrorCode,
                scope.ServerStackTrace);
        }

        public ExceptionHandlingScopeException(string message) : base(message)
        {
        }

        public ExceptionHandlingScopeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ExceptionHandlingScopeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override string Message
        {
            get { return message ?? base.Message; }
        }
    }

}
