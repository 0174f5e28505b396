// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// The site collection of the context's web.
	/// </summary>
	public class Site : ClientObject
	{
		internal Site(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public string Url => GetProperty<string>(nameof(Url));

		/// <summary>
		/// Not in the default set: load it by name.
		/// </summary>
		public UsageInfo Usage => GetProperty<UsageInfo>(nameof(Usage));
	}
}
