// The stand-in SharePoint server (these machines have no SharePoint): a user (User).
using Newtonsoft.Json;

namespace SharePointServer.Model
{
	internal sealed class UserModel
	{
		public string LoginName { get; set; }

		public string Title { get; set; }

		/// <summary>
		/// Read from farm.json; not public, so no query can read it.
		/// </summary>
		[JsonProperty]
		internal string Password { get; set; }
	}
}
