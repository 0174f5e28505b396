// Replacement of the SharePoint client library (Microsoft.SharePoint.Client.Taxonomy), which no registry
// serves: only the members the project's code calls.
using System;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client.Taxonomy
{
	/// <summary>
	/// The term stores the context's web sees; a further root of query paths.
	/// </summary>
	public sealed class TaxonomySession : ClientObject
	{
		private TaxonomySession(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public static TaxonomySession GetTaxonomySession(ClientRuntimeContext context)
		{
			return new TaxonomySession(context, ObjectPath.Property(null, nameof(TaxonomySession)));
		}

		public TermStoreCollection TermStores => GetChild(nameof(TermStores), (c, p) => new TermStoreCollection(c, p));
	}

	public sealed class TermStoreCollection : ClientObjectCollection<TermStore>
	{
		internal TermStoreCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new TermStore(c, p))
		{
		}

		public TermStore GetById(Guid id)
		{
			return new TermStore(Context, ObjectPath.Method(Path, nameof(GetById), id));
		}
	}

	public sealed class TermGroupCollection : ClientObjectCollection<TermGroup>
	{
		internal TermGroupCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new TermGroup(c, p))
		{
		}
	}

	public sealed class TermSetCollection : ClientObjectCollection<TermSet>
	{
		internal TermSetCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new TermSet(c, p))
		{
		}
	}

	public sealed class TermCollection : ClientObjectCollection<Term>
	{
		internal TermCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new Term(c, p))
		{
		}
	}
}
