using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.MigrateUI
{
	/// <summary>
	/// The term tree of a target site, from which a parent for uploaded terms is picked.
	/// </summary>
	public class TaxonomyService
	{
		private readonly ClientContextEx context;

		private TaxonomyService(ClientContextEx context)
		{
			this.context = context;
		}

		public static TaxonomyService Create(ClientContextEx context)
		{
			return new TaxonomyService(context);
		}

		public TermStore[] GetTermStores()
		{
			return TermManager.GetTermStores(this.context, null);
		}
	}
}
