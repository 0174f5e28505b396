// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the folder members the desktop console's folder tree calls.
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	public partial class Folder
	{
		public int ItemCount => GetProperty<int>(nameof(ItemCount));

		public FolderCollection Folders => GetChild(nameof(Folders), (c, p) => new FolderCollection(c, p));
	}

	public class FolderCollection : ClientObjectCollection<Folder>
	{
		internal FolderCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new Folder(c, p))
		{
		}
	}
}
