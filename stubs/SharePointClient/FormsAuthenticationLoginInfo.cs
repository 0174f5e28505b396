// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// The user and password of a forms sign-in (see <see cref="ClientContext.SetupRequestCredential"/>).
	/// </summary>
	public sealed class FormsAuthenticationLoginInfo
	{
		public FormsAuthenticationLoginInfo(string loginName, string password)
		{
			LoginName = loginName;
			Password = password;
		}

		public string LoginName { get; }

		public string Password { get; }
	}
}
