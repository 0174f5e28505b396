// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
namespace Microsoft.SharePoint.Client
{
	public enum ClientAuthenticationMode
	{
		Default,
		FormsAuthentication,
		Anonymous
	}

	public enum ListTemplateType
	{
		GenericList = 100,
		DocumentLibrary = 101
	}

	public enum BaseType
	{
		GenericList = 0,
		DocumentLibrary = 1
	}

	public enum FileSystemObjectType
	{
		Invalid = -1,
		File = 0,
		Folder = 1,
		Web = 2
	}
}
