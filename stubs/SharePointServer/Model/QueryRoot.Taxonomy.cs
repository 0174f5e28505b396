// The stand-in SharePoint server (these machines have no SharePoint): the managed metadata root of ProcessQuery paths.
namespace SharePointServer.Model
{
	internal sealed partial class QueryRoot
	{
		private TaxonomySessionModel taxonomySession;

		public TaxonomySessionModel TaxonomySession => taxonomySession ?? (taxonomySession = new TaxonomySessionModel(request));
	}
}
