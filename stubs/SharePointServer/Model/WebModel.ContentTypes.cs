// The stand-in SharePoint server (these machines have no SharePoint): a web's content types and site columns.
namespace SharePointServer.Model
{
	internal sealed partial class WebModel
	{
		private ContentTypeModelCollection contentTypes = new ContentTypeModelCollection();
		private FieldModelCollection fields = new FieldModelCollection();

		public ContentTypeModelCollection ContentTypes
		{
			get => contentTypes.Attach(this, null);
			set => contentTypes = value;
		}

		/// <summary>
		/// The site columns.
		/// </summary>
		public FieldModelCollection Fields
		{
			get
			{
				fields.Web = this;
				return fields;
			}
			set => fields = value;
		}
	}
}
