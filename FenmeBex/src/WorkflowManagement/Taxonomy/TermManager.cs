using System;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Tx = Microsoft.SharePoint.Client.Taxonomy;

namespace FenmeBex.WorkflowManagement.Taxonomy
{
	public static class TermManager
	{
		/// <summary>
		/// The term stores the context's web sees; their groups, sets and terms are read when first asked for.
		/// </summary>
		public static TermStore[] GetTermStores(ClientContextEx context, Action<int> progress)
		{
			Tx.TermStoreCollection stores = null;
			context.Execute(() =>
			{
				stores = Tx.TaxonomySession.GetTaxonomySession(context).TermStores;
				context.Load(stores);
			});
			progress?.Invoke(100);
			return stores.Select(s => new TermStore(context, s)).ToArray();
		}
	}
}
