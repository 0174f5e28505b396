// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the base of the collections read from the server.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// A server collection; loading it brings its items with their default properties.
	/// </summary>
	public class ClientObjectCollection<T> : ClientObject, IEnumerable<T> where T : ClientObject
	{
		private readonly Func<ClientRuntimeContext, JArray, T> createItem;
		private List<T> items;

		internal ClientObjectCollection(ClientRuntimeContext context, JArray path, Func<ClientRuntimeContext, JArray, T> createItem)
			: base(context, path)
		{
			this.createItem = createItem;
		}

		internal override void Fill(JToken data)
		{
			items = new List<T>();
			foreach (var itemData in (JArray)data)
			{
				// An item is named by its Id within the collection, so it can be queried again on its own.
				var item = createItem(Context, itemData["Id"] == null ? null : ObjectPath.Method(Path, "GetById", itemData["Id"]));
				item.Fill(itemData);
				items.Add(item);
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			if (items == null)
				throw new InvalidOperationException("The collection has not been loaded: request it with Load and run ExecuteQuery first.");
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// A list a server method returns, loaded as a collection.
	/// </summary>
	public sealed class ClientObjectList<T> : ClientObjectCollection<T> where T : ClientObject
	{
		internal ClientObjectList(ClientRuntimeContext context, JArray path, Func<ClientRuntimeContext, JArray, T> createItem)
			: base(context, path, createItem)
		{
		}
	}
}
