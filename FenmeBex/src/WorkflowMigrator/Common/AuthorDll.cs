using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Caching;
using System.Text;
using System.Threading;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Utilities;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.SharePoint.Common;
using NLog;

namespace FenmeBex.WorkflowMigrator.Common
{
	/// <summary>
	/// AuthorDLL is the first solution of SharePoint to allow clients work with the contents of the site document libraries using HTTP POST requests. Specific way of using AuthorDLL is known as Front Page Transfer Protocol (FPTP). In this case files and folders are downloaded/uploaded as though they were admin methods. Note that older admin protocol versions take into consideration one binary parameter per call and files are downloaded/uploaded by chunks. Newer versions of the protocol allow simultaneous transfer of any number of parameters and stream data download/upload. The parameters bodies are form-urlencoded and the stream data is transferred in a binary form after the request header (i.e. separated by line breaks.) For details see description of FPTP by Microsoft http://msdn.microsoft.com/en-us/library/ee421741.aspx
	/// </summary>
	public static class AuthorDll
	{
		private static Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// 10485760 bytes is 10 MiB.
		/// </summary>
		public const int LongRequestSize = 10485760;
		/// <summary>
		/// Default version of author.dll in all SharePoint servers.
		/// </summary>
		public static readonly string DefaultServerVersion = "14.0.0.4762";
		private static readonly ObjectCache responseCache = new MemoryCache("7A98840B-8E59-4EEF-9119-F914FBD87E32");

		/// <summary>
		/// Request timeout in milliseconds.
		/// </summary>
		public static readonly int RequestTimeout = 10 * 60 * 1000;
		/// <summary>
		/// Request timeout, in milliseconds, for large transfers.
		/// </summary>
		public static readonly int LongRequestTimeout = 35 * 60 * 1000;

		/// <summary>
		/// 35840 bytes. Files smaller than this are buffered in memory after download.
		/// </summary>
		private static readonly long CacheSmallFileThreshold = 35 * 1024;
		private static readonly int MaxRetries = 3;

		private static bool enableResponseCache = true;

		/// <summary>
		/// Download stream from SharePoint server with the specified version.
		/// </summary>
		/// <param name="clientContext">ClientContext to use.</param>
		/// <param name="fileServerRelativeUrl">File server relative url.</param>
		/// <param name="fileVersion">File version, like 1.0, 1.1, 2.0 etc.</param>
		/// <returns></returns>
		public static Stream GetDocumentWithSize(ClientContextEx clientContext, string fileServerRelativeUrl, out long? length, string fileVersion = null)
		{
			// Only WebException is retried. Waits are 1500 ms after the first failure and 2500 ms
			// after the second. The third failure is rethrown. Other exceptions pass straight
			// through.
			for (int retry = 1; retry <= MaxRetries; retry++)
			{
				try
				{
					return GetDocumentWithSizeInternal(clientContext, fileServerRelativeUrl, out length, fileVersion);
				}
				catch (WebException)
				{
					if (retry >= MaxRetries)
						throw;

					Thread.Sleep(500 + retry * 1000);
				}
			}

			// Reached only if MaxRetries is less than 1.
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Download stream from SharePoint server with the specified version.
		/// </summary>
		/// <param name="clientContext">ClientContext to use.</param>
		/// <param name="fileServerRelativeUrl">File server relative url.</param>
		/// <param name="fileVersion">File version, like 1.0, 1.1, 2.0 etc.</param>
		/// <returns></returns>
		/// <param name="length"></param>
		public static Stream GetDocumentWithSizeInternal(ClientContextEx clientContext, string fileServerRelativeUrl, out long? length, string fileVersion = null)
		{
			string containerSiteUrl;
			int serverMajor;
			int serverBuild;
			string siteRelativeUrl;
			// Values of the shared context are read under a lock on it, as everywhere in this
			// class.
			lock (clientContext)
			{
				containerSiteUrl = clientContext.Web.ServerRelativeUrl;
				siteRelativeUrl = Helpers.ConvertToSiteRelativeUrl(clientContext, fileServerRelativeUrl);
				serverMajor = clientContext.ServerVersion.Major;
				serverBuild = clientContext.ServerVersion.Build;
			}

			StringBuilder requestHeader = new StringBuilder();
			requestHeader.AppendFormat("method=get document:{0}.0.0.{1}", serverMajor, serverBuild);
			requestHeader.Append("&service_name=" + containerSiteUrl);
			requestHeader.Append("&document_name=");
			requestHeader.Append(UrlEncode(siteRelativeUrl.TrimStart('/')));
			requestHeader.Append("&old_theme_html=false&force=false&get_option=none&timeout=0");
			if (!string.IsNullOrEmpty(fileVersion))
			{
				// The version gets a "V" prefix, so "1.0" is sent as "V1.0".
				requestHeader.Append("&doc_version=V");
				requestHeader.Append(fileVersion);
			}

			HttpWebRequest request = null;
			using (MemoryStream requestBodyAndHeaderStream = new MemoryStream(Encoding.UTF8.GetBytes(requestHeader.ToString())))
			{
				request = CreateRequest(clientContext, requestBodyAndHeaderStream, null, 0);
				// Set after CreateRequest, because this request body is small and would otherwise
				// keep the 10-minute default.
				request.Timeout = LongRequestTimeout;
			}
			string html;
			var response = GetResponse(request, fileServerRelativeUrl, out html);

			Dictionary<string, string> metaInfo = ParseHtml(html);

			length = null;
			string vtiFileSize;
			// vti_filesize is expected as two characters, a '|', then the size. For example,
			// "ab|2048" gives 2048. Any other shape leaves length null.
			if (metaInfo.TryGetValue("vti_filesize", out vtiFileSize) && vtiFileSize.Length > 3 && vtiFileSize[2] == '|')
			{
				long size = long.Parse(metaInfo["vti_filesize"].Substring(3));
				length = size;
				// Files of 1 to 35839 bytes are copied into memory, and the network response is
				// disposed at once. Empty or larger files keep the network stream.
				if (size > 0 && size < CacheSmallFileThreshold)
				{
					MemoryStream memStream = new MemoryStream((int)size);
					response.CopyTo(memStream);
					response.Dispose();
					memStream.Position = 0;
					response = memStream;

					// A short read is only logged. The buffered, possibly shorter, stream is still
					// returned.
					if (memStream.Length != size)
						logger.Error($"Stream size mismatch for '{fileServerRelativeUrl}'. Size={memStream.Length}, expected={size}");
				}
			}
			return response;
		}

		public static void PutDocument(ClientContextEx clientContext, string targetFileServerRelativeUrl,
			Stream content, long contentSize, MetaInfoDictionary metaInfo, Action<int> reportProgress)
		{
			PutDocument(clientContext, targetFileServerRelativeUrl, content, contentSize, true, null, metaInfo, reportProgress);
		}

		/// <summary>
		/// Uploads document on the SharePoint server.
		/// </summary>
		/// <param name="clientContext">ClientContext to use.</param>
		/// <param name="targetFileServerRelativeUrl">Relative url of the target document plus filename. For example: /MyLibrary//MyFile.txt</param>
		/// <param name="content">Content to upload.</param>
		/// <param name="isOverwrite">True to overwrite the exising doucment.</param>
		/// <param name="comments">Check-in comment which will be seen in version history.</param>
		public static void PutDocument(ClientContextEx clientContext, string targetFileServerRelativeUrl,
			Stream content, long contentSize, bool isOverwrite = true, string comments = null,
			MetaInfoDictionary metaInfo = null, Action<int> reportProgress = null)
		{
			// Uploads larger than int.MaxValue bytes (2147483647) are refused on server major
			// versions up to 15.
			if (clientContext.ServerVersion.Major <= 15 && contentSize > int.MaxValue)
				throw new InvalidOperationException("You cannot upload files larger than 2GB.");

			if (comments == null)
				comments = "";

			string containerSiteUrl = string.Empty;
			lock (clientContext)
			{
				containerSiteUrl = clientContext.Web.ServerRelativeUrl;
				targetFileServerRelativeUrl = Helpers.ConvertToSiteRelativeUrl(clientContext, targetFileServerRelativeUrl);
			}

			StringBuilder requestHeader = new StringBuilder();
			requestHeader.AppendFormat("method=put document:{0}.0.0.{1}", clientContext.ServerVersion.Major, clientContext.ServerVersion.Build);
			requestHeader.Append("&service_name=" + containerSiteUrl);
			requestHeader.Append("&document=[document_name=");
			requestHeader.Append(UrlEncode(targetFileServerRelativeUrl.TrimStart('/')));
			requestHeader.AppendFormat(";meta_info=[{0}]", GetMetaInfo(clientContext, metaInfo));
			requestHeader.Append("]");
			requestHeader.AppendFormat("&put_option={0}&comment={1}&keep_checked_out=false", isOverwrite ? "overwrite" : "edit",
				UrlEncode(comments));
			lock (clientContext)
			{
				Utility.FormatDateTime(clientContext, clientContext.Web, DateTime.Now, DateTimeFormat.ISO8601);
			}

			HttpWebRequest request = null;
			using (MemoryStream requestBodyAndHeaderStream = new MemoryStream())
			{
				byte[] requestHeaderBytes = Encoding.UTF8.GetBytes(requestHeader.ToString());
				requestBodyAndHeaderStream.Write(requestHeaderBytes, 0, requestHeaderBytes.Length);
				// The line break separates the form-encoded parameters from the binary file
				// content that CreateRequest appends.
				requestBodyAndHeaderStream.WriteByte((byte)'\n');

				requestBodyAndHeaderStream.Position = 0;
				request = CreateRequest(clientContext, requestBodyAndHeaderStream, content, contentSize, reportProgress);
			}
			try
			{
				var stream = GetResponse(request, targetFileServerRelativeUrl);
				stream.Close();
				stream.Dispose();
			}
			catch (EndOfStreamException e)
			{
				if (!(e.Data.Contains("wasSucceeded") && (bool)e.Data["wasSucceeded"]))
					throw;
			}
			catch (System.IO.PathTooLongException e)
			{
				if (!(e.Data.Contains("wasSucceeded") && (bool)e.Data["wasSucceeded"]))
					throw;
			}
			catch (System.IO.IOException e)
			{
				if (!(e.Data.Contains("wasSucceeded") && (bool)e.Data["wasSucceeded"]))
					throw new RetriableContextException(e);
			}
		}

		/// <summary>
		/// Missing default entries are added to the caller's dictionary itself, so they remain
		/// there after the call. Output is "key|value;key|value". An empty dictionary yields an
		/// empty string.
		/// </summary>
		private static string GetMetaInfo(ClientContextEx clientContext, MetaInfoDictionary metaInfo, bool addProperties = true)
		{
			if (metaInfo == null)
				metaInfo = new MetaInfoDictionary();

			if (addProperties)
			{
				if (!metaInfo.ContainsKey(MetaInfoProperty.ModifiedBy))
					metaInfo.Add(MetaInfoProperty.ModifiedBy, MetaInfoProperty.FromString(clientContext.Web.CurrentUser.LoginName));
				if (!metaInfo.ContainsKey(MetaInfoProperty.Author))
					metaInfo.Add(MetaInfoProperty.Author, MetaInfoProperty.FromString(clientContext.Web.CurrentUser.LoginName));
				if (!metaInfo.ContainsKey(MetaInfoProperty.TimeLastModified))
					metaInfo.Add(MetaInfoProperty.TimeLastModified, MetaInfoProperty.FromDateTime(DateTime.Now));
				if (!metaInfo.ContainsKey(MetaInfoProperty.PrivateListExempt))
					metaInfo.Add(MetaInfoProperty.PrivateListExempt, MetaInfoProperty.FromString("true"));
			}

			StringBuilder metaInfoBuilder = new StringBuilder();
			foreach (var pair in metaInfo)
			{
				metaInfoBuilder.AppendFormat(";{0}|{1}", pair.Key, pair.Value);
			}

			return metaInfoBuilder.ToString().TrimStart(';');
		}

		/// <summary>
		/// Creates directory on the SharePoint server. It also creates Lists and Document Libraries.
		/// </summary>
		/// <param name="clientContext">ClientContext to use.</param>
		/// <param name="targetFolderSiteRelativeUrl">Relative url of the target directory. For example: /MyLibrary/MyFolder</param>
		public static void CreateUrlDirectory(ClientContextEx clientContext, string targetFolderSiteRelativeUrl)
		{
			string containerSiteUrl = clientContext.Web.ServerRelativeUrl;

			StringBuilder requestHeader = new StringBuilder();
			// The default version string is sent here, not the context's server version. The
			// folder URL is used as given, without conversion to site-relative form.
			requestHeader.AppendFormat("method=create url-directories:{0}", DefaultServerVersion);
			requestHeader.Append("&service_name=" + containerSiteUrl);
			requestHeader.Append("&urldirs=[[url=");
			requestHeader.Append(UrlEncode(targetFolderSiteRelativeUrl.TrimStart('/')));
			requestHeader.Append(";meta_info=[]]]");

			HttpWebRequest request = null;
			using (MemoryStream requestBodyAndHeaderStream = new MemoryStream())
			{
				byte[] requestHeaderBytes = Encoding.UTF8.GetBytes(requestHeader.ToString());
				requestBodyAndHeaderStream.Write(requestHeaderBytes, 0, requestHeaderBytes.Length);
				requestBodyAndHeaderStream.Position = 0;

				request = CreateRequest(clientContext, requestBodyAndHeaderStream, null, 0);
			}
			try
			{
				var stream = GetResponse(request, targetFolderSiteRelativeUrl);
				stream.Close();
				stream.Dispose();
			}
			catch (EndOfStreamException e)
			{
				// Only an EndOfStreamException flagged wasSucceeded=true is swallowed. Any server
				// error from GoToContent propagates.
				if (!(e.Data.Contains("wasSucceeded") && (bool)e.Data["wasSucceeded"]))
					throw;
			}
		}

		public static void CheckoutDocument(ClientContextEx clientContext, string targetFileSiteRelativeUrl)
		{
			string containerSiteUrl = clientContext.Web.ServerRelativeUrl;

			StringBuilder requestHeader = new StringBuilder();
			// The file URL is used as given, without conversion to site-relative form.
			requestHeader.AppendFormat("method=checkout document:{0}", DefaultServerVersion);
			requestHeader.Append("&service_name=" + containerSiteUrl);
			requestHeader.Append("&document_name=");
			requestHeader.Append(UrlEncode(targetFileSiteRelativeUrl.TrimStart('/')));
			requestHeader.Append("&force=0&timeout=0");

			HttpWebRequest request = null;
			using (MemoryStream requestBodyAndHeaderStream = new MemoryStream())
			{
				byte[] requestHeaderBytes = Encoding.UTF8.GetBytes(requestHeader.ToString());
				requestBodyAndHeaderStream.Write(requestHeaderBytes, 0, requestHeaderBytes.Length);
				requestBodyAndHeaderStream.Position = 0;

				request = CreateRequest(clientContext, requestBodyAndHeaderStream, null, 0);
			}
			try
			{
				var stream = GetResponse(request, targetFileSiteRelativeUrl);
				stream.Close();
				stream.Dispose();
			}
			catch (EndOfStreamException e)
			{
				if (!(e.Data.Contains("wasSucceeded") && (bool)e.Data["wasSucceeded"]))
					throw;
			}
		}

		public static void SetMetaInfo(ClientContextEx clientContext, string fileServerRelativeUrl, MetaInfoDictionary metaInfo)
		{
			string containerSiteUrl = clientContext.Web.ServerRelativeUrl;
			fileServerRelativeUrl = Helpers.ConvertToSiteRelativeUrl(clientContext, fileServerRelativeUrl);

			StringBuilder requestHeader = new StringBuilder();
			requestHeader.AppendFormat("method=setDocsMetaInfo:{0}.0.0.{1}", clientContext.ServerVersion.Major, clientContext.ServerVersion.Build);
			requestHeader.Append("&service_name=" + containerSiteUrl);
			requestHeader.Append("&url_list=[");
			requestHeader.Append(UrlEncode(fileServerRelativeUrl.TrimStart('/')));
			requestHeader.Append("]&metaInfoList=[[");

			// Default properties are not added, so only the caller's entries are sent.
			requestHeader.Append(GetMetaInfo(clientContext, metaInfo, false));
			requestHeader.Append("]]");
			requestHeader.Append("&listLinkInfo=false&errorFlags=StopOnFirst&listFiles=false&validateWelcomeNames=false");

			HttpWebRequest request;
			using (MemoryStream requestBodyAndHeaderStream =
				new MemoryStream(Encoding.UTF8.GetBytes(requestHeader.ToString())))
			{
				request = CreateRequest(clientContext, requestBodyAndHeaderStream, null, 0);
			}

			// The body is not parsed, so msg and status lines in it are not turned into
			// exceptions. Only a non-OK HTTP status throws.
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			{
				if (response.StatusCode != HttpStatusCode.OK)
					throw new WebException(string.Format("Error sending request, code {0}.", response.StatusCode));
			}
		}

		public static long GetFileSize(ClientContextEx clientContext, string fileServerRelativeUrl)
		{
			string containerSiteUrl = clientContext.Web.ServerRelativeUrl;
			fileServerRelativeUrl = Helpers.ConvertToSiteRelativeUrl(clientContext, fileServerRelativeUrl);

			StringBuilder requestHeader = new StringBuilder();
			requestHeader.AppendFormat("method=getDocsMetaInfo:{0}.0.0.{1}", clientContext.ServerVersion.Major, clientContext.ServerVersion.Build);
			requestHeader.Append("&service_name=" + containerSiteUrl);
			requestHeader.Append("&url_list=[");
			requestHeader.Append(UrlEncode(fileServerRelativeUrl.TrimStart('/')));
			requestHeader.Append("]&listHiddenDocs=true&listLinkInfo=false");

			HttpWebRequest request = null;
			using (MemoryStream requestBodyAndHeaderStream =
				new MemoryStream(Encoding.UTF8.GetBytes(requestHeader.ToString())))
			{
				request = CreateRequest(clientContext, requestBodyAndHeaderStream, null, 0);
			}

			string html;
			GetResponse(request, fileServerRelativeUrl, out html).Close();

			Dictionary<string, string> metaInfo = ParseHtml(html);
			string vtiFileSize;
			if (metaInfo.TryGetValue("vti_filesize", out vtiFileSize) && vtiFileSize.Length > 3 && vtiFileSize[2] == '|')
				return long.Parse(metaInfo["vti_filesize"].Substring(3));
			else
				throw new Exception("Could not get file size from the getDocsMetaInfo response." + Environment.NewLine + html);
		}

		// The response to the "get doc" request should be in following format:
		//		c:0
		//		<html>
		//		<head><title>author</title></head>
		//		<body>
		//		<p>message=successfully retrieved document ...
		//		<p>response=[results=[schema=[timeLastModified|dateTime;...]]]
		//		<p>internal=...
		//
		//		Only the first and the 5th lines are interesting for us. 
		//		After the first line, there follows the "\r\n" series of bytes. Correct ansi version of the document follows.
		private static Dictionary<string, string> ParseHtml(string html)
		{
			// Keys compare case-insensitively. A key appearing twice makes Add throw
			// ArgumentException.
			Dictionary<string, string> metaInfo = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			using (StringReader sr = new StringReader(html))
			{
				string line = null;
				bool metaInfoFound = false;
				while ((line = sr.ReadLine()) != null)
				{
					if (!metaInfoFound && line.EqualsNoCase("<li>meta_info="))
					{
						metaInfoFound = true;
						continue;
					}
					// Parsing stops at the first "</ul>" after meta_info, so later lists are
					// ignored.
					if (metaInfoFound && line.EqualsNoCase("</ul>"))
						break;

					// A meta_info entry is a key line followed by a value line. A value without
					// "<li>" or without a '|' after its first character is skipped, together with
					// its key.
					if (metaInfoFound && line.StartsWith("<li>", StringComparison.OrdinalIgnoreCase))
					{
						string key = line.Substring("<li>".Length);
						string value = sr.ReadLine();
						if (value.StartsWith("<li>", StringComparison.OrdinalIgnoreCase) && value.IndexOf('|') > 0)
						{
							value = value.Substring("<li>".Length);

							metaInfo.Add(key, value);
						}
					}
				}
			}

			return metaInfo;
		}

		/// <summary>
		/// Need to create new public method to facilitate client calls getting Request object with CookieContainer marked by the Provided Context object.
		/// </summary>
		/// <param name="clientContext">Web ClientContext object for Web/Site that will be used to administer this request.</param>
		/// <param name="header">request header with params</param>
		/// <param name="content">The file content to upload</param>
		/// <returns>Returns Request HTTPS Request object that contains the pre-created CookieContainer contianing the appropriate SharePoint Session ID cookies based off the provided Context object.</returns>
		private static HttpWebRequest CreateRequest(ClientContextEx clientContext, Stream header, Stream content, long contentSize,
			Action<int> reportProgress = null)
		{
			//Setup the Request
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create($"{clientContext.Url.TrimEnd('/')}/_vti_bin/_vti_aut/author.dll");
			request.Proxy = WebRequest.GetSystemWebProxy();
			request.Method = "POST"; //Needs to be set to POST!
			request.Headers.Add("X-Vermeer-Content-Type: application/x-www-form-urlencoded");
			request.Headers.Add("Accept-Language: en-us, en;q=0.1");
			request.Headers.Add("Accept-encoding: gzip, deflate");
			request.Headers.Add("X-FORMS_BASED_AUTH_ACCEPTED", "f");
			request.ContentType = "application/x-www-form-urlencoded";
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			request.ImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Impersonation;
			request.Timeout = RequestTimeout;
			// Above 52428800 bytes (50 MiB) the body is streamed instead of buffered in memory.
			// This requires ContentLength to be set before GetRequestStream, which is done below.
			if (contentSize > 50 * 1024 * 1024)
				request.AllowWriteStreamBuffering = false;

			lock (clientContext)
			{
				// Explicit credentials win over cookies. Cookies are copied into a new container
				// per request. With neither, the process identity is used.
				if (clientContext.Credentials != null)
				{
					request.Credentials = clientContext.Credentials;
				}
				else if (clientContext.Cookies != null)
				{
					request.CookieContainer = new CookieContainer();
					foreach (Cookie cookie in clientContext.Cookies)
						request.CookieContainer.Add(cookie);
				}
				else
					request.UseDefaultCredentials = true;
			}


			// The whole body (header, then content) is written here before returning. Callers may
			// therefore dispose the header stream as soon as this returns. The header must be
			// positioned at 0.
			if (content != null || header != null)
			{
				long contentLength = 0;
				if (header != null)
					contentLength += header.Length;
				if (content != null)
				{
					// For a non-seekable content stream, the caller's contentSize is trusted as
					// its length. A wrong value shows up as a mismatch after copying.
					if (content.CanSeek)
						contentLength += content.Length;
					else
						contentLength += contentSize;
				}

				if (!request.SendChunked)
					request.ContentLength = contentLength;

				Action<long> reportRequestStreamProgress = copied =>
				{
					if (reportProgress != null)
					{
						// Percent counts header bytes too. Example: header 200, content 1000,
						// copied 500 gives (700 / 1200) * 100 = 58.
						int percent = contentLength != 0 ? (int)((float)(copied + header.Length) / contentLength * 100) : 0;
						reportProgress(percent);
					}
				};

				Stream requestStream = request.GetRequestStream();
				long requestBytesWritten = 0;
				long headerBytesWritten = 0;
				if (header != null)
				{
					header.CopyTo(requestStream);
					headerBytesWritten = header.Length;
					requestBytesWritten += headerBytesWritten;
				}
				if (content != null)
					requestBytesWritten += content.CopyToPiped(requestStream, reportRequestStreamProgress, 32768);
				reportRequestStreamProgress(requestBytesWritten - headerBytesWritten);

				if (!request.SendChunked && contentLength != requestBytesWritten)
					throw new RetriableContextException(new IOException($"Request stream size does not match the number of bytes written. Request={request.ContentLength}, copied={requestBytesWritten}, CanSeek={content.CanSeek}, headerSize={header.Length}, headerCopied={headerBytesWritten}, contentSize={contentSize}."));

				requestStream.Close();
			}

			// Checked after the body is written. Bodies over 10485760 bytes (10 MiB) get the
			// 35-minute timeout.
			if (request.ContentLength > LongRequestSize)
				request.Timeout = LongRequestTimeout;
			return request;
		}

		private static Stream GetResponse(HttpWebRequest request, string url)
		{
			return GetResponse(request, url, out _);
		}

		/// <summary>
		/// Reads the author header up to "&lt;/html&gt;" and leaves the returned stream at the
		/// first byte of document content. On any failure the response is closed here. On success
		/// the response belongs to the returned ResponseReadStream, which the caller must dispose.
		/// </summary>
		private static Stream GetResponse(HttpWebRequest request, string url, out string html)
		{
			HttpWebResponse response = (HttpWebResponse)request.GetResponse();
			try
			{
				if (response.StatusCode != HttpStatusCode.OK)
					throw new WebException($"Error sending request, code {response.StatusCode}.");

				Stream responseStream = response.GetResponseStream();
				Encoding enc = Encoding.UTF8;
				try
				{
					// GetEncoding throws for an empty or unknown charset name. UTF-8 is then kept.
					enc = Encoding.GetEncoding(response.CharacterSet);
				}
				catch
				{
				}
				html = GoToContent(responseStream, enc, url);
				return new ResponseReadStream(responseStream, response, true);
			}
			catch (Exception)
			{
				response.Close();
				throw;
			}
		}

		public static string GoToContent(Stream stream, Encoding enc, string sourceUrl)
		{

			StringBuilder html = new StringBuilder();

			bool wasSuccessful = false;
			try
			{
				// Reads one character at a time until the text so far ends with "</html>". This
				// stops exactly at the end of the header, so binary document bytes after it are
				// not consumed. The reader does not close the stream, so the content stays
				// readable.
				using (NoCloseBinaryReader reader = new NoCloseBinaryReader(stream, enc))
				{
					while (!html.ToString().EndsWith("</html>", StringComparison.OrdinalIgnoreCase))
					{
						html.Append(reader.ReadChar());
					}

					using (StringReader strReader = new StringReader(html.ToString()))
					{
						string line;
						int status = 0;
						while ((line = strReader.ReadLine()) != null)
						{
							// Once a success line is seen, later msg and status lines are ignored,
							// so a success response never throws here.
							if (line.StartsWith("<p>message=successfully retrieved document", StringComparison.CurrentCultureIgnoreCase)
								|| line.StartsWith("<p>message=successfully put document", StringComparison.CurrentCultureIgnoreCase))
							{
								wasSuccessful = true;
							}
							else if (line.StartsWith("<li>msg=", StringComparison.CurrentCultureIgnoreCase) && !wasSuccessful)
							{
								var message = line.Length > "<li>msg=".Length ? line.Substring("<li>msg=".Length) : line;
								var ex = new AuthorDllServerException($"{message}. Code={status}, url={sourceUrl}.", status, sourceUrl);
								// A save conflict is retryable whatever the status code is.
								if (message.StartsWith("Save Conflict", StringComparison.OrdinalIgnoreCase))
								{
									throw new RetriableContextException(ex);
								}
								// The status code comes from a "<li>status=" line seen earlier in
								// the text. If no such line came before the msg line, the code is
								// 0 and the plain AuthorDllServerException is thrown.
								switch (status)
								{
									case 327754:
									case 589954:
										throw new RetriableContextException(ex);
									case 327818:
										throw new PathTooLongException("The specified file or path length is too long. " + message, ex);
								}
								throw ex;
							}
							else if (line.StartsWith("<li>status=", StringComparison.CurrentCultureIgnoreCase) && !wasSuccessful)
							{
								var statusText = line.Length > "<li>status=".Length ? line.Substring("<li>status=".Length) : line;
								if (int.TryParse(statusText, out var result))
									status = result;
							}
						}
					}


					// Only responses without an error are cached, keyed by the url argument.
					AddResponseToCache(sourceUrl, html.ToString());
					return html.ToString();
				}
			}
			catch (EndOfStreamException e)
			{
				// Raised when the stream ends before "</html>". The partial header is kept in the
				// message for diagnosis. PutDocument, CreateUrlDirectory and CheckoutDocument
				// catch this type.
				throw new EndOfStreamException("Invalid web response, " + html.ToString(), e);
			}
		}

		private static void AddResponseToCache(string url, string html)
		{
			if (!enableResponseCache)
				return;
			// The sliding 30-second expiry restarts on each Set for the same URL.
			responseCache.Set(new CacheItem(url, html), new CacheItemPolicy { SlidingExpiration = TimeSpan.FromSeconds(30) });
		}

		public static string GetCachedResponse(string url)
		{
			// Returns an empty string when the URL was never cached or has expired.
			return (string)responseCache.Get(url) ?? String.Empty;
		}

		/// <summary>
		/// Encodes URL the same manner as MSWord client does, 
		/// using real unicode encoding instead of %uXXXX method used in the Chrome browser.
		/// </summary>
		/// <param name="url">URL to encode. Should be encoded file url part- file path with folder names but without domain or protocol names.</param>
		/// <returns>Encoded url.</returns>
		public static string UrlEncode(string url)
		{
			return UrlEncoder.UrlEncode(url);
		}
	}
}
