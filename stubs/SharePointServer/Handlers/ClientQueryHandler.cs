// The stand-in SharePoint server (these machines have no SharePoint): the client library's endpoint.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SharePointServer.Model;

namespace SharePointServer.Handlers
{
	/// <summary>
	/// POST {web}/_vti_bin/client.svc/ProcessQuery with {"actions": [{"id", "path", "select"}]}: each
	/// path is resolved from <see cref="QueryRoot"/> (see <see cref="ObjectModel"/>) and its value goes
	/// into "results" under the action's id. A failure ends the batch and is answered with HTTP 200 and
	/// an "error" object, as the client library expects of server-side errors.
	/// </summary>
	internal static class ClientQueryHandler
	{
		public static void Handle(ServerRequest request)
		{
			var reply = new JObject { ["libraryVersion"] = request.Farm.Config.LibraryVersion };
			try
			{
				var batch = Json.Parse(System.Text.Encoding.UTF8.GetString(request.Body));
				var root = new QueryRoot(request);
				var results = new JObject();
				// Within a batch a path names one object: a method step (such as Add) runs once, and later
				// actions on the same path or below it reach what it returned.
				var resolved = new Dictionary<string, object>();
				foreach (JObject action in batch["actions"])
				{
					object value = root;
					var steps = new JArray();
					foreach (JObject step in action["path"])
					{
						steps.Add(step);
						string key = steps.ToString(Newtonsoft.Json.Formatting.None);
						if (!resolved.TryGetValue(key, out var next))
							resolved[key] = next = ObjectModel.Step(value, step);
						value = next;
					}
					results[(string)action["id"]] = ObjectModel.Serialize(value, action["select"]?.ToObject<string[]>());
				}
				reply["results"] = results;
			}
			catch (Exception e)
			{
				reply["error"] = new JObject
				{
					["message"] = e.Message,
					["code"] = e.HResult,
					["typeName"] = e.GetType().FullName,
					["value"] = null,
					["stack"] = e.StackTrace,
					["correlationId"] = Guid.NewGuid().ToString(),
				};
			}
			request.ReplyJson(reply);
		}
	}
}
