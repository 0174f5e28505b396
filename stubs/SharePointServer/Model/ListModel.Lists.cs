// The stand-in SharePoint server (these machines have no SharePoint): a list's columns, views and items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SharePointServer.Model
{
	/// <summary>
	/// A generic list keeps its items in web.json and their attachments in {list folder}/Attachments/{id}/.
	/// A library's items are the files and folders below its folder; web.json keeps their ids and the
	/// values set on them, and a library with versioning keeps earlier versions (see <see cref="FileVersions"/>).
	/// </summary>
	internal sealed partial class ListModel
	{
		private static readonly int[] LibraryTemplates = { 101, 109, 115, 119, 851 };

		private FieldModelCollection fields = new FieldModelCollection();
		private ViewModelCollection views = new ViewModelCollection();

		public string Description { get; set; }

		public bool EnableVersioning { get; set; }

		[JsonIgnore]
		public int BaseType => LibraryTemplates.Contains(BaseTemplate) ? 1 : 0;

		[JsonIgnore]
		public int ItemCount => GetItems(null).Count;

		[JsonIgnore]
		public DateTime LastItemModifiedDate => GetItems(null).Select(i => i.Modified).DefaultIfEmpty(Web.Created).Max();

		public FieldModelCollection Fields
		{
			get
			{
				fields.Web = Web;
				return fields;
			}
			set => fields = value;
		}

		public ViewModelCollection Views
		{
			get
			{
				views.List = this;
				return views;
			}
			set => views = value;
		}

		/// <summary>
		/// The items as web.json keeps them: field values by internal name, "ID", and in a library "Url", the
		/// path below the list's folder.
		/// </summary>
		public List<JObject> Items { get; set; } = new List<JObject>();

		public bool ShouldSerializeItems() => Items.Count > 0;

		internal bool IsLibrary => BaseType == 1;

		internal string Folder => Path.Combine(Web.FilesFolder, Url.Replace('/', Path.DirectorySeparatorChar));

		/// <summary>
		/// With Scope="RecursiveAll" in the view XML every item, otherwise those right in the query's folder.
		/// </summary>
		public ItemModelCollection GetItems(CamlQueryModel query)
		{
			if (IsLibrary)
				SyncLibrary();
			var items = new ItemModelCollection(Items.Select(data => new ItemModel(this, data)));
			if (query == null || (query.ViewXml ?? "").Contains("RecursiveAll"))
				return items;
			string folder = (query.FolderServerRelativeUrl ?? RootFolder.ServerRelativeUrl).TrimEnd('/');
			return new ItemModelCollection(items.Where(i => i.FileDirRef.Equals(folder, StringComparison.OrdinalIgnoreCase)));
		}

		public ItemModel GetItemById(int id)
		{
			return GetItems(null).GetById(id);
		}

		/// <summary>
		/// How a client names an item it has just added.
		/// </summary>
		public ItemModel GetById(int id)
		{
			return GetItemById(id);
		}

		public ItemModel AddItem(JObject parameters)
		{
			if (IsLibrary)
				throw new InvalidOperationException("Files are added to a library through its folder.");
			string now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"), user = Web.CurrentUser.LoginName;
			var data = new JObject { ["ID"] = NextId(), ["Created"] = now, ["Modified"] = now, ["Author"] = user, ["Editor"] = user };
			Items.Add(data);
			Web.Save();
			return new ItemModel(this, data);
		}

		public void Update(JObject changes)
		{
			Json.Populate(changes, this);
			Web.Save();
		}

		public void DeleteObject()
		{
			Web.Lists.Remove(this);
			if (Directory.Exists(Folder))
				Directory.Delete(Folder, true);
			FileVersions.Delete(Web, Url);
			Web.Save();
		}

		internal int NextId()
		{
			return Items.Select(i => (int)i["ID"]).DefaultIfEmpty(0).Max() + 1;
		}

		/// <summary>
		/// Gives new files and folders an item, and drops the items of those that are gone.
		/// </summary>
		private void SyncLibrary()
		{
			Directory.CreateDirectory(Folder);
			var paths = Directory.GetFileSystemEntries(Folder, "*", SearchOption.AllDirectories)
				.Select(p => p.Substring(Folder.Length + 1).Replace(Path.DirectorySeparatorChar, '/'))
				.OrderBy(p => p, StringComparer.Ordinal).ToList();
			int count = Items.Count;
			Items.RemoveAll(i => !paths.Contains((string)i["Url"]));
			bool changed = Items.Count != count;
			foreach (string path in paths.Where(p => !Items.Any(i => (string)i["Url"] == p)))
			{
				Items.Add(new JObject { ["ID"] = NextId(), ["Url"] = path, ["Author"] = Web.CurrentUser.LoginName, ["Editor"] = Web.CurrentUser.LoginName });
				changed = true;
			}
			if (changed)
				Web.Save();
		}
	}

	internal sealed class ListModelCollection : ModelCollection<ListModel>
	{
		public ListModel GetByTitle(string title)
		{
			return this.FirstOrDefault(l => l.Title.Equals(title, StringComparison.OrdinalIgnoreCase))
				?? throw new ArgumentException($"List '{title}' does not exist at site.");
		}

		/// <summary>
		/// A list with a Title column and an "All Items" view; its folder is named after the title
		/// (below "Lists/" unless it is a library).
		/// </summary>
		public ListModel Add(ListCreationModel parameters)
		{
			var web = Web;
			if (this.Any(l => l.Title.Equals(parameters.Title, StringComparison.OrdinalIgnoreCase)))
				throw new ArgumentException($"A list, survey, discussion board, or document library with the specified title '{parameters.Title}' already exists in this Web site.");
			var list = new ListModel { Id = Guid.NewGuid(), Title = parameters.Title, Description = parameters.Description, BaseTemplate = parameters.TemplateType, Web = web };
			string name = new string(parameters.Title.Where(c => char.IsLetterOrDigit(c) || c == ' ' || c == '-' || c == '_').ToArray()).Trim();
			string url = (list.IsLibrary ? "" : "Lists/") + (name.Length == 0 ? "List" : name);
			list.Url = url;
			for (int i = 1; this.Any(l => l.Url.Equals(list.Url, StringComparison.OrdinalIgnoreCase)) || Directory.Exists(list.Folder); i++)
				list.Url = url + i;
			list.Fields.Add(new FieldModel { Id = Guid.NewGuid(), InternalName = "Title", Title = "Title", TypeAsString = "Text" });
			list.Views.Add(new ViewModel { Id = Guid.NewGuid(), Title = "All Items", DefaultView = true, RowLimit = 30, ViewFields = new ViewFieldsModel { "Title" } });
			Add(list);
			web.Save();
			return list;
		}

		internal WebModel Web { get; set; }
	}

	internal sealed class ListCreationModel
	{
		public string Title { get; set; }

		public string Description { get; set; }

		public int TemplateType { get; set; }
	}

	internal sealed class CamlQueryModel
	{
		public string ViewXml { get; set; }

		public string FolderServerRelativeUrl { get; set; }
	}
}
