// The stand-in SharePoint server (these machines have no SharePoint): a content type (ContentType) of a
// web or a list, in web.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SharePointServer.Model
{
	internal sealed class ContentTypeModel
	{
		[JsonExtensionData]
		private IDictionary<string, JToken> other = new Dictionary<string, JToken>();

		/// <summary>
		/// "0x", then per generation two hex digits, or "00" and a GUID's 32: the parent is the id
		/// without its last part.
		/// </summary>
		public string Id { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		public string Description { get; set; }

		public bool Hidden { get; set; }

		[JsonIgnore]
		public string Scope => Owner.List?.RootFolder.ServerRelativeUrl ?? Owner.Web.ServerRelativeUrl;

		/// <summary>
		/// The internal names of the site columns the content type uses.
		/// </summary>
		[JsonProperty("fieldLinks")]
		internal List<string> Links { get; set; } = new List<string>();

		[JsonIgnore]
		public FieldLinkModelCollection FieldLinks => new FieldLinkModelCollection(this, Links.Select(Column).Where(f => f != null).Select(f => new FieldLinkModel { Id = f.Id, Name = f.InternalName }));

		[JsonIgnore]
		public FieldModelCollection Fields => new FieldModelCollection(Links.Select(Column).Where(f => f != null));

		internal ContentTypeModelCollection Owner { get; set; }

		internal static string ParentIdOf(string id)
		{
			int part = 2;
			for (int i = 2; i < id.Length; i += id.Substring(i, 2) == "00" ? 34 : 2)
				part = i;
			return id.Length > 2 ? id.Substring(0, part) : null;
		}

		public void Update(JObject changes)
		{
			Json.Populate(changes, this);
			Owner.Web.Save();
		}

		public void DeleteObject()
		{
			Owner.Remove(this);
			Owner.Web.Save();
		}

		internal FieldModel Column(string internalName)
		{
			return Owner.Web.Fields.FirstOrDefault(f => f.InternalName == internalName);
		}
	}

	internal sealed class ContentTypeModelCollection : List<ContentTypeModel>
	{
		internal WebModel Web { get; private set; }

		internal ListModel List { get; private set; }

		internal ContentTypeModelCollection Attach(WebModel web, ListModel list)
		{
			Web = web;
			List = list;
			ForEach(ct => ct.Owner = this);
			return this;
		}

		public ContentTypeModel GetById(string contentTypeId)
		{
			return this.FirstOrDefault(ct => ct.Id == contentTypeId) ?? throw new ArgumentException($"No content type with the id {contentTypeId} exists.");
		}

		/// <summary>
		/// A new content type with the given id, or else a new child id of the parent (Item by default);
		/// it starts with its parent's columns.
		/// </summary>
		public ContentTypeModel Add(ContentTypeCreation parameters)
		{
			string parentId = parameters.Id != null ? ContentTypeModel.ParentIdOf(parameters.Id) : parameters.ParentId ?? "0x01";
			var parent = Web.ContentTypes.FirstOrDefault(ct => ct.Id == parentId)
				?? throw new ArgumentException($"The parent content type {parentId} does not exist.");
			string id = parameters.Id ?? parentId + "00" + Guid.NewGuid().ToString("N").ToUpperInvariant();
			if (this.Any(ct => ct.Id == id))
				throw new ArgumentException($"A content type with the id {id} already exists.");
			return Add(id, parameters.Name, parameters.Group ?? "Custom Content Types", parameters.Description, parent.Links);
		}

		/// <summary>
		/// Gives a list a copy of a web content type, named by a new child id of it.
		/// </summary>
		public ContentTypeModel AddExistingContentType(string contentTypeId)
		{
			var source = Web.ContentTypes.GetById(contentTypeId);
			return Add(source.Id + "00" + Guid.NewGuid().ToString("N").ToUpperInvariant(), source.Name, source.Group, source.Description, source.Links);
		}

		private ContentTypeModel Add(string id, string name, string group, string description, IEnumerable<string> links)
		{
			if (this.Any(ct => ct.Name == name))
				throw new ArgumentException($"A duplicate content type name \"{name}\" was found.");
			var contentType = new ContentTypeModel { Id = id, Name = name, Group = group, Description = description, Links = links.ToList(), Owner = this };
			Add(contentType);
			Web.Save();
			return contentType;
		}
	}

	internal sealed class ContentTypeCreation
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		public string Description { get; set; }

		public string ParentId { get; set; }
	}

	/// <summary>
	/// A content type's reference to a site column, named by the column's id.
	/// </summary>
	internal sealed class FieldLinkModel
	{
		public Guid Id { get; set; }

		public string Name { get; set; }
	}

	internal sealed class FieldLinkModelCollection : List<FieldLinkModel>
	{
		private readonly ContentTypeModel contentType;

		public FieldLinkModelCollection(ContentTypeModel contentType, IEnumerable<FieldLinkModel> links) : base(links)
		{
			this.contentType = contentType;
		}

		public FieldLinkModel GetById(Guid id)
		{
			return this.FirstOrDefault(l => l.Id == id) ?? throw new ArgumentException($"No field link with the id {id} exists.");
		}

		public FieldLinkModel Add(string fieldInternalName)
		{
			var column = contentType.Column(fieldInternalName) ?? throw new ArgumentException($"Column '{fieldInternalName}' does not exist.");
			if (!contentType.Links.Contains(column.InternalName))
				contentType.Links.Add(column.InternalName);
			contentType.Owner.Web.Save();
			return new FieldLinkModel { Id = column.Id, Name = column.InternalName };
		}
	}
}
