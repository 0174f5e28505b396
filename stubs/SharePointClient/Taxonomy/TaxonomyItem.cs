// Replacement of the SharePoint client library (Microsoft.SharePoint.Client.Taxonomy), which no registry
// serves: only the members the project's code calls.
using System;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client.Taxonomy
{
	/// <summary>
	/// A term store, group, term set or term. Changes are kept by <see cref="TermStore.CommitAll"/>.
	/// </summary>
	public class TaxonomyItem : ClientObject
	{
		internal TaxonomyItem(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public Guid Id => GetProperty<Guid>(nameof(Id));

		public string Name => GetProperty<string>(nameof(Name));

		public void DeleteObject()
		{
			Invoke(nameof(DeleteObject));
		}

		/// <summary>
		/// Queues a server method that makes a new item; the next query makes it and fills its properties.
		/// </summary>
		internal T Create<T>(string method, Func<ClientRuntimeContext, JArray, T> create, params object[] args) where T : ClientObject
		{
			var item = create(Context, ObjectPath.Method(Path, method, args));
			Context.Enqueue(new ClientAction(item.Path, null, item.Fill));
			return item;
		}
	}

	public sealed class TermStore : TaxonomyItem
	{
		internal TermStore(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public int DefaultLanguage => GetProperty<int>(nameof(DefaultLanguage));

		public TermGroupCollection Groups => GetChild(nameof(Groups), (c, p) => new TermGroupCollection(c, p));

		public TermGroup CreateGroup(string name, Guid id)
		{
			return Create(nameof(CreateGroup), (c, p) => new TermGroup(c, p), name, id);
		}

		public TermGroup GetGroup(Guid id)
		{
			return new TermGroup(Context, ObjectPath.Method(Path, nameof(GetGroup), id));
		}

		public TermSet GetTermSet(Guid termSetId)
		{
			return new TermSet(Context, ObjectPath.Method(Path, nameof(GetTermSet), termSetId));
		}

		public Term GetTerm(Guid termId)
		{
			return new Term(Context, ObjectPath.Method(Path, nameof(GetTerm), termId));
		}

		public void CommitAll()
		{
			Invoke(nameof(CommitAll));
		}
	}

	public sealed class TermGroup : TaxonomyItem
	{
		internal TermGroup(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public TermSetCollection TermSets => GetChild(nameof(TermSets), (c, p) => new TermSetCollection(c, p));

		public TermSet CreateTermSet(string name, Guid newTermSetId, int lcid)
		{
			return Create(nameof(CreateTermSet), (c, p) => new TermSet(c, p), name, newTermSetId, lcid);
		}
	}

	/// <summary>
	/// A term set or a term: what holds terms.
	/// </summary>
	public class TermSetItem : TaxonomyItem
	{
		internal TermSetItem(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public TermCollection Terms => GetChild(nameof(Terms), (c, p) => new TermCollection(c, p));

		public Term CreateTerm(string name, int lcid, Guid newTermId)
		{
			return Create(nameof(CreateTerm), (c, p) => new Term(c, p), name, lcid, newTermId);
		}
	}

	public sealed class TermSet : TermSetItem
	{
		internal TermSet(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}
	}

	public sealed class Term : TermSetItem
	{
		internal Term(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public bool IsDeprecated => GetProperty<bool>(nameof(IsDeprecated));

		public int TermsCount => GetProperty<int>(nameof(TermsCount));

		public void Deprecate(bool doDeprecate)
		{
			Invoke(nameof(Deprecate), doDeprecate);
		}
	}
}
