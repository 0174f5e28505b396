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
	public partial class ListItem
	{
		/// <summary>
		/// Copies the list to the options' target site under <see cref="ListItemUploadOptions.NewListTitle"/>
		/// and returns the target list's id. A list of that title is deleted first (Overwrite), copied into
		/// (Merge), or left alone for a free title (Rename); with Cancel the upload throws
		/// <see cref="MigrationItemAlreadyExistsException"/>. Columns, views, items with their attachments,
		/// and a library's folders and files follow as the options say.
		/// </summary>
		public Guid Upload(ListItemUploadOptions options)
		{
			var context = options.TargetSiteContext;
			string title = string.IsNullOrEmpty(options.NewListTitle) ? this.Title : options.NewListTitle;
			SP.ListCollection lists = null;
			context.Execute(() =>
			{
				context.Load(context.Web);
				context.Load(context.Web.CurrentUser);
				context.Load(lists = context.Web.Lists);
			});
			var target = lists.FirstOrDefault(l => l.Title.Equals(title, StringComparison.OrdinalIgnoreCase));
			if (target != null)
			{
				switch (options.AlreadyExistsAction)
				{
					case MigrationItemAlreadyExists.Overwrite:
						context.Execute(() => target.DeleteObject());
						target = null;
						break;
					case MigrationItemAlreadyExists.Merge:
						break;
					case MigrationItemAlreadyExists.Rename:
						string taken = title;
						for (int n = 1; lists.Any(l => l.Title.Equals(title, StringComparison.OrdinalIgnoreCase)); n++)
							title = string.Format("{0} ({1})", taken, n);
						options.NewListTitle = title;
						target = null;
						break;
					default:
						throw new MigrationItemAlreadyExistsException(this, title);
				}
			}

			options.OnUpdateProgress(0, string.Format("Reading the list '{0}'.", this.Title));
			var content = this.Content();
			if (target == null)
			{
				context.Execute(() => target = lists.Add(new SP.ListCreationInformation { Title = title, Description = content.Description, TemplateType = content.BaseTemplate }));
				if (content.EnableVersioning || (options.IsCopyFileVersions && content.Items.Any(i => i.Versions.Length > 0)))
				{
					target.EnableVersioning = true;
					context.Execute(() => target.Update());
				}
			}
			options.ListRenameMapping[this.Title] = title;
			var listIds = lists.Where(l => l.Id != target.Id).GroupBy(l => l.Title, StringComparer.OrdinalIgnoreCase)
				.ToDictionary(g => g.Key, g => g.First().Id, StringComparer.OrdinalIgnoreCase);
			listIds[title] = target.Id;
			context.Execute(() =>
			{
				context.Load(target.RootFolder);
				context.Load(target.Fields);
				context.Load(target.Views);
			});

			var fields = this.CopyFields(options, content, target, listIds);
			if (options.IsCopyContentTypes)
				this.UploadContentTypes(options, target);
			if (options.IsCopyViewPages)
				CopyViews(context, content, target, fields);
			if (options.IsCopyPermissions && content.RoleAssignments != null)
				CopyPermissions(options, content, target, title);
			if (options.IsCopyListItems)
			{
				if (content.Type == ListType.DocumentLibrary)
					this.CopyFiles(options, content, target, fields);
				else
					this.CopyItems(options, content, target, fields);
			}
			options.OnUpdateProgress(100, null);
			return target.Id;
		}

		/// <summary>
		/// The content types helper copies the list's content types here.
		/// </summary>
		partial void UploadContentTypes(ListItemUploadOptions options, SP.List targetList);

		/// <summary>
		/// Adds the columns the target lacks, lookups pointed at the target's list of the (renamed) title;
		/// returns the internal names of the target's columns.
		/// </summary>
		private HashSet<string> CopyFields(ListItemUploadOptions options, ListData content, SP.List target, IDictionary<string, Guid> listIds)
		{
			var context = options.TargetSiteContext;
			var names = new HashSet<string>(target.Fields.Select(f => f.InternalName));
			foreach (var field in content.Fields.Where(f => !names.Contains(f.InternalName)))
			{
				var xml = XElement.Parse(field.SchemaXml);
				if (field.LookupListTitle != null)
				{
					string lookup = options.ListRenameMapping.TryGetValue(field.LookupListTitle, out string renamed) ? renamed : field.LookupListTitle;
					if (!listIds.TryGetValue(lookup, out Guid lookupId))
					{
						this.FieldNotCreated(options, field, string.Format("the list '{0}' it looks up is not on the target site", lookup));
						continue;
					}
					xml.SetAttributeValue("List", lookupId.ToString("B"));
				}
				try
				{
					context.Execute(() => target.Fields.AddFieldAsXml(xml.ToString(SaveOptions.DisableFormatting), false, SP.AddFieldOptions.AddFieldInternalNameHint));
					names.Add(field.InternalName);
				}
				catch (SP.ServerException e)
				{
					this.FieldNotCreated(options, field, e.Message);
				}
			}
			return names;
		}

		private void FieldNotCreated(ListItemUploadOptions options, FieldData field, string reason)
		{
			options.FieldsNotCreated.Add(field.Title);
			options.AddMessage("The column '{0}' of the list '{1}' was not created: {2}.", field.Title, this.Title, reason);
		}

		/// <summary>
		/// Adds the views, or sets the columns, query and page size of those the target has by title.
		/// </summary>
		private static void CopyViews(ClientContextEx context, ListData content, SP.List target, HashSet<string> fields)
		{
			context.Execute(() =>
			{
				foreach (var view in content.Views)
				{
					var viewFields = view.ViewFields.Where(fields.Contains).ToArray();
					var existing = target.Views.FirstOrDefault(v => v.Title.Equals(view.Title, StringComparison.OrdinalIgnoreCase));
					if (existing == null)
					{
						target.Views.Add(new SP.ViewCreationInformation
						{
							Title = view.Title, ViewFields = viewFields, Query = view.ViewQuery, RowLimit = view.RowLimit, SetAsDefaultView = view.DefaultView,
						});
						continue;
					}
					existing.ViewFields.RemoveAll();
					foreach (string name in viewFields)
						existing.ViewFields.Add(name);
					existing.ViewQuery = view.ViewQuery;
					existing.RowLimit = view.RowLimit;
					existing.Update();
				}
			});
		}

		/// <summary>
		/// Breaks the target's inheritance and gives each principal its roles, resolved by name on the target.
		/// </summary>
		private static void CopyPermissions(ListItemUploadOptions options, ListData content, SP.List target, string title)
		{
			var context = options.TargetSiteContext;
			context.Execute(() => target.BreakRoleInheritance(false, false));
			foreach (var assignment in content.RoleAssignments)
			{
				try
				{
					context.Execute(() => target.RoleAssignments.Add(assignment.Key, assignment.Value));
				}
				catch (SP.ServerException e)
				{
					options.AddMessage("The permissions of '{0}' on the list '{1}' were not copied: {2}", assignment.Key, title, e.Message);
				}
			}
		}

		/// <summary>
		/// Adds the items in the order of their ids, with lookup values mapped through the item ids of the
		/// lists copied before in the run, and their attachments.
		/// </summary>
		private void CopyItems(ListItemUploadOptions options, ListData content, SP.List target, HashSet<string> fields)
		{
			var context = options.TargetSiteContext;
			var lookups = content.Fields.Where(f => f.LookupListTitle != null).ToDictionary(f => f.InternalName, f => f.LookupListTitle);
			var ids = options.ItemIdCaches.GetCache(this.Title);
			var failures = new FileFailures(this, () => this.FileSaveFailed);
			int done = 0;
			foreach (var item in content.Items.OrderBy(i => i.Id))
			{
				SP.ListItem created = null;
				context.Execute(() =>
				{
					created = target.AddItem(new SP.ListItemCreationInformation());
					foreach (var value in item.Values.Where(v => fields.Contains(v.Key) || ListReader.SystemFields.Contains(v.Key)))
						created[value.Key] = lookups.TryGetValue(value.Key, out string list) ? MapLookup(options, list, value.Value) : value.Value;
					created.Update();
				});
				ids[item.Id] = created.Id;
				if (options.IsCopyAttachments)
				{
					foreach (string name in item.Attachments)
					{
						Stream stream = null;
						if (!failures.Run(name, () => stream = this.OpenAttachment(item.Id, name)))
						{
							options.AddMessage("The attachment '{0}' of the item {1} was not copied.", name, item.Id);
							continue;
						}
						using (stream)
							AuthorDll.PutDocument(context, target.RootFolder.ServerRelativeUrl + "/Attachments/" + created.Id + "/" + name, stream, stream.Length);
					}
				}
				options.OnUpdateProgress(++done * 100 / content.Items.Count, item.Value("Title"));
				if (options.OnItemProcessed(done))
					break;
			}
		}

		/// <summary>
		/// A lookup value of a list copied before in the run becomes the id its item got; one that is not
		/// among them is dropped. Values of lists not copied in the run stay.
		/// </summary>
		private static JToken MapLookup(ListItemUploadOptions options, string listTitle, JToken value)
		{
			if (value.Type != JTokenType.Integer || !options.ItemIdCaches.TryGetValue(listTitle, out var ids))
				return value;
			return ids.TryGetValue((int)value, out int id) ? new JValue(id) : JValue.CreateNull();
		}

		/// <summary>
		/// Makes the folders and puts the files, each after its earlier versions when these are copied, with
		/// their authors and times; then sets the files' column values.
		/// </summary>
		private void CopyFiles(ListItemUploadOptions options, ListData content, SP.List target, HashSet<string> fields)
		{
			var context = options.TargetSiteContext;
			string root = target.RootFolder.ServerRelativeUrl;
			var chosen = options.SourceFolders.Select(f => f.Trim('/')).Where(f => f.Length > 0).ToArray();
			var items = content.Items.Where(i => chosen.Length == 0
				|| chosen.Any(f => i.Path.Equals(f, StringComparison.OrdinalIgnoreCase) || i.Path.StartsWith(f + "/", StringComparison.OrdinalIgnoreCase))).ToList();
			var folders = new SortedSet<string>(items.Where(i => i.IsFolder).Select(i => i.Path)
				.Concat(chosen.SelectMany(f => f.Split('/').Select((s, n) => string.Join("/", f.Split('/').Take(n + 1))))), StringComparer.Ordinal);
			foreach (string folder in folders)
				AuthorDll.CreateUrlDirectory(context, Helpers.ConvertToSiteRelativeUrl(context, root + "/" + folder));

			var failures = new FileFailures(this, () => this.FileSaveFailed);
			var files = items.Where(i => !i.IsFolder).ToList();
			int done = 0;
			foreach (var file in files)
			{
				foreach (string version in (options.IsCopyFileVersions ? file.Versions : new string[0]).Concat(new string[] { null }))
				{
					Stream stream = null;
					if (!failures.Run(file.Path, () => stream = this.OpenFile(file.Path, version)))
					{
						options.AddMessage("The file '{0}'{1} was not copied.", file.Path, version == null ? "" : " (version " + version + ")");
						continue;
					}
					var meta = new MetaInfoDictionary();
					if (file.Value("Author") != null)
						meta.Add(MetaInfoProperty.Author, MetaInfoProperty.FromString(file.Value("Author")));
					if (file.Value("Editor") != null)
						meta.Add(MetaInfoProperty.ModifiedBy, MetaInfoProperty.FromString(file.Value("Editor")));
					if (version == null && file.Time("Modified") != null)
						meta.Add(MetaInfoProperty.TimeLastModified, MetaInfoProperty.FromDateTime(file.Time("Modified").Value));
					using (stream)
						AuthorDll.PutDocument(context, root + "/" + file.Path, stream, stream.Length, meta, null);
				}
				options.OnUpdateProgress(++done * 100 / files.Count, file.Path);
				if (options.OnItemProcessed(done))
					break;
			}

			var columns = content.Fields.Select(f => f.InternalName).Where(fields.Contains).ToList();
			var valued = items.Where(i => columns.Any(c => i.Value(c) != null)).ToList();
			if (valued.Count == 0)
				return;
			SP.ListItemCollection targetItems = null;
			context.Execute(() => context.Load(targetItems = target.GetItems(SP.CamlQuery.CreateAllItemsQuery())));
			var byUrl = targetItems.ToDictionary(i => (string)i.FieldValues["FileRef"], StringComparer.OrdinalIgnoreCase);
			context.Execute(() =>
			{
				foreach (var item in valued.Where(i => byUrl.ContainsKey(root + "/" + i.Path)))
				{
					var targetItem = byUrl[root + "/" + item.Path];
					foreach (string column in columns)
						targetItem[column] = item.Values.TryGetValue(column, out var value) ? value : null;
					targetItem.Update();
				}
			});
		}
	}
}
