// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// An error that the server reported for a request.
	/// </summary>
	public class ServerException : Exception
	{
		public ServerException(string message, int serverErrorCode, string serverErrorTypeName, string serverErrorValue = null,
			string serverStackTrace = null, string serverErrorTraceCorrelationId = null) : base(message)
		{
			this.ServerErrorCode = serverErrorCode;
			this.ServerErrorTypeName = serverErrorTypeName;
			this.ServerErrorValue = serverErrorValue;
			this.ServerStackTrace = serverStackTrace;
			this.ServerErrorTraceCorrelationId = serverErrorTraceCorrelationId;
		}

		public int ServerErrorCode { get; }

		public string ServerErrorTypeName { get; }

		public string ServerErrorValue { get; }

		public string ServerStackTrace { get; }

		public string ServerErrorTraceCorrelationId { get; }
	}

	/// <summary>
	/// The server refused access to an object.
	/// </summary>
	public class ServerUnauthorizedAccessException : ServerException
	{
		public ServerUnauthorizedAccessException(string message, int serverErrorCode, string serverErrorTypeName, string serverErrorValue = null,
			string serverStackTrace = null, string serverErrorTraceCorrelationId = null)
			: base(message, serverErrorCode, serverErrorTypeName, serverErrorValue, serverStackTrace, serverErrorTraceCorrelationId)
		{ }
	}
}
