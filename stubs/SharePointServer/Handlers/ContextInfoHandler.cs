// The stand-in SharePoint server (these machines have no SharePoint): the REST context information.
using Newtonsoft.Json.Linq;

namespace SharePointServer.Handlers
{
	/// <summary>
	/// POST {web}/_api/contextinfo (any body and content type): the web's full URL and a form digest,
	/// in the verbose JSON shape {"d": {"GetContextWebInformation": {...}}}.
	/// </summary>
	internal static class ContextInfoHandler
	{
		public static void Handle(ServerRequest request)
		{
			request.ReplyJson(new JObject
			{
				["d"] = new JObject
				{
					["GetContextWebInformation"] = new JObject
					{
						["WebFullUrl"] = request.Authority + request.WebUrl,
						["FormDigestValue"] = SoapHandler.NewFormDigest(),
						["FormDigestTimeoutSeconds"] = SoapHandler.FormDigestTimeoutSeconds,
						["LibraryVersion"] = request.Farm.Config.LibraryVersion,
					}
				}
			});
		}
	}
}
