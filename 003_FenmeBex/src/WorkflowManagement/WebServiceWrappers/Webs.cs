using System;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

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
		/// The URLs under which the web application serving the url is reached. The web services of a
		/// web give no access to the farm's alternate access mappings, so the url itself is the one
		/// address known.
		/// </summary>
		public string[] GetAlternateUrls(string url)
		{
			return new[] { url };
		}

		public void Dispose()
		{
		}
	}
}
