// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the base of the objects read from the server.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// A server object named by its path. Loading fills its properties from the answer; reading one
	/// that was not loaded throws. Child objects (Web.CurrentUser, Web.Lists, ...) extend the path.
	/// </summary>
	public class ClientObject
	{
		private readonly Dictionary<string, JToken> values = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, ClientObject> children = new Dictionary<string, ClientObject>(StringComparer.OrdinalIgnoreCase);

		internal ClientObject(ClientRuntimeContext context, JArray path)
		{
			Context = context;
			Path = path;
		}

		public ClientRuntimeContext Context { get; }

		internal JArray Path { get; }

		internal virtual void Fill(JToken data)
		{
			foreach (var property in (JObject)data)
			{
				values[property.Key] = property.Value;
				if (children.TryGetValue(property.Key, out var child))
					child.Fill(property.Value);
			}
		}

		internal T GetProperty<T>(string name)
		{
			if (!values.TryGetValue(name, out var value))
				throw new InvalidOperationException($"The property '{name}' has not been loaded: request it with Load and run ExecuteQuery first.");
			return value.ToObject<T>(ClientRequest.Serializer);
		}

		internal T GetChild<T>(string name, Func<ClientRuntimeContext, JArray, T> create) where T : ClientObject
		{
			if (!children.TryGetValue(name, out var child))
			{
				child = create(Context, ObjectPath.Property(Path, name));
				if (values.TryGetValue(name, out var data))
					child.Fill(data);
				children[name] = child;
			}
			return (T)child;
		}
	}
}
