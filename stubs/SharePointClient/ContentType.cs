// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	public class ContentType : ClientObject
	{
		internal ContentType(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public ContentTypeId Id => new ContentTypeId(GetProperty<string>(nameof(Id)));

		public string Name
		{
			get => GetProperty<string>(nameof(Name));
			set => SetProperty(nameof(Name), value);
		}

		public string Group
		{
			get => GetProperty<string>(nameof(Group));
			set => SetProperty(nameof(Group), value);
		}

		public string Description
		{
			get => GetProperty<string>(nameof(Description));
			set => SetProperty(nameof(Description), value);
		}

		public bool Hidden => GetProperty<bool>(nameof(Hidden));

		/// <summary>
		/// The server-relative URL of the web that defines the content type.
		/// </summary>
		public string Scope => GetProperty<string>(nameof(Scope));

		public FieldCollection Fields => GetChild(nameof(Fields), (c, p) => new FieldCollection(c, p));

		public FieldLinkCollection FieldLinks => GetChild(nameof(FieldLinks), (c, p) => new FieldLinkCollection(c, p));

		public void Update(bool updateChildren)
		{
			QueueUpdate();
		}

		public void DeleteObject()
		{
			Invoke(nameof(DeleteObject));
		}
	}

	/// <summary>
	/// A content type id: "0x", then per generation two hex digits, or "00" and a GUID's 32.
	/// </summary>
	public sealed class ContentTypeId
	{
		internal ContentTypeId(string value)
		{
			StringValue = value;
		}

		public string StringValue { get; }

		public override string ToString() => StringValue;
	}

	public class ContentTypeCollection : ClientObjectCollection<ContentType>
	{
		internal ContentTypeCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new ContentType(c, p))
		{
		}

		public ContentType GetById(string contentTypeId)
		{
			return new ContentType(Context, ObjectPath.Method(Path, nameof(GetById), contentTypeId));
		}

		/// <summary>
		/// The stand-in names the parent by its id, so a parent given here must have its Id loaded.
		/// </summary>
		public ContentType Add(ContentTypeCreationInformation parameters)
		{
			return InvokeNew(nameof(Add), (c, p) => new ContentType(c, p), new JObject
			{
				["Id"] = parameters.Id,
				["Name"] = parameters.Name,
				["Group"] = parameters.Group,
				["Description"] = parameters.Description,
				["ParentId"] = parameters.ParentContentType?.Id.StringValue,
			});
		}

		/// <summary>
		/// Adds a web content type to a list; the stand-in names it by its id, which must be loaded.
		/// </summary>
		public ContentType AddExistingContentType(ContentType contentType)
		{
			return InvokeNew(nameof(AddExistingContentType), (c, p) => new ContentType(c, p), contentType.Id.StringValue);
		}
	}

	public sealed class ContentTypeCreationInformation
	{
		/// <summary>
		/// The new content type's id; without one the server makes a child id of the parent.
		/// </summary>
		public string Id { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		public string Description { get; set; }

		public ContentType ParentContentType { get; set; }
	}

	/// <summary>
	/// A content type's reference to a site column.
	/// </summary>
	public class FieldLink : ClientObject
	{
		internal FieldLink(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public Guid Id => GetProperty<Guid>(nameof(Id));

		public string Name => GetProperty<string>(nameof(Name));
	}

	public class FieldLinkCollection : ClientObjectCollection<FieldLink>
	{
		internal FieldLinkCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new FieldLink(c, p))
		{
		}

		/// <summary>
		/// The stand-in names the site column by its internal name, so the field must have it loaded.
		/// </summary>
		public FieldLink Add(FieldLinkCreationInformation parameters)
		{
			return InvokeNew(nameof(Add), (c, p) => new FieldLink(c, p), parameters.Field.InternalName);
		}
	}

	public sealed class FieldLinkCreationInformation
	{
		public Field Field { get; set; }
	}
}
