// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	public partial class Folder : ClientObject
	{
		internal Folder(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public string Name => GetProperty<string>(nameof(Name));

		public string ServerRelativeUrl => GetProperty<string>(nameof(ServerRelativeUrl));
	}
}
