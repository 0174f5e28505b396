// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	public partial class Web : ClientObject
	{
		internal Web(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public string Title => GetProperty<string>(nameof(Title));

		public string Description => GetProperty<string>(nameof(Description));

		public DateTime Created => GetProperty<DateTime>(nameof(Created));

		public string ServerRelativeUrl => GetProperty<string>(nameof(ServerRelativeUrl));

		public uint Language => GetProperty<uint>(nameof(Language));

		public User CurrentUser => GetChild(nameof(CurrentUser), (c, p) => new User(c, p));

		public WebCollection Webs => GetChild(nameof(Webs), (c, p) => new WebCollection(c, p));

		public ListCollection Lists => GetChild(nameof(Lists), (c, p) => new ListCollection(c, p));
	}
}
