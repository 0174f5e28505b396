// The stand-in SharePoint server (these machines have no SharePoint): the principals a web knows.
using System.Collections.Generic;

namespace SharePointServer.Model
{
	internal sealed partial class WebModel
	{
		/// <summary>
		/// The users of farm.json, whom role assignments may name.
		/// </summary>
		internal List<UserModel> FarmUsers => request.Farm.Config.Users;
	}
}
