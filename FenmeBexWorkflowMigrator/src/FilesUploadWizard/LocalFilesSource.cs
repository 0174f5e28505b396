using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenmeBex.WorkflowManagement.Lists;

namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
	public enum EnumSubfolders
	{
		/// <summary>Files and folders, keeping the structure.</summary>
		AllFoldersAndFiles,
		/// <summary>The files of every folder, into one folder.</summary>
		AllFolders,
		/// <summary>The files of the folder itself.</summary>
		RootFolder
	}

	/// <summary>
	/// A local file with its earlier versions, or a folder (no <see cref="FileInfo"/>).
	/// </summary>
	public class LocalFileOrFolder
	{
		/// <summary>
		/// The path below the source folder, with '/'.
		/// </summary>
		public string RelativePath { get; internal set; }

		public FileInfo FileInfo { get; internal set; }

		public long Size => this.FileInfo?.Length ?? 0;

		/// <summary>
		/// Oldest first.
		/// </summary>
		public IList<FileInfo> Versions { get; internal set; } = new FileInfo[0];
	}

	/// <summary>
	/// The files to upload: a folder's, or those of a list of paths. With <see cref="ParseVersionHistory"/>,
	/// "Name (v1.0).ext" beside "Name.ext" is an earlier version of it, as a download with history saves it.
	/// </summary>
	public class LocalFilesSource : IEnumerable<LocalFileOrFolder>
	{
		private string folder;
		private EnumSubfolders mode;
		private string[] files = new string[0];

		public bool ParseVersionHistory { get; set; }

		public string SourceString => this.folder ?? string.Join(";", this.files);

		public string SuggestedDocLibTitle => this.folder ?? Path.GetDirectoryName(this.files.FirstOrDefault() ?? "");

		public int FilesCount => this.Count(f => f.FileInfo != null);

		public void SetFolder(string path, EnumSubfolders mode)
		{
			this.folder = path.TrimEnd(Path.DirectorySeparatorChar);
			this.mode = mode;
		}

		public void SetFiles(string pathsSeparatedBySemicolon)
		{
			this.folder = null;
			this.files = pathsSeparatedBySemicolon.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray();
		}

		public IEnumerator<LocalFileOrFolder> GetEnumerator()
		{
			return (this.folder == null
				? this.Files(this.files.Select(f => new FileInfo(f)).Select(f => f.Exists ? f : throw new FileNotFoundException("No such file.", f.FullName)), "")
				: this.Walk(new DirectoryInfo(this.folder), "")).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		private IEnumerable<LocalFileOrFolder> Walk(DirectoryInfo directory, string path)
		{
			foreach (var file in this.Files(directory.GetFiles().OrderBy(f => f.Name, StringComparer.Ordinal), path))
				yield return file;
			if (this.mode == EnumSubfolders.RootFolder)
				yield break;
			foreach (var subfolder in directory.GetDirectories().OrderBy(d => d.Name, StringComparer.Ordinal))
			{
				string subpath = this.mode == EnumSubfolders.AllFolders ? "" : path + subfolder.Name + "/";
				if (this.mode == EnumSubfolders.AllFoldersAndFiles)
					yield return new LocalFileOrFolder { RelativePath = subpath.TrimEnd('/') };
				foreach (var entry in this.Walk(subfolder, subpath))
					yield return entry;
			}
		}

		private IEnumerable<LocalFileOrFolder> Files(IEnumerable<FileInfo> all, string path)
		{
			var files = all.ToList();
			var names = new HashSet<string>(files.Select(f => f.FullName), StringComparer.OrdinalIgnoreCase);
			var entries = files.Select(f =>
			{
				string current = null, label = null;
				bool version = this.ParseVersionHistory && DocumentVersionNames.TryParse(f.Name, out current, out label)
					&& names.Contains(Path.Combine(f.DirectoryName, current));
				return new { File = f, VersionOf = version ? Path.Combine(f.DirectoryName, current) : null, Label = version ? Version.Parse(label) : null };
			}).ToList();
			return entries.Where(e => e.VersionOf == null).Select(e => new LocalFileOrFolder
			{
				RelativePath = path + e.File.Name,
				FileInfo = e.File,
				Versions = entries.Where(v => e.File.FullName.Equals(v.VersionOf, StringComparison.OrdinalIgnoreCase)).OrderBy(v => v.Label).Select(v => v.File).ToList(),
			});
		}
	}

	/// <summary>
	/// The local files as the library's items below a server-relative folder URL.
	/// </summary>
	public class FileItemSource : IDocumentItemSource
	{
		private readonly LocalFilesSource source;
		private readonly string destination;

		public FileItemSource(LocalFilesSource source, string destinationServerRelativeUrl)
		{
			this.source = source;
			this.destination = destinationServerRelativeUrl.TrimEnd('/');
		}

		public IEnumerable<DocumentItem> GetItems()
		{
			return this.source.Select(f => f.FileInfo == null
				? new DocumentItem { TargetUrl = this.destination + "/" + f.RelativePath, Name = f.RelativePath, IsFolder = true }
				: new DocumentItem
				{
					TargetUrl = this.destination + "/" + f.RelativePath,
					Name = f.FileInfo.FullName,
					Modified = f.FileInfo.LastWriteTimeUtc,
					Size = f.Size,
					Open = f.FileInfo.OpenRead,
					Versions = f.Versions.Select(v => new DocumentItem { Name = v.FullName, Modified = v.LastWriteTimeUtc, Size = v.Length, Open = v.OpenRead }).ToList(),
				});
		}
	}
}
