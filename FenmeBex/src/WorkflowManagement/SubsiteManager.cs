using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement
{
	public static class SubsiteManager
	{
		/// <summary>
		/// The child webs of <paramref name="web"/>; none when the user may not list them.
		/// </summary>
		public static IEnumerable<Subsite> GetSubsites(ClientContextEx context, Microsoft.SharePoint.Client.Web web)
		{
			try
			{
				context.Execute(() => context.Load(web.Webs));
				return web.Webs.Select(w => new Subsite(w.Title, w.Url, w.LastItemModifiedDate)).ToList();
			}
			catch (ServerUnauthorizedAccessException)
			{
				return new Subsite[0];
			}
		}
	}
}
