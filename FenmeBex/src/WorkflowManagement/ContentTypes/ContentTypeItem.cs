using System;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.ContentTypes
{
	/// <summary>
	/// A content type, read from a site or from a package.
	/// </summary>
	public partial class ContentTypeItem : MigrationItem
	{
		internal const string PackageFile = "contentType.json";

		// The schema of each column by its internal name.
		private Dictionary<string, string> fields;

		private ContentTypeItem()
		{ }

		/// <param name="contentType">Loaded with its fields.</param>
		internal ContentTypeItem(ClientContextEx context, ContentType contentType)
		{
			this.Context = context;
			this.SourcePath = context.Url;
			this.ContentTypeId = contentType.Id.StringValue;
			this.Title = contentType.Name;
			this.Group = contentType.Group;
			this.Description = contentType.Description;
			this.Hidden = contentType.Hidden;
			this.Scope = contentType.Scope;
			this.fields = contentType.Fields.ToDictionary(f => f.InternalName, f => f.SchemaXml);
		}

		/// <summary>
		/// The SharePoint id ("0x0100…").
		/// </summary>
		public string ContentTypeId { get; private set; }

		public string Group { get; private set; }

		public string Description { get; private set; }

		public bool Hidden { get; private set; }

		/// <summary>
		/// The content type it derives from, when its source has it.
		/// </summary>
		public ContentTypeItem Parent { get; internal set; }

		/// <summary>
		/// The server-relative URL of the web or list that defines it.
		/// </summary>
		public string Scope { get; private set; }

		/// <summary>
		/// Creates the content type with its columns on the target site; a parent that the target lacks is
		/// uploaded first. An existing one (by id with <see cref="ContentTypeUploadOptions.IsOverwriteExistingId"/>,
		/// or by title) is updated with <see cref="MigrationItemAlreadyExists.Update"/>, copied under a free title
		/// and a new id with <see cref="MigrationItemAlreadyExists.Copy"/>, and otherwise
		/// <see cref="MigrationItemAlreadyExistsException"/> is thrown.
		/// </summary>
		public void Upload(ContentTypeUploadOptions options)
		{
			this.UploadTo(options);
		}

		/// <summary>
		/// The id of the parent: the id without its last part (two hex digits, or "00" and 32).
		/// </summary>
		internal static string ParentIdOf(string id)
		{
			int last = 2;
			for (int i = 2; i < id.Length; i += id.Substring(i, 2) == "00" ? 34 : 2)
				last = i;
			return id.Length > 2 ? id.Substring(0, last) : null;
		}

		internal override void SaveToPackage(PackageFolder folder)
		{
			folder.WriteJson(PackageFile, this.ToData());
		}

		internal static ContentTypeItem LoadFromPackage(PackageFolder folder)
		{
			return FromData(folder.ReadJson<Data>(PackageFile), folder.PackagePath);
		}

		/// <returns>The id of the content type on the target.</returns>
		internal string UploadTo(ContentTypeUploadOptions options)
		{
			// A list's copy of a site content type has its name: on the target it is that content type.
			if (this.Parent != null && this.Parent.Title == this.Title)
			{
				string id = this.Parent.UploadTo(options);
				options.MarkUploaded(this.ContentTypeId);
				return id;
			}

			var context = options.TargetSiteContext;
			var existing = LoadTarget(context);
			string title = string.IsNullOrEmpty(options.NewContentTypeTitle) ? this.Title : options.NewContentTypeTitle;
			var target = existing.FirstOrDefault(c => options.IsOverwriteExistingId && c.Id.StringValue == this.ContentTypeId)
				?? existing.FirstOrDefault(c => c.Name == title);
			bool copy = target != null && options.AlreadyExistsAction == MigrationItemAlreadyExists.Copy;
			if (target != null && !copy && options.AlreadyExistsAction != MigrationItemAlreadyExists.Update)
				throw new MigrationItemAlreadyExistsException(this, target.Name);

			if (copy && existing.Any(c => c.Name == title))
				title = Enumerable.Range(1, int.MaxValue).Select(n => string.Format("{0} ({1})", title, n)).First(t => existing.All(c => c.Name != t));
			if (target == null || copy)
			{
				target = this.Create(options, ref existing, title, copy);
			}
			else
			{
				context.Execute(() =>
				{
					target.Name = title;
					target.Group = this.Group;
					target.Description = this.Description;
					target.Update(true);
				});
			}

			this.AddColumns(options, target, title);
			options.MarkUploaded(this.ContentTypeId);
			options.LogFile?.Write(LogLevel.Info, "Content type '{0}' uploaded to {1} as '{2}' ({3}).", this.Title, options.Url, title, target.Id.StringValue);
			return target.Id.StringValue;
		}

		private ContentType Create(ContentTypeUploadOptions options, ref ContentType[] existing, string title, bool copy)
		{
			var context = options.TargetSiteContext;
			string parentId = ParentIdOf(this.ContentTypeId);
			if (this.Parent != null && existing.All(c => c.Id.StringValue != parentId))
			{
				var parentOptions = (ContentTypeUploadOptions)options.Clone();
				parentOptions.NewContentTypeTitle = null;
				parentOptions.AlreadyExistsAction = MigrationItemAlreadyExists.Update;
				parentId = this.Parent.UploadTo(parentOptions);
				existing = LoadTarget(context);
			}
			var parent = existing.FirstOrDefault(c => c.Id.StringValue == parentId)
				?? throw new InvalidOperationException(string.Format("The parent content type {0} of '{1}' is not on the target site.", parentId, this.Title));

			var info = new ContentTypeCreationInformation { Name = title, Group = this.Group, Description = this.Description };
			if (!copy && options.IsOverwriteExistingId && parentId == ParentIdOf(this.ContentTypeId))
				info.Id = this.ContentTypeId;
			else
				info.ParentContentType = parent;
			ContentType created = null;
			context.Execute(() => created = context.Web.ContentTypes.Add(info));
			return created;
		}

		/// <summary>
		/// Links the columns the target lacks, creating the site columns that are missing; a column that
		/// fails goes to the messages.
		/// </summary>
		private void AddColumns(ContentTypeUploadOptions options, ContentType target, string title)
		{
			var context = options.TargetSiteContext;
			context.Execute(() => context.Load(target.FieldLinks));
			var columns = context.Web.Fields.ToList();
			foreach (var field in this.fields.Where(f => target.FieldLinks.All(l => l.Name != f.Key)))
			{
				try
				{
					var column = columns.FirstOrDefault(c => c.InternalName == field.Key);
					if (column == null)
						context.Execute(() => column = context.Web.Fields.AddFieldAsXml(field.Value, false, AddFieldOptions.AddFieldInternalNameHint));
					context.Execute(() => target.FieldLinks.Add(new FieldLinkCreationInformation { Field = column }));
				}
				catch (ServerException e)
				{
					options.AddMessage(string.Format("The column '{0}' was not added to the content type '{1}': {2}", field.Key, title, e.Message));
				}
			}
		}

		private static ContentType[] LoadTarget(ClientContextEx context)
		{
			context.Execute(() =>
			{
				context.Load(context.Web.ContentTypes);
				context.Load(context.Web.Fields);
			});
			return context.Web.ContentTypes.ToArray();
		}

		private Data ToData()
		{
			return new Data
			{
				Id = this.ContentTypeId,
				Title = this.Title,
				Group = this.Group,
				Description = this.Description,
				Hidden = this.Hidden,
				Scope = this.Scope,
				Fields = this.fields,
				Parent = this.Parent?.ToData(),
			};
		}

		private static ContentTypeItem FromData(Data data, string packagePath)
		{
			return new ContentTypeItem
			{
				SourcePath = packagePath,
				ContentTypeId = data.Id,
				Title = data.Title,
				Group = data.Group,
				Description = data.Description,
				Hidden = data.Hidden,
				Scope = data.Scope,
				fields = data.Fields ?? new Dictionary<string, string>(),
				Parent = data.Parent == null ? null : FromData(data.Parent, packagePath),
			};
		}

		/// <summary>
		/// A content type with its parents as a package keeps it.
		/// </summary>
		private sealed class Data
		{
			public string Id;
			public string Title;
			public string Group;
			public string Description;
			public bool Hidden;
			public string Scope;
			public Dictionary<string, string> Fields;
			public Data Parent;
		}
	}
}
