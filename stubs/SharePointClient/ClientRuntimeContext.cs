// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// Queues loads and calls against one web, and sends them together on ExecuteQuery.
	/// </summary>
	public class ClientRuntimeContext : IDisposable
	{
		private List<ClientAction> pending = new List<ClientAction>();

		public ClientRuntimeContext(string webFullUrl)
		{
			Url = webFullUrl ?? throw new ArgumentNullException(nameof(webFullUrl));
			RequestTimeout = 180000;
		}

		public string Url { get; }

		public string ApplicationName { get; set; }

		public ICredentials Credentials { get; set; }

		/// <summary>
		/// Milliseconds a query may take.
		/// </summary>
		public int RequestTimeout { get; set; }

		/// <summary>
		/// The server's library version, null until the first query has run.
		/// </summary>
		public Version ServerVersion { get; private set; }

		public Version ServerLibraryVersion => ServerVersion;

		/// <summary>
		/// Raised with the request of each query before it is sent, so headers and cookies can be added.
		/// </summary>
		public event EventHandler<WebRequestEventArgs> ExecutingWebRequest;

		/// <summary>
		/// Records what the next query fetches: the named properties, or without any the default set.
		/// </summary>
		public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
		{
			if (clientObject == null)
				throw new ArgumentNullException(nameof(clientObject));
			pending.Add(new ClientAction(clientObject.Path, retrievals.Select(ObjectPath.MemberName).ToArray(), clientObject.Fill));
		}

		/// <summary>
		/// Queues a method call whose value the next query brings back.
		/// </summary>
		internal ClientResult<T> Call<T>(JArray path)
		{
			var result = new ClientResult<T>();
			pending.Add(new ClientAction(path, null, value => result.Value = value.ToObject<T>(ClientRequest.Serializer)));
			return result;
		}

		internal void Enqueue(ClientAction action)
		{
			pending.Add(action);
		}

		/// <summary>
		/// Sends what was queued since the last query (also when that is nothing) and fills the objects.
		/// A failed query drops its batch.
		/// </summary>
		public virtual void ExecuteQuery()
		{
			Run();
		}

		public Task ExecuteQueryAsync()
		{
			return Task.Run(() => Run());
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		internal void OnExecutingWebRequest(WebRequestEventArgs e)
		{
			ExecutingWebRequest?.Invoke(this, e);
		}

		internal void SetServerVersion(Version version)
		{
			ServerVersion = version;
		}

		private void Run()
		{
			var actions = pending;
			pending = new List<ClientAction>();
			ClientRequest.Execute(this, actions);
		}
	}
}
