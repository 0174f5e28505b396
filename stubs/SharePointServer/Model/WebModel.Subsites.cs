// The stand-in SharePoint server (these machines have no SharePoint): what a web's subsite listing reads.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace SharePointServer.Model
{
	internal sealed partial class WebModel
	{
		/// <summary>
		/// When the web's web.json or one of its files last changed.
		/// </summary>
		[JsonIgnore]
		public DateTime LastItemModifiedDate => (Directory.Exists(FilesFolder) ? Directory.GetFiles(FilesFolder, "*", SearchOption.AllDirectories) : new string[0])
			.Select(File.GetLastWriteTimeUtc).Concat(new[] { File.GetLastWriteTimeUtc(Path.Combine(Folder, "web.json")) }).Max();
	}
}
