// The stand-in SharePoint server (these machines have no SharePoint): the server settings root of ProcessQuery paths.
using System.Collections.Generic;
using System.Linq;

namespace SharePointServer.Model
{
	internal sealed partial class QueryRoot
	{
		private ServerSettingsModel serverSettings;

		public ServerSettingsModel ServerSettings => serverSettings ?? (serverSettings = new ServerSettingsModel(request));
	}

	internal sealed class ServerSettingsModel
	{
		private readonly ServerRequest request;

		public ServerSettingsModel(ServerRequest request)
		{
			this.request = request;
		}

		/// <summary>
		/// The one web application's addresses: those the server listens on.
		/// </summary>
		public List<AlternateUrlModel> GetAlternateUrls()
		{
			return request.ServerUrls.Select(url => new AlternateUrlModel { Uri = url }).ToList();
		}
	}

	internal sealed class AlternateUrlModel
	{
		public string Uri { get; set; }
	}
}
