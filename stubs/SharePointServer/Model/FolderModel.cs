// The stand-in SharePoint server (these machines have no SharePoint): a folder (Folder) of a web's files.
namespace SharePointServer.Model
{
	internal sealed partial class FolderModel
	{
		public FolderModel(string name, string serverRelativeUrl)
		{
			Name = name;
			ServerRelativeUrl = serverRelativeUrl;
		}

		public string Name { get; }

		public string ServerRelativeUrl { get; }
	}
}
