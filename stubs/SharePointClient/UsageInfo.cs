// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using Newtonsoft.Json;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// Storage used by a site collection.
	/// </summary>
	public sealed class UsageInfo
	{
		[JsonProperty]
		public long Storage { get; private set; }

		/// <summary>
		/// A fraction of the quota, 0.25 for a quarter.
		/// </summary>
		[JsonProperty]
		public double StoragePercentageUsed { get; private set; }
	}
}
