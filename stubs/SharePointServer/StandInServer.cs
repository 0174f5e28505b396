// The stand-in SharePoint server (these machines have no SharePoint): HTTP listener and routing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using SharePointServer.Handlers;

namespace SharePointServer
{
	/// <summary>
	/// Serves one farm on http://127.0.0.1:PORT/. A request is routed to the web whose folder is the
	/// longest prefix of its path, then by the rest of the path to an endpoint. When farm.json lists
	/// users, HTTP Basic sign-in is required (a wrong password gets 401), except for OPTIONS and
	/// authentication.asmx.
	/// </summary>
	public sealed class StandInServer : IDisposable
	{
		private static readonly Dictionary<string, Action<ServerRequest>> Endpoints =
			new Dictionary<string, Action<ServerRequest>>(StringComparer.OrdinalIgnoreCase)
			{
				[""] = WebPageHandler.Handle,
				["_vti_bin/client.svc/ProcessQuery"] = ClientQueryHandler.Handle,
				["_vti_bin/sites.asmx"] = SoapHandler.Handle,
				["_vti_bin/authentication.asmx"] = SoapHandler.Handle,
				["_vti_bin/webpartpages.asmx"] = SoapHandler.Handle,
				["_api/contextinfo"] = ContextInfoHandler.Handle,
				["_vti_bin/_vti_aut/author.dll"] = AuthorDllHandler.Handle,
			};

		private readonly HttpListener listener = new HttpListener();
		private readonly Farm farm;
		private readonly TextWriter log;

		/// <param name="log">Where each request is written as a line; null for none.</param>
		public StandInServer(int port, string dataFolder, TextWriter log)
		{
			farm = new Farm(dataFolder);
			this.log = log;
			Url = $"http://127.0.0.1:{port}/";
			listener.Prefixes.Add(Url);
		}

		public string Url { get; }

		public void Start()
		{
			listener.Start();
			new Thread(Listen) { IsBackground = true, Name = "SharePointServer" }.Start();
		}

		public void Dispose()
		{
			listener.Close();
		}

		/// <summary>
		/// Copies a seed folder into the data folder, over files of the same names.
		/// </summary>
		public static void Seed(string seedFolder, string dataFolder)
		{
			foreach (string file in Directory.GetFiles(seedFolder, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(dataFolder, file.Substring(seedFolder.Length).TrimStart(Path.DirectorySeparatorChar));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target, true);
			}
		}

		private void Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext http;
				try
				{
					http = listener.GetContext();
				}
				catch (Exception) when (!listener.IsListening)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(http));
			}
		}

		private void Serve(HttpListenerContext http)
		{
			ServerRequest request = null;
			try
			{
				request = new ServerRequest(http, farm, listener.Prefixes.ToArray());
				var segments = http.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(Uri.UnescapeDataString).ToList();
				int webLength = farm.FindWeb(segments);
				string endpoint = string.Join("/", segments.Skip(webLength));
				if (webLength < 0 || !Endpoints.TryGetValue(endpoint, out var handler))
				{
					request.Reply(404, "text/plain", "Not found.");
					return;
				}

				request.SetWeb(segments.Take(webLength).ToArray(), endpoint);
				request.User = farm.Authenticate(http.Request.Headers["Authorization"]);
				bool anonymous = http.Request.HttpMethod == "OPTIONS" || endpoint.EndsWith("authentication.asmx", StringComparison.OrdinalIgnoreCase);
				if (request.User == null && !anonymous)
				{
					http.Response.AddHeader("WWW-Authenticate", "Basic realm=\"SharePoint stand-in\"");
					request.Reply(401, "text/plain", "Sign in with a user of farm.json.");
					return;
				}

				lock (farm)
					handler(request);
			}
			catch (Exception e)
			{
				log?.WriteLine(e);
				// The response may be gone already: the client left, or the listener answered by itself.
				try
				{
					request?.Reply(500, "text/plain", e.ToString());
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				log?.WriteLine($"{http.Request.HttpMethod} {http.Request.Url.AbsolutePath} {http.Response.StatusCode}");
				try
				{
					http.Response.Close();
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}
	}
}
