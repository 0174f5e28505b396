// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// A column of a list, described in full by its <see cref="SchemaXml"/> (&lt;Field Type Name DisplayName ...&gt;).
	/// </summary>
	public class Field : ClientObject
	{
		internal Field(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public Guid Id => GetProperty<Guid>(nameof(Id));

		public string InternalName => GetProperty<string>(nameof(InternalName));

		public string Title => GetProperty<string>(nameof(Title));

		public string TypeAsString => GetProperty<string>(nameof(TypeAsString));

		public string SchemaXml => GetProperty<string>(nameof(SchemaXml));
	}

	[Flags]
	public enum AddFieldOptions
	{
		DefaultValue = 0,
		AddFieldInternalNameHint = 8
	}

	public class FieldCollection : ClientObjectCollection<Field>
	{
		internal FieldCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new Field(c, p))
		{
		}

		public Field AddFieldAsXml(string schemaXml, bool addToDefaultView, AddFieldOptions options)
		{
			return InvokeNew(nameof(AddFieldAsXml), (c, p) => new Field(c, p), schemaXml, addToDefaultView, options);
		}
	}
}
