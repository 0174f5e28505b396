using System;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.WebServiceWrappers
{
	/// <summary>
	/// Addresses of a web.
	/// </summary>
	public class Webs : IDisposable
	{
		private readonly ClientContextEx context;

		public Webs(ClientContextEx context)
		{
			this.context = context ?? throw new ArgumentNullException(nameof(context));
		}

		/// <summary>
		/// The URLs under which the web application serving the url is reached, as the server reports
		/// them (its alternate access mappings). The server answers for the context's web, whose
		/// address the url is.
		/// </summary>
		public string[] GetAlternateUrls(string url)
		{
			ClientObjectList<AlternateUrl> urls = null;
			context.Execute(() => context.Load(urls = ServerSettings.GetAlternateUrls(context)));
			return urls.Select(u => u.Uri).ToArray();
		}

		public void Dispose()
		{
		}
	}
}
