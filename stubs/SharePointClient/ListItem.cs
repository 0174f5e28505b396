// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// An item of a list; in a library a file or a folder. Its field values come with its default properties.
	/// </summary>
	public class ListItem : ClientObject
	{
		internal ListItem(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public int Id => GetProperty<int>(nameof(Id));

		public FileSystemObjectType FileSystemObjectType => GetProperty<FileSystemObjectType>(nameof(FileSystemObjectType));

		public Dictionary<string, object> FieldValues => GetProperty<Dictionary<string, object>>(nameof(FieldValues));

		/// <summary>
		/// Setting a value keeps it for the next <see cref="Update"/>.
		/// </summary>
		public object this[string fieldName]
		{
			get => FieldValues.TryGetValue(fieldName, out var value) ? value : null;
			set => SetProperty(fieldName, value);
		}

		public AttachmentCollection AttachmentFiles => GetChild(nameof(AttachmentFiles), (c, p) => new AttachmentCollection(c, p));

		/// <summary>
		/// A library file's versions, the current one included.
		/// </summary>
		public ListItemVersionCollection Versions => GetChild(nameof(Versions), (c, p) => new ListItemVersionCollection(c, p));

		public void Update()
		{
			QueueUpdate();
		}

		public void DeleteObject()
		{
			Invoke(nameof(DeleteObject));
		}
	}

	public class ListItemCollection : ClientObjectCollection<ListItem>
	{
		internal ListItemCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new ListItem(c, p))
		{
		}
	}

	public sealed class ListItemCreationInformation
	{
		/// <summary>
		/// The server-relative URL of the folder the item goes into; null for the list's root folder.
		/// </summary>
		public string FolderUrl { get; set; }
	}

	public sealed class CamlQuery
	{
		public string ViewXml { get; set; }

		/// <summary>
		/// The folder whose items are read; null for the list's root folder.
		/// </summary>
		public string FolderServerRelativeUrl { get; set; }

		/// <summary>
		/// Every item of the list, those in folders too.
		/// </summary>
		public static CamlQuery CreateAllItemsQuery()
		{
			return new CamlQuery { ViewXml = "<View Scope=\"RecursiveAll\"><Query></Query></View>" };
		}
	}

	public class Attachment : ClientObject
	{
		internal Attachment(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public string FileName => GetProperty<string>(nameof(FileName));

		public string ServerRelativeUrl => GetProperty<string>(nameof(ServerRelativeUrl));
	}

	public class AttachmentCollection : ClientObjectCollection<Attachment>
	{
		internal AttachmentCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new Attachment(c, p))
		{
		}
	}

	public class ListItemVersion : ClientObject
	{
		internal ListItemVersion(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public string VersionLabel => GetProperty<string>(nameof(VersionLabel));

		public bool IsCurrentVersion => GetProperty<bool>(nameof(IsCurrentVersion));

		public System.DateTime Created => GetProperty<System.DateTime>(nameof(Created));
	}

	public class ListItemVersionCollection : ClientObjectCollection<ListItemVersion>
	{
		internal ListItemVersionCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new ListItemVersion(c, p))
		{
		}
	}
}
