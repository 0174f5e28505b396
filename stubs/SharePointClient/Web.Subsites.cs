// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the members of a web that listing subsites reads.
using System;

namespace Microsoft.SharePoint.Client
{
	public partial class Web
	{
		/// <summary>
		/// The absolute URL.
		/// </summary>
		public string Url => GetProperty<string>(nameof(Url));

		public DateTime LastItemModifiedDate => GetProperty<DateTime>(nameof(LastItemModifiedDate));
	}
}
