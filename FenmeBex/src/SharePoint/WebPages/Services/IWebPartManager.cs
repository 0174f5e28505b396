namespace FenmeBex.SharePoint.WebPages.Services
{
	/// <summary>
	/// Service for the web parts of a site's pages.
	/// </summary>
	public interface IWebPartManager
	{
	}
}
