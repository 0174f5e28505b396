// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// Settings of the server farm; a further root of query paths.
	/// </summary>
	public static class ServerSettings
	{
		/// <summary>
		/// The addresses of the web application of the context's web; load the list to read them.
		/// </summary>
		public static ClientObjectList<AlternateUrl> GetAlternateUrls(ClientRuntimeContext context)
		{
			return new ClientObjectList<AlternateUrl>(context, ObjectPath.Method(ObjectPath.Property(null, nameof(ServerSettings)), nameof(GetAlternateUrls)), (c, p) => new AlternateUrl(c, p));
		}
	}

	/// <summary>
	/// One address of a web application.
	/// </summary>
	public sealed class AlternateUrl : ClientObject
	{
		internal AlternateUrl(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		/// <summary>
		/// The absolute URL of the web application's root.
		/// </summary>
		public string Uri => GetProperty<string>(nameof(Uri));
	}
}
