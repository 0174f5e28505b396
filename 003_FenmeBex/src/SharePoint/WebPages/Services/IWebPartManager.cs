namespace FenmeBex.SharePoint.WebPages.Services
{
	/// <summary>
	/// Service for the web parts of a site's pages. No caller uses a member yet; members come with the
	/// engine's copying of view pages.
	/// </summary>
	public interface IWebPartManager
	{
	}
}
