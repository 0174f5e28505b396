// The stand-in SharePoint server (these machines have no SharePoint): farm.json.
using System.Collections.Generic;

namespace SharePointServer.Model
{
	internal sealed class FarmConfig
	{
		public static readonly UserModel SystemAccount = new UserModel { LoginName = "SHAREPOINT\\system", Title = "System Account" };

		/// <summary>
		/// What ProcessQuery and the web services report as the server's version.
		/// </summary>
		public string LibraryVersion { get; set; } = "15.0.4569.1000";

		/// <summary>
		/// Those who may sign in, with their passwords; none lets everyone in as the system account.
		/// </summary>
		public List<UserModel> Users { get; set; } = new List<UserModel>();
	}
}
