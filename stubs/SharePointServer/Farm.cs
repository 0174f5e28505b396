// The stand-in SharePoint server (these machines have no SharePoint): the farm's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SharePointServer.Model;

namespace SharePointServer
{
	/// <summary>
	/// The data folder mirrors the URLs: a folder with a web.json is a web, its _files folder holds
	/// the web's files, a site.json marks the root web of a site collection, and farm.json holds the
	/// library version and the users.
	/// </summary>
	internal sealed class Farm
	{
		public Farm(string dataFolder)
		{
			DataFolder = Path.GetFullPath(dataFolder);
			string farmFile = Path.Combine(DataFolder, "farm.json");
			Config = File.Exists(farmFile) ? Json.ReadFile<FarmConfig>(farmFile) : new FarmConfig();
		}

		public string DataFolder { get; }

		public FarmConfig Config { get; }

		/// <summary>
		/// How many leading segments of the path name a web (the longest such prefix); -1 for none.
		/// </summary>
		public int FindWeb(IList<string> segments)
		{
			for (int length = segments.Count; length >= 0; length--)
			{
				if (segments.Take(length).Any(s => s == ".." || s.StartsWith("_")))
					continue;
				if (File.Exists(Path.Combine(DataFolder, Path.Combine(segments.Take(length).ToArray()), "web.json")))
					return length;
			}
			return -1;
		}

		/// <summary>
		/// The user an HTTP Basic header signs in, null for a wrong or missing one. Without users in
		/// farm.json every caller is the system account.
		/// </summary>
		public UserModel Authenticate(string authorization)
		{
			if (Config.Users.Count == 0)
				return FarmConfig.SystemAccount;
			if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
				return null;
			string[] pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(new[] { ':' }, 2);
			string login = pair[0].Substring(pair[0].LastIndexOf('\\') + 1);
			return Config.Users.FirstOrDefault(u => u.LoginName.Equals(login, StringComparison.OrdinalIgnoreCase) && pair.Length == 2 && u.Password == pair[1]);
		}
	}
}
