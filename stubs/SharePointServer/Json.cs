// The stand-in SharePoint server (these machines have no SharePoint): how it reads JSON.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SharePointServer
{
	/// <summary>
	/// Text stays text: a string that looks like a date is turned into a date only where the target
	/// type is a DateTime.
	/// </summary>
	internal static class Json
	{
		public static readonly JsonSerializer Serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });

		public static T ReadFile<T>(string path)
		{
			using (var reader = new JsonTextReader(File.OpenText(path)))
				return Serializer.Deserialize<T>(reader);
		}

		public static void WriteFile(string path, object value)
		{
			var writer = JsonSerializer.Create(new JsonSerializerSettings
			{
				Formatting = Formatting.Indented,
				ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
			});
			using (var file = File.CreateText(path))
				writer.Serialize(file, value);
		}

		/// <summary>
		/// Sets the properties that a client's Update(changes) names on a model object.
		/// </summary>
		public static void Populate(JObject changes, object target)
		{
			using (var reader = changes.CreateReader())
				Serializer.Populate(reader, target);
		}

		public static JObject Parse(string text)
		{
			using (var reader = new JsonTextReader(new StringReader(text)))
				return (JObject)Serializer.Deserialize(reader);
		}
	}
}
