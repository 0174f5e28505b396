// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// A list or document library.
	/// </summary>
	public partial class List : ClientObject
	{
		internal List(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public Folder RootFolder => GetChild(nameof(RootFolder), (c, p) => new Folder(c, p));
	}
}
