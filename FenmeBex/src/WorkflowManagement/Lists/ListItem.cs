using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using SP = Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// A SharePoint list or document library, read from a site or from a package.
	/// </summary>
	public partial class ListItem : MigrationItem
	{
		private const string PackageFile = "list.json";

		// A site's list keeps only its properties and reads the rest when it is saved or uploaded.
		private readonly ListData data;
		private readonly PackageFolder package;

		internal ListItem(ClientContextEx context, ListData data)
		{
			this.Context = context;
			this.data = data;
			this.Id = data.Id;
			this.Title = data.Title;
			this.ItemCount = data.ItemCount;
			this.SourcePath = data.SourceAbsoluteUrl;
			this.ItemSourceDisplayName = context?.Url;
		}

		private ListItem(PackageFolder package, ListData data)
			: this((ClientContextEx)null, data)
		{
			this.package = package;
			this.SourcePath = this.ItemSourceDisplayName = package.PackagePath;
		}

		public ListType Type => this.data.Type;

		public string Description => this.data.Description;

		public bool Hidden => this.data.Hidden;

		/// <summary>
		/// The items of the list; an upload into the list sets it to the number of files it brings.
		/// </summary>
		public int ItemCount { get; set; }

		public DateTime TimeLastModified => this.data.TimeLastModified;

		/// <summary>
		/// The server-relative URL of the list's root folder.
		/// </summary>
		public string ServerRelativeUrl => this.data.ServerRelativeUrl;

		public string SourceAbsoluteUrl => this.data.SourceAbsoluteUrl;

		/// <summary>
		/// The site or the package file the list comes from.
		/// </summary>
		public string ItemSourceDisplayName { get; }

		/// <summary>
		/// The titles of the lists that the list's lookup columns look up.
		/// </summary>
		public IEnumerable<string> LookupListNames => this.data.LookupListNames;

		/// <summary>
		/// The items with their files; a library's folders have none.
		/// </summary>
		public IEnumerable<ListItemData> Items => this.Content().Items.Select(i => new ListItemData
		{
			FileRef = this.ServerRelativeUrl + "/" + (i.Path ?? i.Id + "_.000"),
			File = i.Path == null || i.IsFolder ? null : new ListItemFile(() => this.OpenFile(i.Path, null)),
			FileSystemObjectType = i.IsFolder ? SP.FileSystemObjectType.Folder : SP.FileSystemObjectType.File,
		});

		/// <summary>
		/// Raised when a file or attachment cannot be read from the source; the handler answers.
		/// </summary>
		public event EventHandler<FileUploadFailedEventArgs> FileSaveFailed;

		public event EventHandler<UpdateProgressEventArgs> SerializeProgress;

		/// <summary>
		/// Creates an empty list or library on the site.
		/// </summary>
		public static void CreateList(ClientContextEx context, string title, SP.ListTemplateType template)
		{
			context.Execute(() => context.Web.Lists.Add(new SP.ListCreationInformation { Title = title, TemplateType = (int)template }));
		}

		/// <summary>
		/// Writes list.json, and the attachments, files and earlier file versions under "attachments/ID/",
		/// "files/" and "versions/PATH/LABEL". What cannot be read and is skipped is left out of list.json.
		/// </summary>
		internal override void SaveToPackage(PackageFolder folder)
		{
			this.OnSerializeProgress(0, string.Format("Reading the list '{0}'.", this.Title));
			var content = this.Content();
			var failures = new FileFailures(this, () => this.FileSaveFailed);
			foreach (var item in content.Items.ToArray())
			{
				item.Attachments = item.Attachments
					.Where(a => Copy(failures, a, () => this.OpenAttachment(item.Id, a), folder, "attachments/" + item.Id + "/" + a)).ToArray();
				if (item.Path == null || item.IsFolder)
					continue;
				item.Versions = item.Versions
					.Where(v => Copy(failures, item.Path, () => this.OpenFile(item.Path, v), folder, "versions/" + item.Path + "/" + v)).ToArray();
				if (!Copy(failures, item.Path, () => this.OpenFile(item.Path, null), folder, "files/" + item.Path))
					content.Items.Remove(item);
			}
			folder.WriteJson(PackageFile, content);
			this.SaveContentTypes(folder);
			this.OnSerializeProgress(100, string.Format("The list '{0}' has been saved with {1} items.", this.Title, content.Items.Count));
		}

		internal static ListItem LoadFromPackage(PackageFolder folder)
		{
			var item = new ListItem(folder, folder.ReadJson<ListData>(PackageFile));
			item.LoadContentTypes(folder);
			return item;
		}

		/// <summary>
		/// Everything the list holds: read from its site now, or kept in its package.
		/// </summary>
		internal ListData Content()
		{
			return this.package != null ? this.data : ListReader.Read(this.Context, this.Id);
		}

		internal Stream OpenFile(string path, string version)
		{
			return this.package != null
				? this.package.OpenRead(version == null ? "files/" + path : "versions/" + path + "/" + version)
				: ListReader.OpenFile(this.Context, this.ServerRelativeUrl + "/" + path, version);
		}

		private Stream OpenAttachment(int id, string name)
		{
			return this.package != null
				? this.package.OpenRead("attachments/" + id + "/" + name)
				: ListReader.OpenFile(this.Context, this.ServerRelativeUrl + "/Attachments/" + id + "/" + name);
		}

		private void OnSerializeProgress(int percent, string message)
		{
			this.SerializeProgress?.Invoke(this, new UpdateProgressEventArgs(percent, message));
		}

		private static bool Copy(FileFailures failures, string name, Func<Stream> open, PackageFolder folder, string path)
		{
			Stream source = null;
			if (!failures.Run(name, () => source = open()))
				return false;
			using (source)
			using (var target = folder.Create(path))
				source.CopyTo(target);
			return true;
		}
	}
}
