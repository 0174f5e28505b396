// The stand-in SharePoint server (these machines have no SharePoint): FrontPage RPC (author.dll).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SharePointServer.Model;

namespace SharePointServer.Handlers
{
	/// <summary>
	/// POST {web}/_vti_bin/_vti_aut/author.dll: the FrontPage RPC methods the client's AuthorDll sends,
	/// on the real files under {web folder}/_files (document names are relative to the web). The body is
	/// the form-encoded parameters; put document adds "\n" and the file's bytes. An answer is an HTML
	/// packet up to "&lt;/html&gt;"; get document appends the file's bytes right after it. A failure is
	/// HTTP 200 with "&lt;li&gt;status=" and "&lt;li&gt;msg=" lines; the status codes are the stand-in's
	/// own (404 no such file, 400 a request it cannot serve, 409 a file that put document may not overwrite).
	/// </summary>
	internal static class AuthorDllHandler
	{
		private const string TimeFormat = "dd MMM yyyy HH:mm:ss";

		public static void Handle(ServerRequest request)
		{
			int newline = Array.IndexOf(request.Body, (byte)'\n');
			int headerLength = newline < 0 ? request.Body.Length : newline;
			var parameters = RpcParameters.Parse(Encoding.UTF8.GetString(request.Body, 0, headerLength), '&');
			parameters.TryGetValue("method", out string method);
			string name = (method ?? "").Split(':')[0];
			try
			{
				switch (name)
				{
					case "get document":
						GetDocument(request, method, parameters);
						break;
					case "put document":
						var document = RpcParameters.Parse(parameters["document"], ';');
						string path = RpcParameters.Decode(document["document_name"]);
						string file = FilePath(request, path);
						parameters.TryGetValue("put_option", out string putOption);
						if (File.Exists(file) && !(putOption ?? "").Contains("overwrite"))
							throw new RpcException(409, $"A file with URL '{path}' already exists.");
						Directory.CreateDirectory(Path.GetDirectoryName(file));
						KeepVersion(request, path, file);
						using (var stream = File.Create(file))
							stream.Write(request.Body, headerLength + 1, Math.Max(0, request.Body.Length - headerLength - 1));
						SetMetaInfo(file, RpcParameters.MetaInfo(document["meta_info"]));
						Reply(request, method, $"<p>message=successfully put document '{path}' as '{path}'", DocumentInfo(request, path, file));
						break;
					case "getDocsMetaInfo":
						path = RpcParameters.Decode(parameters["url_list"]);
						Reply(request, method, "<p>document_list=", "<ul>", DocumentInfo(request, path, ExistingFile(request, path)), "</ul>");
						break;
					case "setDocsMetaInfo":
						file = ExistingFile(request, RpcParameters.Decode(parameters["url_list"]));
						SetMetaInfo(file, RpcParameters.MetaInfo(RpcParameters.Items(parameters["metaInfoList"]).First()));
						Reply(request, method, "<p>document_list=");
						break;
					case "create url-directories":
						foreach (var directory in RpcParameters.Items(parameters["urldirs"]))
							Directory.CreateDirectory(FilePath(request, RpcParameters.Decode(RpcParameters.Parse(directory, ';')["url"])));
						Reply(request, method, "<p>message=successfully created directories");
						break;
					case "checkout document":
						// The stand-in keeps no check-outs: a file that exists can always be written.
						ExistingFile(request, RpcParameters.Decode(parameters["document_name"]));
						Reply(request, method, "<p>message=successfully checked out document");
						break;
					default:
						throw new RpcException(400, $"The method '{name}' is not served here.");
				}
			}
			catch (RpcException e)
			{
				Reply(request, method, "<p>status=", "<ul>", "<li>status=" + e.Status, "<li>msg=" + e.Message, "</ul>");
			}
		}

		private static void GetDocument(ServerRequest request, string method, Dictionary<string, string> parameters)
		{
			string path = RpcParameters.Decode(parameters["document_name"]);
			string file = ExistingFile(request, path);
			if (parameters.TryGetValue("doc_version", out string version) && version.TrimStart('V') != FileVersions.CurrentLabel(request.LoadWeb(), path))
			{
				file = FileVersions.File(request.LoadWeb(), path, version.TrimStart('V'));
				if (!File.Exists(file))
					throw new RpcException(404, $"The document '{path}' has no version {version}.");
			}
			var packet = Packet(method, $"<p>message=successfully retrieved document '{path}' from '{path}'", DocumentInfo(request, path, file));
			request.Reply(200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(packet).Concat(File.ReadAllBytes(file)).ToArray());
		}

		private static string DocumentInfo(ServerRequest request, string path, string file)
		{
			var info = new FileInfo(file);
			return string.Join("\n", "<p>document=", "<ul>", "<li>document_name=" + path, "<li>meta_info=", "<ul>",
				"<li>vti_filesize", "<li>IR|" + info.Length,
				"<li>vti_timecreated", "<li>TR|" + Time(info.CreationTimeUtc),
				"<li>vti_timelastmodified", "<li>TR|" + Time(info.LastWriteTimeUtc),
				"<li>vti_author", "<li>SR|" + request.User.LoginName,
				"<li>vti_modifiedby", "<li>SR|" + request.User.LoginName,
				"</ul>", "</ul>");
		}

		/// <summary>
		/// The file's time of change is the one property the files themselves keep.
		/// </summary>
		private static void SetMetaInfo(string file, Dictionary<string, string> metaInfo)
		{
			if (metaInfo.TryGetValue("vti_timelastmodified", out string value)
			    && DateTime.TryParseExact(value.Replace(" -0000", ""), TimeFormat, CultureInfo.InvariantCulture,
				    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime time))
				File.SetLastWriteTimeUtc(file, time);
		}

		/// <summary>
		/// A file of a library with versioning goes into its history before it is written again.
		/// </summary>
		private static void KeepVersion(ServerRequest request, string path, string file)
		{
			var web = request.LoadWeb();
			if (File.Exists(file) && web.Lists.Any(l => l.EnableVersioning && path.TrimStart('/').StartsWith(l.Url + "/", StringComparison.OrdinalIgnoreCase)))
				FileVersions.Keep(web, path, file);
		}

		private static string FilePath(ServerRequest request, string webRelativePath)
		{
			var segments = webRelativePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (segments.Length == 0 || segments.Contains(".."))
				throw new RpcException(400, $"'{webRelativePath}' is not a path in this web.");
			return Path.Combine(request.WebFolder, "_files", Path.Combine(segments));
		}

		private static string ExistingFile(ServerRequest request, string webRelativePath)
		{
			string file = FilePath(request, webRelativePath);
			return File.Exists(file) ? file : throw new RpcException(404, $"There is no file with URL '{webRelativePath}' in this web.");
		}

		private static void Reply(ServerRequest request, string method, params string[] lines)
		{
			request.Reply(200, "text/html; charset=utf-8", Packet(method, lines));
		}

		private static string Packet(string method, params string[] lines)
		{
			return "<html><head><title>vermeer RPC packet</title></head>\n<body>\n<p>method=" + method + "\n"
				+ string.Join("\n", lines) + "\n</body>\n</html>";
		}

		private static string Time(DateTime utc)
		{
			return utc.ToString(TimeFormat, CultureInfo.InvariantCulture) + " -0000";
		}

		private sealed class RpcException : Exception
		{
			public RpcException(int status, string message) : base(message)
			{
				Status = status;
			}

			public int Status { get; }
		}
	}
}
