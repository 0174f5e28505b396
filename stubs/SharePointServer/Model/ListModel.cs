// The stand-in SharePoint server (these machines have no SharePoint): a list or library (List), in web.json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SharePointServer.Model
{
	internal sealed partial class ListModel : IModelItem
	{
		[JsonExtensionData]
		private IDictionary<string, JToken> other = new Dictionary<string, JToken>();

		public Guid Id { get; set; }

		public string Title { get; set; }

		/// <summary>
		/// The list's folder below the web, e.g. "Shared Documents" or "Lists/Tasks".
		/// </summary>
		public string Url { get; set; }

		public int BaseTemplate { get; set; }

		public bool Hidden { get; set; }

		[JsonIgnore]
		public FolderModel RootFolder => new FolderModel(Url.Substring(Url.LastIndexOf('/') + 1), Web.ServerRelativeUrl.TrimEnd('/') + "/" + Url) { Web = Web };

		internal WebModel Web { get; set; }
	}
}
