// The stand-in SharePoint server (these machines have no SharePoint): the web's own URL.
namespace SharePointServer.Handlers
{
	/// <summary>
	/// GET {web}: a small page with the web's title. OPTIONS {web}: the methods, and no forms sign-in
	/// headers (X-FORMS_BASED_AUTH_REQUIRED), as a site with Windows sign-in answers.
	/// </summary>
	internal static class WebPageHandler
	{
		public static void Handle(ServerRequest request)
		{
			switch (request.Http.Request.HttpMethod)
			{
				case "GET":
					string title = System.Security.SecurityElement.Escape(request.LoadWeb().Title);
					request.Reply(200, "text/html; charset=utf-8", $"<html><head><title>{title}</title></head><body><h1>{title}</h1></body></html>");
					break;
				case "OPTIONS":
					request.Http.Response.AddHeader("Allow", "GET, POST, OPTIONS");
					request.Reply(200, "text/plain", "");
					break;
				default:
					request.Reply(405, "text/plain", "Only GET and OPTIONS.");
					break;
			}
		}
	}
}
