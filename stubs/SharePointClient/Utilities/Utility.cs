// Replacement of the SharePoint client library (Microsoft.SharePoint.Client.Utilities), which no registry
// serves: only the members the project's code calls.
using System;

namespace Microsoft.SharePoint.Client.Utilities
{
	public enum DateTimeFormat
	{
		DateTime,
		DateOnly,
		TimeOnly,
		ISO8601
	}

	/// <summary>
	/// Server-side helpers: each queues a call that the next query runs on the server.
	/// </summary>
	public static class Utility
	{
		public static ClientResult<string> FormatDateTime(ClientRuntimeContext context, Web web, DateTime datetime, DateTimeFormat format)
		{
			return Call(context, nameof(FormatDateTime), datetime, format.ToString());
		}

		public static ClientResult<string> GetLocalizedString(ClientRuntimeContext context, string source, string defaultResourceFile, int language)
		{
			return Call(context, nameof(GetLocalizedString), source, defaultResourceFile, language);
		}

		private static ClientResult<string> Call(ClientRuntimeContext context, string method, params object[] args)
		{
			return context.Call<string>(ObjectPath.Method(ObjectPath.Property(null, nameof(Utility)), method, args));
		}
	}
}
