// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	public partial class ListCollection : ClientObjectCollection<List>
	{
		internal ListCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new List(c, p))
		{
		}

		public List GetById(Guid id)
		{
			return new List(Context, ObjectPath.Method(Path, nameof(GetById), id));
		}

		public List GetByTitle(string title)
		{
			return new List(Context, ObjectPath.Method(Path, nameof(GetByTitle), title));
		}

		public List Add(ListCreationInformation parameters)
		{
			return InvokeNew(nameof(Add), (c, p) => new List(c, p), parameters);
		}
	}

	public sealed class ListCreationInformation
	{
		public string Title { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// A <see cref="ListTemplateType"/> value, or another template number.
		/// </summary>
		public int TemplateType { get; set; }
	}
}
