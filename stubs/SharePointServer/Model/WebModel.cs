// The stand-in SharePoint server (these machines have no SharePoint): a web (Web), read from web.json.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SharePointServer.Model
{
	/// <summary>
	/// The public properties are what ProcessQuery can read (the scalar ones are the default set);
	/// those not marked [JsonIgnore] are kept in web.json.
	/// </summary>
	internal sealed partial class WebModel : IModelItem
	{
		private ServerRequest request;

		// What web.json holds that no property reads yet stays as it is when the web is saved.
		[JsonExtensionData]
		private IDictionary<string, JToken> other = new Dictionary<string, JToken>();

		public Guid Id { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public DateTime Created { get; set; }

		public uint Language { get; set; }

		public ListModelCollection Lists { get; set; } = new ListModelCollection();

		[JsonIgnore]
		public string ServerRelativeUrl { get; private set; }

		[JsonIgnore]
		public string Url => request.Authority + ServerRelativeUrl;

		[JsonIgnore]
		public UserModel CurrentUser => request.User;

		/// <summary>
		/// The subsites: subfolders that hold a web.json.
		/// </summary>
		[JsonIgnore]
		public ModelCollection<WebModel> Webs => new ModelCollection<WebModel>(
			Directory.GetDirectories(Folder)
				.Where(d => File.Exists(Path.Combine(d, "web.json")))
				.Select(d => Load(request, d, ServerRelativeUrl.TrimEnd('/') + "/" + Path.GetFileName(d))));

		internal string Folder { get; private set; }

		/// <summary>
		/// The folder of the web's files ({web}/_files), where a list's URL is a subfolder.
		/// </summary>
		internal string FilesFolder => Path.Combine(Folder, "_files");

		public static WebModel Load(ServerRequest request, string folder, string serverRelativeUrl)
		{
			var web = Json.ReadFile<WebModel>(Path.Combine(folder, "web.json"));
			web.request = request;
			web.Folder = folder;
			web.ServerRelativeUrl = serverRelativeUrl;
			web.Lists.Web = web;
			foreach (var list in web.Lists)
				list.Web = web;
			return web;
		}

		/// <summary>
		/// Writes the web back to its web.json; model methods that change it call this.
		/// </summary>
		internal void Save()
		{
			Json.WriteFile(Path.Combine(Folder, "web.json"), this);
		}
	}
}
