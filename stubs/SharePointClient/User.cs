// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	public class User : ClientObject
	{
		internal User(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public string Title => GetProperty<string>(nameof(Title));

		public string LoginName => GetProperty<string>(nameof(LoginName));
	}
}
