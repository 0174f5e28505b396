using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenmeBex.WorkflowManagement.ZipPackage;
using Microsoft.SharePoint.Client;
using Tx = Microsoft.SharePoint.Client.Taxonomy;

namespace FenmeBex.WorkflowManagement.Taxonomy
{
	/// <summary>
	/// A node of the managed metadata tree: a term store, group, term set or term. A node read from a site
	/// loads its children from there when they are first asked for; one read from a package has them all.
	/// </summary>
	public abstract partial class TermItem : MigrationItem
	{
		private const string PackageFile = "term.json";

		// Nodes made per query of an upload.
		private const int UploadBatch = 100;

		private TermItem[] children;

		// The path on its site of the top node of a package.
		private string savedPath;

		protected TermItem(string title, Guid id)
		{
			this.Title = title;
			this.Id = id;
		}

		public abstract bool HasChildren { get; }

		protected abstract TermItem[] GetChildren();

		public abstract void InvalidateChildren();

		public TermItem[] Children => this.children ?? (this.children = this.GetChildren());

		/// <summary>
		/// Where the node is, as "Store/Group/Set/Term".
		/// </summary>
		public string Path => this.Parent != null ? this.Parent.Path + "/" + this.Title : this.savedPath ?? this.Title;

		internal TermItem Parent { get; private set; }

		/// <summary>
		/// The term store of a node read from a site.
		/// </summary>
		internal Guid StoreId { get; set; }

		/// <summary>
		/// Copies the node with all below it under <see cref="TermItemUploadOptions.TargetTerm"/> as
		/// <see cref="TermItemUploadOptions.NewTermTitle"/>: a group into a store, a term set into a group, a term
		/// into a term set or a term. A store is merged into a store: its groups go there under their own names.
		/// </summary>
		public virtual void Upload(TermItemUploadOptions options)
		{
			var target = options.TargetTerm;
			bool fits = this is TermStore || this is TermGroup ? target is TermStore : this is TermSet ? target is TermGroup : this is Term && (target is TermSet || target is Term);
			if (!fits)
				throw new InvalidOperationException(string.Format("A {0} cannot be placed under a {1}.", this.GetType().Name, target?.GetType().Name ?? "nothing"));

			var trees = (this is TermStore ? this.Children : new[] { this }).Select(t => t.Flatten().ToList()).ToList();
			int total = trees.Sum(t => t.Count), done = 0;
			foreach (var tree in trees)
			{
				options.OnUpdateProgress(done * 100 / total, tree[0].Title);
				string title = tree[0].UploadTree(options, this is TermStore ? tree[0].Title : options.NewTermTitle, tree, count =>
				{
					done += count;
					options.OnUpdateProgress(done * 100 / total, tree[0].Title);
				});
				if (!(this is TermStore))
					options.NewTermTitle = title;
			}
		}

		/// <summary>
		/// Deletes the node with all below it on its site.
		/// </summary>
		public virtual void DeleteItem()
		{
			if (this.Context == null || this is TermStore)
				throw new NotSupportedException(string.Format("'{0}' cannot be deleted.", this.Title));
			var context = this.Context;
			context.Execute(() =>
			{
				var store = OpenStore(context, this.StoreId);
				Find(store, this, this.Id).DeleteObject();
				store.CommitAll();
			});
			this.Parent?.InvalidateChildren();
		}

		internal override void SaveToPackage(PackageFolder folder)
		{
			var node = this.ToNode();
			node.Path = this.Path;
			folder.WriteJson(PackageFile, node);
		}

		internal static TermItem LoadFromPackage(PackageFolder folder)
		{
			var node = folder.ReadJson<Node>(PackageFile);
			var item = FromNode(node, folder.PackagePath);
			item.savedPath = node.Path;
			return item;
		}

		/// <summary>
		/// Whether the loaded children are any; <paramref name="expected"/> until they are loaded.
		/// </summary>
		internal bool HasChildrenOr(bool expected)
		{
			return this.children != null ? this.children.Length > 0 : expected;
		}

		/// <summary>
		/// Drops the children of a node read from a site, so that they are read again.
		/// </summary>
		internal void ResetChildren()
		{
			if (this.Context != null)
				this.children = null;
		}

		internal TermItem[] LoadChildren<T>(Func<Tx.TaxonomyItem, ClientObjectCollection<T>> collection, Func<T, TermItem> create) where T : ClientObject
		{
			if (this.Context == null)
				return new TermItem[0];
			var context = this.Context;
			ClientObjectCollection<T> items = null;
			context.Execute(() =>
			{
				items = collection(Find(OpenStore(context, this.StoreId), this, this.Id));
				context.Load(items);
			});
			return items.Select(i => this.Adopt(create(i))).ToArray();
		}

		internal static Tx.TermStore OpenStore(ClientRuntimeContext context, Guid storeId)
		{
			return Tx.TaxonomySession.GetTaxonomySession(context).TermStores.GetById(storeId);
		}

		private static Tx.TaxonomyItem Find(Tx.TermStore store, TermItem kind, Guid id)
		{
			switch (kind)
			{
				case TermStore _: return store;
				case TermGroup _: return store.GetGroup(id);
				case TermSet _: return store.GetTermSet(id);
				case Term _: return store.GetTerm(id);
				default: throw new NotSupportedException(string.Format("'{0}' is not on a site.", kind.Title));
			}
		}

		/// <returns>The title the node got.</returns>
		private string UploadTree(TermItemUploadOptions options, string title, IList<TermItem> tree, Action<int> created)
		{
			var context = options.TargetSiteContext;
			var target = options.TargetTerm;
			Tx.TermStore store = null;
			IEnumerable<Tx.TaxonomyItem> siblings = null;
			context.Execute(() =>
			{
				store = OpenStore(context, target.StoreId);
				var parent = Find(store, target, target.Id);
				var collection = parent is Tx.TermStore s ? s.Groups : parent is Tx.TermGroup g ? (ClientObject)g.TermSets : ((Tx.TermSetItem)parent).Terms;
				context.Load(store);
				context.Load(collection);
				siblings = (IEnumerable<Tx.TaxonomyItem>)collection;
			});
			Func<string, Tx.TaxonomyItem> named = name => siblings.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
			var existing = named(title);
			if (existing != null && options.AlreadyExistsAction == MigrationItemAlreadyExists.Rename)
			{
				title = Enumerable.Range(1, int.MaxValue).Select(n => string.Format("{0} ({1})", title, n)).First(t => named(t) == null);
				existing = null;
			}
			else if (existing != null && options.AlreadyExistsAction != MigrationItemAlreadyExists.Overwrite)
			{
				throw new MigrationItemAlreadyExistsException(this, title);
			}
			else if (existing != null)
			{
				context.Execute(() =>
				{
					var s = OpenStore(context, target.StoreId);
					Find(s, this, existing.Id).DeleteObject();
					s.CommitAll();
				});
			}

			// New ids, since ids are unique within a store; what is overwritten keeps its id, so that what refers to it finds it.
			var ids = tree.ToDictionary(n => n, n => n == this && existing != null ? existing.Id : Guid.NewGuid());
			int lcid = store.DefaultLanguage;
			for (int start = 0; start < tree.Count; start += UploadBatch)
			{
				var batch = tree.Skip(start).Take(UploadBatch).ToList();
				context.Execute(() =>
				{
					var s = OpenStore(context, target.StoreId);
					foreach (var node in batch)
					{
						var parent = node == this ? Find(s, target, target.Id) : Find(s, node.Parent, ids[node.Parent]);
						string name = node == this ? title : node.Title;
						if (node is TermGroup)
							((Tx.TermStore)parent).CreateGroup(name, ids[node]);
						else if (node is TermSet)
							((Tx.TermGroup)parent).CreateTermSet(name, ids[node], lcid);
						else if (node is Term term)
						{
							var made = ((Tx.TermSetItem)parent).CreateTerm(name, lcid, ids[node]);
							if (term.IsDeprecated)
								made.Deprecate(true);
						}
					}
					s.CommitAll();
				});
				created(batch.Count);
			}
			return title;
		}

		private IEnumerable<TermItem> Flatten()
		{
			return new[] { this }.Concat(this.Children.SelectMany(c => c.Flatten()));
		}

		private TermItem Adopt(TermItem child)
		{
			child.Parent = this;
			child.Context = this.Context;
			child.SourcePath = this.SourcePath;
			child.StoreId = this.StoreId;
			return child;
		}

		private Node ToNode()
		{
			return new Node
			{
				Kind = this.GetType().Name,
				Id = this.Id,
				Title = this.Title,
				IsDeprecated = (this as Term)?.IsDeprecated ?? false,
				Children = this.Children.Select(c => c.ToNode()).ToArray(),
			};
		}

		private static TermItem FromNode(Node node, string packagePath)
		{
			TermItem item;
			switch (node.Kind)
			{
				case nameof(TermStore): item = new TermStore(node.Title, node.Id); break;
				case nameof(TermGroup): item = new TermGroup(node.Title, node.Id); break;
				case nameof(TermSet): item = new TermSet(node.Title, node.Id); break;
				case nameof(Term): item = new Term(node.Title, node.Id, node.IsDeprecated, false); break;
				default: throw new InvalidDataException(string.Format("The package holds an unknown kind of term item: '{0}'.", node.Kind));
			}
			item.SourcePath = packagePath;
			item.children = (node.Children ?? new Node[0]).Select(c => item.Adopt(FromNode(c, packagePath))).ToArray();
			return item;
		}

		/// <summary>
		/// A node with its subtree as a package keeps it.
		/// </summary>
		private sealed class Node
		{
			public string Kind;
			public Guid Id;
			public string Title;
			public string Path;
			public bool IsDeprecated;
			public Node[] Children;
		}
	}
}
