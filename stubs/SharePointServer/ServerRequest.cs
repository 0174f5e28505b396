// The stand-in SharePoint server (these machines have no SharePoint): one request and its answer.
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SharePointServer.Model;

namespace SharePointServer
{
	/// <summary>
	/// A request with its whole body, the web it addresses, the signed-in user and the addresses the
	/// server listens on.
	/// </summary>
	internal sealed class ServerRequest
	{
		public ServerRequest(HttpListenerContext http, Farm farm, string[] serverUrls)
		{
			Http = http;
			Farm = farm;
			ServerUrls = serverUrls;
			using (var body = new MemoryStream())
			{
				http.Request.InputStream.CopyTo(body);
				Body = body.ToArray();
			}
		}

		public HttpListenerContext Http { get; }

		public Farm Farm { get; }

		public byte[] Body { get; }

		/// <summary>
		/// The roots the server listens on, e.g. "http://127.0.0.1:PORT/".
		/// </summary>
		public string[] ServerUrls { get; }

		/// <summary>
		/// The rest of the path after the web, e.g. "_vti_bin/sites.asmx".
		/// </summary>
		public string Endpoint { get; private set; }

		/// <summary>
		/// The web's server-relative URL, e.g. "/sites/a".
		/// </summary>
		public string WebUrl { get; private set; }

		public string WebFolder { get; private set; }

		public UserModel User { get; set; }

		/// <summary>
		/// "http://127.0.0.1:PORT" as the client addressed the server.
		/// </summary>
		public string Authority => Http.Request.Url.GetLeftPart(System.UriPartial.Authority);

		public void SetWeb(string[] segments, string endpoint)
		{
			WebUrl = "/" + string.Join("/", segments);
			WebFolder = Path.Combine(Farm.DataFolder, Path.Combine(segments));
			Endpoint = endpoint;
		}

		public WebModel LoadWeb()
		{
			return WebModel.Load(this, WebFolder, WebUrl);
		}

		public void Reply(int status, string contentType, string text)
		{
			Reply(status, contentType, Encoding.UTF8.GetBytes(text));
		}

		public void Reply(int status, string contentType, byte[] body)
		{
			Http.Response.StatusCode = status;
			Http.Response.ContentType = contentType;
			Http.Response.ContentLength64 = body.Length;
			Http.Response.OutputStream.Write(body, 0, body.Length);
		}

		public void ReplyJson(JToken json)
		{
			Reply(200, "application/json; charset=utf-8", json.ToString(Formatting.None));
		}
	}
}
