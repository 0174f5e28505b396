// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// The value of a queued method call: default(T) until the query has run.
	/// </summary>
	public sealed class ClientResult<T>
	{
		public T Value { get; internal set; }
	}
}
