// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// Holds the server error caught inside a scope of a request.
	/// </summary>
	public class ExceptionHandlingScope
	{
		public bool HasException { get; internal set; }

		public string ErrorMessage { get; internal set; }

		public int ServerErrorCode { get; internal set; }

		public string ServerStackTrace { get; internal set; }
	}
}
