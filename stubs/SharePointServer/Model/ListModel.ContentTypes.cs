// The stand-in SharePoint server (these machines have no SharePoint): a list's content types.
namespace SharePointServer.Model
{
	internal sealed partial class ListModel
	{
		private ContentTypeModelCollection contentTypes = new ContentTypeModelCollection();

		/// <summary>
		/// Copies of web content types, named by child ids of theirs; their columns are the web's.
		/// </summary>
		public ContentTypeModelCollection ContentTypes
		{
			get => contentTypes.Attach(Web, this);
			set => contentTypes = value;
		}

		public bool ShouldSerializeContentTypes() => contentTypes.Count > 0;
	}
}
