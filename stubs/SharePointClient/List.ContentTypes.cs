// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the list's content types.
namespace Microsoft.SharePoint.Client
{
	public partial class List
	{
		public ContentTypeCollection ContentTypes => GetChild(nameof(ContentTypes), (c, p) => new ContentTypeCollection(c, p));
	}
}
