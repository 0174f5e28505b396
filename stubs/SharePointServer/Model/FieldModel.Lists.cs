// The stand-in SharePoint server (these machines have no SharePoint): what a lookup column keeps.
using System.Xml.Linq;
using Newtonsoft.Json;

namespace SharePointServer.Model
{
	internal sealed partial class FieldModel
	{
		/// <summary>
		/// A lookup column's list, as its id in braces; its values are ids of that list's items.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string LookupList { get; set; }

		/// <summary>
		/// The looked-up list's column that is shown.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string LookupField { get; set; }

		private object[] LookupAttributes()
		{
			return LookupList == null ? null : new object[] { new XAttribute("List", LookupList), new XAttribute("ShowField", LookupField ?? "Title") };
		}

		internal void ReadLookup(XElement xml)
		{
			LookupList = (string)xml.Attribute("List");
			LookupField = LookupList == null ? null : (string)xml.Attribute("ShowField") ?? "Title";
		}
	}
}
