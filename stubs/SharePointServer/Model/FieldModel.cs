// The stand-in SharePoint server (these machines have no SharePoint): a site column or list field (Field),
// in web.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SharePointServer.Model
{
	internal sealed partial class FieldModel
	{
		[JsonExtensionData]
		private IDictionary<string, JToken> other = new Dictionary<string, JToken>();

		public Guid Id { get; set; }

		public string InternalName { get; set; }

		public string Title { get; set; }

		/// <summary>
		/// Text, Choice, DateTime, ...
		/// </summary>
		[JsonProperty("type")]
		public string TypeAsString { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public List<string> Choices { get; set; }

		[JsonIgnore]
		public string SchemaXml => new XElement("Field",
			new XAttribute("ID", Id.ToString("B")), new XAttribute("Name", InternalName), new XAttribute("StaticName", InternalName),
			new XAttribute("DisplayName", Title ?? InternalName), new XAttribute("Type", TypeAsString ?? "Text"), LookupAttributes(),
			Choices == null ? null : new XElement("CHOICES", Choices.Select(c => new XElement("CHOICE", c)))).ToString(SaveOptions.DisableFormatting);
	}

	internal sealed class FieldModelCollection : List<FieldModel>
	{
		public FieldModelCollection()
		{
		}

		public FieldModelCollection(IEnumerable<FieldModel> fields) : base(fields)
		{
		}

		/// <summary>
		/// The web whose web.json keeps the collection.
		/// </summary>
		internal WebModel Web { get; set; }

		public FieldModel GetById(Guid id)
		{
			return this.FirstOrDefault(f => f.Id == id) ?? throw new ArgumentException($"No field with the id {id} exists.");
		}

		/// <summary>
		/// Adds a field from its &lt;Field&gt; element; its ID is kept unless another field has it.
		/// </summary>
		public FieldModel AddFieldAsXml(string schemaXml, bool addToDefaultView, int options)
		{
			var xml = XElement.Parse(schemaXml);
			string name = (string)xml.Attribute("Name") ?? (string)xml.Attribute("StaticName");
			if (this.Any(f => f.InternalName == name))
				throw new ArgumentException($"A duplicate field name \"{name}\" was found.");
			var id = Guid.TryParse((string)xml.Attribute("ID"), out var given) && this.All(f => f.Id != given) ? given : Guid.NewGuid();
			var field = new FieldModel
			{
				Id = id,
				InternalName = name,
				Title = (string)xml.Attribute("DisplayName") ?? name,
				TypeAsString = (string)xml.Attribute("Type"),
				Choices = xml.Element("CHOICES")?.Elements("CHOICE").Select(c => c.Value).ToList(),
			};
			field.ReadLookup(xml);
			Add(field);
			Web.Save();
			return field;
		}
	}
}
