// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// one queued entry of a query batch.
using System;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// What the next ExecuteQuery asks for an object path, and what takes the answer.
	/// </summary>
	internal sealed class ClientAction
	{
		private readonly JArray path;
		private readonly string[] select;

		/// <param name="select">The properties to load; none for the default set (the scalar properties).</param>
		public ClientAction(JArray path, string[] select, Action<JToken> fill)
		{
			this.path = path ?? throw new InvalidOperationException("This object cannot be queried on its own.");
			this.select = select ?? new string[0];
			Fill = fill;
		}

		public Action<JToken> Fill { get; }

		public JObject ToJson(int id)
		{
			return new JObject { ["id"] = id, ["path"] = path, ["select"] = new JArray(select) };
		}
	}
}
