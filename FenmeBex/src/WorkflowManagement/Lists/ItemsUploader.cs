/*
 * Upload loads the library and all of its items in one request, then walks the source's items.
 * Folders go to MakeFolder, and each file goes through FileFailures to Put, which settles a name
 * clash by ExistingAction, makes the parent folders, and sends the file through AuthorDll. Two
 * collections are shared across the walk and grow as items are added, so later items see earlier
 * ones: existing maps file URLs to their items, and folders holds the URLs already known. The
 * options report progress and can stop the walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common;
using SP = Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// Puts folders and files into a library, making the folders they need; a file's earlier versions go
	/// first, oldest first, when the options copy versions.
	/// </summary>
	public class ItemsUploader
	{
		private readonly ListItem targetList;
		private readonly ListItemUploadOptions options;
		private readonly ListItemUploadVariables variables;

		public ItemsUploader(ListItem targetList, ListItemUploadOptions options, ListItemUploadVariables variables)
		{
			this.targetList = targetList;
			this.options = options;
			this.variables = variables;
			// Update has no case in Put's switch, so the file is put over the existing one with
			// the source's time.
			this.ExistingAction = MigrationItemAlreadyExists.Update;
		}

		/// <summary>
		/// For a file the library has: Update (a new version with the source's time), NoOverwrite (skip),
		/// Overwrite (the old file and its history are deleted first), OverwriteKeepProperties (a new version
		/// that keeps the old one's authors and time), Rename (a free name).
		/// </summary>
		public MigrationItemAlreadyExists ExistingAction { get; set; }

		public event EventHandler<FileUploadFailedEventArgs> FileUploadFailed;

		public void Upload(IDocumentItemSource source)
		{
			var context = this.options.TargetSiteContext;
			// A list held by the variables is reused; otherwise it is taken by targetList's Id.
			var list = this.variables?.TargetList ?? context.Web.Lists.GetById(this.targetList.Id);
			SP.ListItemCollection items = null;
			context.Execute(() =>
			{
				context.Load(context.Web);
				context.Load(context.Web.CurrentUser);
				context.Load(list, ListManager.ListProperties);
				context.Load(items = list.GetItems(SP.CamlQuery.CreateAllItemsQuery()));
			});
			string root = list.RootFolder.ServerRelativeUrl;
			var existing = items.ToDictionary(i => (string)i.FieldValues["FileRef"], StringComparer.OrdinalIgnoreCase);
			// Seeding the set with root stops MakeFolder's climb: for root /D and folder /D/X/Y,
			// it makes /D/X and then /D/X/Y.
			var folders = new HashSet<string>(existing.Keys, StringComparer.OrdinalIgnoreCase) { root };
			// The event is read at each failure, and one skip-all choice holds for the rest of the
			// run.
			var failures = new FileFailures(this, () => this.FileUploadFailed);
			int done = 0;
			foreach (var item in source.GetItems())
			{
				string url = item.TargetUrl.TrimEnd('/');
				if (item.IsFolder)
				{
					this.MakeFolder(url, folders);
					continue;
				}
				// Versioning is switched on once, before the first file whose versions are copied.
				if (this.options.IsCopyFileVersions && item.Versions.Count > 0 && !list.EnableVersioning)
				{
					list.EnableVersioning = true;
					context.Execute(() => list.Update());
				}
				// Folders are not counted. With 5 files done and an ItemCount of 20, progress is
				// 25; Max keeps an ItemCount of 0 from dividing by zero.
				this.options.OnUpdateProgress(done * 100 / Math.Max(this.targetList.ItemCount, 1), item.Name);
				// Put's URL, renamed perhaps, replaces url, so the map records it with no item and
				// later files clash with it.
				if (failures.Run(item.Name, () => url = this.Put(item, url, existing, folders)))
					existing[url] = null;
				else
					this.options.AddMessage("The file '{0}' was not uploaded.", item.Name);
				if (this.options.OnItemProcessed(++done))
					break;
			}
		}

		/// <summary>
		/// Returns the URL the file got.
		/// </summary>
		private string Put(DocumentItem item, string url, Dictionary<string, SP.ListItem> existing, HashSet<string> folders)
		{
			var context = this.options.TargetSiteContext;
			var meta = new MetaInfoDictionary { { MetaInfoProperty.TimeLastModified, MetaInfoProperty.FromDateTime(item.Modified) } };
			// A null old item is a file put earlier in this run.
			if (existing.TryGetValue(url, out var old))
			{
				switch (this.ExistingAction)
				{
					case MigrationItemAlreadyExists.NoOverwrite:
						return url;
					case MigrationItemAlreadyExists.Rename:
						// If /D/a.txt is taken, it tries /D/a (1).txt, then /D/a (2).txt, until
						// the map lacks the name.
						string name = url.Substring(0, url.Length - System.IO.Path.GetExtension(url).Length);
						for (int n = 1; existing.ContainsKey(url); n++)
							url = string.Format("{0} ({1}){2}", name, n, System.IO.Path.GetExtension(item.TargetUrl));
						break;
					case MigrationItemAlreadyExists.Overwrite:
						if (old != null)
							context.Execute(() => old.DeleteObject());
						break;
					case MigrationItemAlreadyExists.OverwriteKeepProperties:
						// The source's time is dropped; with no old item, nothing is kept.
						meta.Clear();
						if (old != null)
						{
							meta.Add(MetaInfoProperty.Author, MetaInfoProperty.FromString((string)old["Author"]));
							meta.Add(MetaInfoProperty.ModifiedBy, MetaInfoProperty.FromString((string)old["Editor"]));
							meta.Add(MetaInfoProperty.TimeLastModified, MetaInfoProperty.FromDateTime(DateTime.Parse((string)old["Modified"], null, System.Globalization.DateTimeStyles.AdjustToUniversal)));
						}
						break;
				}
			}
			this.MakeFolder(url.Substring(0, url.LastIndexOf('/')), folders);
			// Versions go first, each with its own time, so the current file is put last.
			foreach (var version in this.options.IsCopyFileVersions ? item.Versions : new DocumentItem[0])
			{
				using (var stream = version.Open())
					AuthorDll.PutDocument(context, url, stream, version.Size, new MetaInfoDictionary { { MetaInfoProperty.TimeLastModified, MetaInfoProperty.FromDateTime(version.Modified) } }, null);
			}
			using (var stream = item.Open())
				AuthorDll.PutDocument(context, url, stream, item.Size, meta, null);
			return url;
		}

		/// <summary>
		/// Makes the folder and those above it that the library lacks.
		/// </summary>
		private void MakeFolder(string url, HashSet<string> folders)
		{
			if (folders.Contains(url))
				return;
			this.MakeFolder(url.Substring(0, url.LastIndexOf('/')), folders);
			// The server-relative URL is turned site-relative for CreateUrlDirectory.
			AuthorDll.CreateUrlDirectory(this.options.TargetSiteContext, Helpers.ConvertToSiteRelativeUrl(this.options.TargetSiteContext, url));
			folders.Add(url);
		}
	}
}
