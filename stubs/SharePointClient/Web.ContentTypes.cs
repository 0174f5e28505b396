// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the web's content types and site columns.
namespace Microsoft.SharePoint.Client
{
	public partial class Web
	{
		public ContentTypeCollection ContentTypes => GetChild(nameof(ContentTypes), (c, p) => new ContentTypeCollection(c, p));

		/// <summary>
		/// The site columns.
		/// </summary>
		public FieldCollection Fields => GetChild(nameof(Fields), (c, p) => new FieldCollection(c, p));
	}
}
