// The stand-in SharePoint server (these machines have no SharePoint): the subfolders and item count of a
// folder (Folder), read from the web's _files tree.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SharePointServer.Model
{
	internal sealed partial class FolderModel : IModelItem
	{
		/// <summary>
		/// Made from the URL, so that a folder of a loaded collection can be asked for again.
		/// </summary>
		public Guid Id
		{
			get
			{
				using (var md5 = MD5.Create())
					return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(ServerRelativeUrl.ToLowerInvariant())));
			}
		}

		/// <summary>
		/// The files and folders directly in the folder.
		/// </summary>
		public int ItemCount => Directory.Exists(LocalPath) ? Directory.GetFileSystemEntries(LocalPath).Length : 0;

		public ModelCollection<FolderModel> Folders => new ModelCollection<FolderModel>(
			(Directory.Exists(LocalPath) ? Directory.GetDirectories(LocalPath) : new string[0]).OrderBy(d => d, StringComparer.Ordinal)
				.Select(d => new FolderModel(Path.GetFileName(d), ServerRelativeUrl + "/" + Path.GetFileName(d)) { Web = Web }));

		internal WebModel Web { get; set; }

		private string LocalPath => Path.Combine(Web.FilesFolder, ServerRelativeUrl.Substring(Web.ServerRelativeUrl.TrimEnd('/').Length).TrimStart('/'));
	}
}
