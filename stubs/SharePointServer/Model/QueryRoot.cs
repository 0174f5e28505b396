// The stand-in SharePoint server (these machines have no SharePoint): the roots of ProcessQuery paths.
using System;
using System.Globalization;

namespace SharePointServer.Model
{
	/// <summary>
	/// Where every object path of a query starts: the request's web, its site collection, and the
	/// server-side utilities.
	/// </summary>
	internal sealed partial class QueryRoot
	{
		private readonly ServerRequest request;
		private WebModel web;
		private SiteModel site;

		public QueryRoot(ServerRequest request)
		{
			this.request = request;
		}

		public WebModel Web => web ?? (web = request.LoadWeb());

		public SiteModel Site => site ?? (site = SiteModel.Load(request));

		public UtilityModel Utility { get; } = new UtilityModel();
	}

	internal sealed class UtilityModel
	{
		/// <summary>
		/// ISO8601 gives "2024-03-05T14:30:00Z"; the other formats the invariant general form.
		/// </summary>
		public string FormatDateTime(DateTime value, string format)
		{
			return format == "ISO8601"
				? value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)
				: value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The stand-in has no resource files, so a text is its own localisation.
		/// </summary>
		public string GetLocalizedString(string source, string defaultResourceFile, int language)
		{
			return source;
		}
	}
}
