// The stand-in SharePoint server (these machines have no SharePoint): a site collection (Site), read
// from the site.json in the folder of its root web.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace SharePointServer.Model
{
	internal sealed class SiteModel
	{
		private ServerRequest request;
		private string folder;

		public Guid Id { get; set; }

		/// <summary>
		/// Bytes the site collection may hold; 0 for no limit.
		/// </summary>
		public long StorageQuota { get; set; }

		[JsonIgnore]
		public string ServerRelativeUrl { get; private set; }

		[JsonIgnore]
		public string Url => request.Authority + ServerRelativeUrl;

		/// <summary>
		/// The bytes of every file in the site collection's folders.
		/// </summary>
		[JsonIgnore]
		public UsageModel Usage
		{
			get
			{
				long storage = Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
				return new UsageModel { Storage = storage, StoragePercentageUsed = StorageQuota > 0 ? (double)storage / StorageQuota : 0 };
			}
		}

		/// <summary>
		/// The site collection of the request's web: the nearest folder at or above it with a site.json.
		/// </summary>
		public static SiteModel Load(ServerRequest request)
		{
			string folder = request.WebFolder, url = request.WebUrl;
			while (!File.Exists(Path.Combine(folder, "site.json")))
			{
				if (folder.Length <= request.Farm.DataFolder.Length)
					throw new InvalidOperationException($"The web {request.WebUrl} belongs to no site collection (no site.json).");
				folder = Path.GetDirectoryName(folder);
				url = url.Substring(0, url.LastIndexOf('/'));
			}
			var site = Json.ReadFile<SiteModel>(Path.Combine(folder, "site.json"));
			site.request = request;
			site.folder = folder;
			site.ServerRelativeUrl = url.Length == 0 ? "/" : url;
			return site;
		}
	}

	internal sealed class UsageModel
	{
		public long Storage { get; set; }

		/// <summary>
		/// A fraction of the quota, 0.25 for a quarter.
		/// </summary>
		public double StoragePercentageUsed { get; set; }
	}
}
