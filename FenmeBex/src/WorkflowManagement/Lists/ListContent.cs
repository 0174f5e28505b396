using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Newtonsoft.Json.Linq;
using SP = Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// What a list is made of, as it is kept in a package's list.json: its properties, columns, views and
	/// items. A library's items are its folders and files, named by their paths below the library.
	/// </summary>
	internal sealed class ListData
	{
		public Guid Id { get; set; }

		public string Title { get; set; }

		public int BaseTemplate { get; set; }

		public ListType Type { get; set; }

		public string Description { get; set; }

		public bool Hidden { get; set; }

		public int ItemCount { get; set; }

		public DateTime TimeLastModified { get; set; }

		public string ServerRelativeUrl { get; set; }

		public string SourceAbsoluteUrl { get; set; }

		public bool EnableVersioning { get; set; }

		public string[] LookupListNames { get; set; } = new string[0];

		/// <summary>
		/// The principals' login names with the names of their roles when the list does not inherit its permissions.
		/// </summary>
		public Dictionary<string, string[]> RoleAssignments { get; set; }

		public List<FieldData> Fields { get; set; } = new List<FieldData>();

		public List<ViewData> Views { get; set; } = new List<ViewData>();

		public List<ItemData> Items { get; set; } = new List<ItemData>();
	}

	internal sealed class FieldData
	{
		public string InternalName { get; set; }

		public string Title { get; set; }

		public string SchemaXml { get; set; }

		/// <summary>
		/// The title of the list a lookup column looks up.
		/// </summary>
		public string LookupListTitle { get; set; }
	}

	internal sealed class ViewData
	{
		public string Title { get; set; }

		public string[] ViewFields { get; set; }

		public string ViewQuery { get; set; }

		public uint RowLimit { get; set; }

		public bool DefaultView { get; set; }
	}

	internal sealed class ItemData
	{
		public int Id { get; set; }

		public bool IsFolder { get; set; }

		/// <summary>
		/// A library item's path below the library ("Reports/logo.bmp").
		/// </summary>
		public string Path { get; set; }

		public Dictionary<string, JToken> Values { get; set; } = new Dictionary<string, JToken>();

		public string[] Attachments { get; set; } = new string[0];

		/// <summary>
		/// The labels of a file's earlier versions, oldest first.
		/// </summary>
		public string[] Versions { get; set; } = new string[0];

		public string Value(string name)
		{
			return this.Values.TryGetValue(name, out var value) && value.Type != JTokenType.Null ? value.ToString() : null;
		}

		public DateTime? Time(string name)
		{
			return DateTime.TryParse(this.Value(name), System.Globalization.CultureInfo.InvariantCulture,
				System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out var time) ? time : (DateTime?)null;
		}
	}

	/// <summary>
	/// Reads lists from a site.
	/// </summary>
	internal static class ListReader
	{
		/// <summary>
		/// The values that are copied besides the list's own columns.
		/// </summary>
		internal static readonly string[] SystemFields = { "Created", "Modified", "Author", "Editor" };

		private static readonly string[] LookupTypes = { "Lookup", "LookupMulti" };

		/// <summary>
		/// The properties of a list loaded with its root folder and columns, whose lookups are named by
		/// the titles of <paramref name="titles"/> (list id to title).
		/// </summary>
		public static ListData ReadProperties(ClientContextEx context, SP.List list, IDictionary<Guid, string> titles)
		{
			var data = new ListData
			{
				Id = list.Id,
				Title = list.Title,
				BaseTemplate = list.BaseTemplate,
				Type = list.BaseType == SP.BaseType.DocumentLibrary ? ListType.DocumentLibrary : ListType.List,
				Description = list.Description,
				Hidden = list.Hidden,
				ItemCount = list.ItemCount,
				TimeLastModified = list.LastItemModifiedDate,
				ServerRelativeUrl = list.RootFolder.ServerRelativeUrl,
				SourceAbsoluteUrl = new Uri(context.Url).GetLeftPart(UriPartial.Authority) + list.RootFolder.ServerRelativeUrl,
				EnableVersioning = list.EnableVersioning,
			};
			foreach (var field in list.Fields)
			{
				var xml = XElement.Parse(field.SchemaXml);
				string lookupList = LookupTypes.Contains((string)xml.Attribute("Type")) ? (string)xml.Attribute("List") : null;
				titles.TryGetValue(Guid.TryParse(lookupList, out var lookupId) ? lookupId : Guid.Empty, out string lookupTitle);
				data.Fields.Add(new FieldData { InternalName = field.InternalName, Title = field.Title, SchemaXml = field.SchemaXml, LookupListTitle = lookupTitle });
			}
			data.LookupListNames = data.Fields.Select(f => f.LookupListTitle).Where(t => t != null).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
			return data;
		}

		/// <summary>
		/// The list with its columns, views and items, with their attachments and earlier file versions.
		/// </summary>
		public static ListData Read(ClientContextEx context, Guid id)
		{
			SP.ListCollection lists = null;
			SP.List list = null;
			SP.ListItemCollection items = null;
			context.Execute(() =>
			{
				context.Load(context.Web);
				lists = context.Web.Lists;
				context.Load(lists);
				list = lists.GetById(id);
				context.Load(list);
				context.Load(list.RootFolder);
				context.Load(list.Fields);
				context.Load(list.Views);
				items = list.GetItems(SP.CamlQuery.CreateAllItemsQuery());
				context.Load(items);
			});
			var data = ReadProperties(context, list, lists.ToDictionary(l => l.Id, l => l.Title));
			bool library = data.Type == ListType.DocumentLibrary;
			context.Execute(() =>
			{
				foreach (var view in list.Views)
					context.Load(view.ViewFields);
				foreach (var item in items)
					context.Load(library ? (SP.ClientObject)item.Versions : item.AttachmentFiles);
				if (list.HasUniqueRoleAssignments)
					context.Load(list.RoleAssignments);
			});
			if (list.HasUniqueRoleAssignments)
				data.RoleAssignments = list.RoleAssignments.ToDictionary(a => a.Member.LoginName, a => a.RoleDefinitionBindings.Select(r => r.Name).ToArray());
			data.Views = list.Views.Select(v => new ViewData
			{
				Title = v.Title, ViewFields = v.ViewFields.ToArray(), ViewQuery = v.ViewQuery, RowLimit = v.RowLimit, DefaultView = v.DefaultView,
			}).ToList();
			var names = new HashSet<string>(data.Fields.Select(f => f.InternalName).Concat(SystemFields));
			foreach (var item in items)
			{
				var values = item.FieldValues;
				bool folder = item.FileSystemObjectType == SP.FileSystemObjectType.Folder;
				data.Items.Add(new ItemData
				{
					Id = item.Id,
					IsFolder = folder,
					Path = library ? ((string)values["FileRef"]).Substring(data.ServerRelativeUrl.Length + 1) : null,
					Values = values.Where(v => names.Contains(v.Key)).ToDictionary(v => v.Key, v => v.Value == null ? JValue.CreateNull() : JToken.FromObject(v.Value)),
					Attachments = library ? new string[0] : item.AttachmentFiles.Select(a => a.FileName).ToArray(),
					Versions = library ? item.Versions.Where(v => !v.IsCurrentVersion).Select(v => v.VersionLabel).ToArray() : new string[0],
				});
			}
			return data;
		}

		/// <summary>
		/// A file's bytes, of an earlier version when a label is given.
		/// </summary>
		public static Stream OpenFile(ClientContextEx context, string serverRelativeUrl, string version = null)
		{
			var copy = new MemoryStream();
			using (var stream = AuthorDll.GetDocumentWithSize(context, serverRelativeUrl, out _, version))
				stream.CopyTo(copy);
			copy.Position = 0;
			return copy;
		}
	}
}
