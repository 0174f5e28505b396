using System;

namespace FenmeBex.WorkflowManagement
{
	/// <summary>
	/// A child web of a site.
	/// </summary>
	public class Subsite
	{
		internal Subsite(string displayName, string url, DateTime timeLastModified)
		{
			this.DisplayName = displayName;
			this.Url = url;
			this.TimeLastModified = timeLastModified;
		}

		public string DisplayName { get; }

		/// <summary>
		/// The absolute URL.
		/// </summary>
		public string Url { get; }

		public DateTime TimeLastModified { get; }
	}
}
