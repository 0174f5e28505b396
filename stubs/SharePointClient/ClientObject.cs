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
		private readonly Dictionary<string, JToken> changes = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);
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

		/// <summary>
		/// Sets a property here and keeps it for the next <see cref="QueueUpdate"/>.
		/// </summary>
		internal void SetProperty(string name, object value)
		{
			values[name] = changes[name] = value == null ? JValue.CreateNull() : JToken.FromObject(value, ClientRequest.Serializer);
		}

		/// <summary>
		/// Queues Update(changes) on the server object with the properties set since the last update.
		/// </summary>
		internal void QueueUpdate()
		{
			var changed = new JObject();
			foreach (var change in changes)
				changed[change.Key] = change.Value;
			changes.Clear();
			Invoke("Update", changed);
		}

		/// <summary>
		/// Queues a call of a server method of this object, such as DeleteObject; its value is dropped.
		/// </summary>
		internal void Invoke(string method, params object[] args)
		{
			Context.Call<object>(ObjectPath.Method(Path, method, args));
		}

		/// <summary>
		/// Queues a server method that makes a new object, such as Add, and returns that object: the next
		/// query fills its default properties, and from then on it is named by its Id (GetById) in this
		/// collection, so that the method does not run again.
		/// </summary>
		internal T InvokeNew<T>(string method, Func<ClientRuntimeContext, JArray, T> create, params object[] args) where T : ClientObject
		{
			var item = create(Context, ObjectPath.Method(Path, method, args));
			Context.Enqueue(new ClientAction(item.Path, null, data =>
			{
				item.Fill(data);
				if (data is JObject fields && fields["Id"] != null)
					item.Path[item.Path.Count - 1] = new JObject { ["name"] = "GetById", ["args"] = new JArray(fields["Id"]) };
			}));
			return item;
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
