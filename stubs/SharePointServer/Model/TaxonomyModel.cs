// The stand-in SharePoint server (these machines have no SharePoint): the farm's term store (managed
// metadata), kept in termstore.json: groups, term sets and terms with their terms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace SharePointServer.Model
{
	/// <summary>
	/// The term stores a web sees: the farm's one store, none without a termstore.json. Changes are kept
	/// only when CommitAll runs in the same batch.
	/// </summary>
	internal sealed class TaxonomySessionModel
	{
		private readonly string file;
		private readonly TermStoreModel store;

		public TaxonomySessionModel(ServerRequest request)
		{
			file = Path.Combine(request.Farm.DataFolder, "termstore.json");
			if (!File.Exists(file))
				return;
			store = Json.ReadFile<TermStoreModel>(file);
			store.Attach(this, SiteModel.Load(request).ServerRelativeUrl);
		}

		public ModelCollection<TermStoreModel> TermStores => new ModelCollection<TermStoreModel>(store == null ? new TermStoreModel[0] : new[] { store });

		internal void Save()
		{
			Json.WriteFile(file, store);
		}
	}

	internal abstract class TaxonomyItemModel : IModelItem
	{
		internal TermStoreModel Store;
		internal IList Owner;

		public Guid Id { get; set; }

		public string Name { get; set; }

		public void DeleteObject()
		{
			Owner.Remove(this);
		}

		/// <summary>
		/// The list that holds the items below this one.
		/// </summary>
		internal virtual IList Children => new TaxonomyItemModel[0];

		/// <summary>
		/// This item and everything below it.
		/// </summary>
		internal IEnumerable<TaxonomyItemModel> Tree()
		{
			return new[] { this }.Concat(Children.Cast<TaxonomyItemModel>().SelectMany(i => i.Tree()));
		}

		/// <summary>
		/// Adds a new item under this one: its name is unique among its siblings, its id in the store.
		/// </summary>
		protected T Add<T>(IList<T> list, T item) where T : TaxonomyItemModel
		{
			if (list.Any(i => string.Equals(i.Name, item.Name, StringComparison.OrdinalIgnoreCase)))
				throw new InvalidOperationException($"An item named '{item.Name}' already exists here.");
			if (Store.Tree().Any(i => i.Id == item.Id))
				throw new InvalidOperationException($"The id {item.Id} is already in use in the term store.");
			list.Add(item);
			Attach(item, (IList)list);
			return item;
		}

		protected void Attach(TaxonomyItemModel item, IList owner)
		{
			item.Store = Store;
			item.Owner = owner;
			foreach (TaxonomyItemModel child in item.Children)
				item.Attach(child, item.Children);
		}
	}

	internal sealed class TermStoreModel : TaxonomyItemModel
	{
		private TaxonomySessionModel session;
		private string siteCollection;

		public int DefaultLanguage { get; set; } = 1033;

		/// <summary>
		/// Every group; a group of a site collection is seen only from the webs of that site collection.
		/// </summary>
		[JsonProperty("groups")]
		internal List<TermGroupModel> AllGroups { get; set; } = new List<TermGroupModel>();

		[JsonIgnore]
		public ModelCollection<TermGroupModel> Groups => new ModelCollection<TermGroupModel>(
			AllGroups.Where(g => g.SiteCollection == null || g.SiteCollection.Equals(siteCollection, StringComparison.OrdinalIgnoreCase)));

		internal override IList Children => AllGroups;

		internal void Attach(TaxonomySessionModel session, string siteCollection)
		{
			this.session = session;
			this.siteCollection = siteCollection;
			Store = this;
			Attach(this, null);
		}

		/// <summary>
		/// A global group, seen from every site collection.
		/// </summary>
		public TermGroupModel CreateGroup(string name, Guid id)
		{
			return Add(AllGroups, new TermGroupModel { Name = name, Id = id });
		}

		public TermGroupModel GetGroup(Guid id)
		{
			return Groups.GetById(id);
		}

		public TermSetModel GetTermSet(Guid id)
		{
			return Find<TermSetModel>(id);
		}

		public TermModel GetTerm(Guid id)
		{
			return Find<TermModel>(id);
		}

		public void CommitAll()
		{
			session.Save();
		}

		private T Find<T>(Guid id) where T : TaxonomyItemModel
		{
			return Groups.SelectMany(g => g.Tree()).OfType<T>().FirstOrDefault(i => i.Id == id)
				?? throw new ArgumentException($"No {typeof(T).Name.Replace("Model", "")} with the id {id} exists.");
		}
	}

	internal sealed class TermGroupModel : TaxonomyItemModel
	{
		/// <summary>
		/// The server-relative URL of the site collection the group belongs to; null for a global group.
		/// </summary>
		public string SiteCollection { get; set; }

		public ModelCollection<TermSetModel> TermSets { get; set; } = new ModelCollection<TermSetModel>();

		internal override IList Children => TermSets;

		/// <param name="lcid">The stand-in keeps names in one language.</param>
		public TermSetModel CreateTermSet(string name, Guid newTermSetId, int lcid)
		{
			return Add(TermSets, new TermSetModel { Name = name, Id = newTermSetId });
		}
	}

	internal abstract class TermSetItemModel : TaxonomyItemModel
	{
		public ModelCollection<TermModel> Terms { get; set; } = new ModelCollection<TermModel>();

		internal override IList Children => Terms;

		/// <param name="lcid">The stand-in keeps names in one language.</param>
		public TermModel CreateTerm(string name, int lcid, Guid newTermId)
		{
			return Add(Terms, new TermModel { Name = name, Id = newTermId });
		}
	}

	internal sealed class TermSetModel : TermSetItemModel
	{
	}

	internal sealed class TermModel : TermSetItemModel
	{
		public bool IsDeprecated { get; set; }

		[JsonIgnore]
		public int TermsCount => Terms.Count;

		public void Deprecate(bool doDeprecate)
		{
			IsDeprecated = doDeprecate;
		}
	}
}
