// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the transport of a query batch.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// POSTs a batch to {web}/_vti_bin/client.svc/ProcessQuery as {"actions": [{id, path, select}]}. The
	/// answer is {"libraryVersion", "results": {id: value}} or, for a server-side error, HTTP 200 with
	/// {"libraryVersion", "error": {message, code, typeName, value, stack, correlationId}}. HTTP errors
	/// (401, 403, ...) propagate as WebException.
	/// </summary>
	internal static class ClientRequest
	{
		/// <summary>
		/// Reads values as their properties' types; dates come as ISO 8601 text and keep their kind.
		/// </summary>
		public static readonly JsonSerializer Serializer = JsonSerializer.CreateDefault();

		public static void Execute(ClientRuntimeContext context, IList<ClientAction> actions)
		{
			var request = WebRequest.CreateHttp(context.Url.TrimEnd('/') + "/_vti_bin/client.svc/ProcessQuery");
			request.Method = "POST";
			request.ContentType = "application/json";
			request.Timeout = context.RequestTimeout;
			if (context.Credentials != null)
				request.Credentials = context.Credentials;
			else
				request.UseDefaultCredentials = true;
			context.OnExecutingWebRequest(new WebRequestEventArgs(new WebRequestExecutor(request)));

			var batch = new JObject { ["actions"] = new JArray(actions.Select((a, i) => a.ToJson(i))) };
			var body = Encoding.UTF8.GetBytes(batch.ToString(Formatting.None));
			request.ContentLength = body.Length;
			using (var stream = request.GetRequestStream())
				stream.Write(body, 0, body.Length);

			JObject reply;
			using (var response = request.GetResponse())
			using (var reader = new JsonTextReader(new StreamReader(response.GetResponseStream(), Encoding.UTF8)) { DateParseHandling = DateParseHandling.None })
				reply = JObject.Load(reader);

			context.SetServerVersion(new System.Version((string)reply["libraryVersion"]));
			if (reply["error"] is JObject error)
				throw ToException(error);
			for (int i = 0; i < actions.Count; i++)
				actions[i].Fill(reply["results"][i.ToString()]);
		}

		private static ServerException ToException(JObject error)
		{
			string message = (string)error["message"], typeName = (string)error["typeName"], value = (string)error["value"],
				stack = (string)error["stack"], correlationId = (string)error["correlationId"];
			int code = (int?)error["code"] ?? -1;
			return typeName == typeof(System.UnauthorizedAccessException).FullName
				? new ServerUnauthorizedAccessException(message, code, typeName, value, stack, correlationId)
				: new ServerException(message, code, typeName, value, stack, correlationId);
		}
	}
}
