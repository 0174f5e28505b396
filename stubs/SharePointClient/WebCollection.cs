// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	public class WebCollection : ClientObjectCollection<Web>
	{
		internal WebCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new Web(c, p))
		{
		}
	}
}
