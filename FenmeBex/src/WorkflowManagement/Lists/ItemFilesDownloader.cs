using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// Saves a library's folders and files into a local folder, with earlier versions beside each file
	/// (see <see cref="DocumentVersionNames"/>) when <see cref="SaveHistory"/> asks for them.
	/// </summary>
	public class ItemFilesDownloader
	{
		private int processed;
		private bool stopped;

		/// <summary>
		/// For a local file that exists: Overwrite, OverwriteNew (when the library's is newer), Rename,
		/// Ignore; with Cancel it is a failure that <see cref="FileDownloadFailed"/> answers.
		/// </summary>
		public MigrationItemAlreadyExists ExistingAction { get; set; }

		public SaveDocumentHistoryOption SaveHistory { get; set; }

		/// <summary>
		/// The file names to save, as wildcards separated by ';' ("*.txt;*.png"); empty saves all.
		/// </summary>
		public string Filter { get; set; }

		public event EventHandler<UpdateProgressEventArgs> ReportProgress;

		public event EventHandler<FileUploadFailedEventArgs> FileDownloadFailed;

		/// <summary>
		/// Raised after each file; the count goes on over the calls of <see cref="SaveItems"/>, and once a
		/// handler stops, later calls save nothing.
		/// </summary>
		public event EventHandler<ItemProcessedEventArgs> ItemProcessed;

		/// <summary>
		/// Saves the library's folder <paramref name="sourceFolder"/> ("A/B" below the library; null for the
		/// whole library) into <paramref name="targetFolder"/>, as "B/..." for a folder.
		/// </summary>
		public void SaveItems(ListItem list, string sourceFolder, string targetFolder)
		{
			if (this.stopped)
				return;
			string folder = sourceFolder?.Trim('/') ?? "";
			string parent = folder.Contains("/") ? folder.Substring(0, folder.LastIndexOf('/') + 1) : "";
			var masks = (this.Filter ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(m => new Regex("^" + Regex.Escape(m.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase)).ToArray();
			var items = list.Content().Items.Where(i => folder.Length == 0
				|| i.Path.Equals(folder, StringComparison.OrdinalIgnoreCase) || i.Path.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase)).ToList();

			Directory.CreateDirectory(targetFolder);
			foreach (var item in items.Where(i => i.IsFolder))
				Directory.CreateDirectory(Path.Combine(targetFolder, item.Path.Substring(parent.Length)));
			var files = items.Where(i => !i.IsFolder && (masks.Length == 0 || masks.Any(m => m.IsMatch(Path.GetFileName(i.Path))))).ToList();
			var failures = new FileFailures(this, () => this.FileDownloadFailed);
			int done = 0;
			foreach (var file in files)
			{
				string path = Path.Combine(targetFolder, file.Path.Substring(parent.Length));
				this.ReportProgress?.Invoke(this, new UpdateProgressEventArgs(done * 100 / files.Count, file.Path));
				failures.Run(file.Path, () => this.Save(list, file, path));
				var args = new ItemProcessedEventArgs(++this.processed);
				this.ItemProcessed?.Invoke(this, args);
				done++;
				this.stopped = args.StopProcessing;
				if (this.stopped)
					break;
			}
			this.ReportProgress?.Invoke(this, new UpdateProgressEventArgs(100));
		}

		private void Save(ListItem list, ItemData file, string path)
		{
			var modified = file.Time("Modified") ?? DateTime.UtcNow;
			if (File.Exists(path))
			{
				switch (this.ExistingAction)
				{
					case MigrationItemAlreadyExists.Overwrite:
						break;
					case MigrationItemAlreadyExists.OverwriteNew:
						if (File.GetLastWriteTimeUtc(path) >= modified)
							return;
						break;
					case MigrationItemAlreadyExists.Rename:
						string name = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
						for (int n = 1; File.Exists(path); n++)
							path = string.Format("{0} ({1}){2}", name, n, Path.GetExtension(file.Path));
						break;
					case MigrationItemAlreadyExists.Ignore:
						return;
					default:
						throw new IOException(string.Format("The file '{0}' already exists.", path));
				}
			}
			Write(list.OpenFile(file.Path, null), path, modified);
			if (this.SaveHistory == SaveDocumentHistoryOption.CurrentVersionOnly)
				return;
			foreach (string label in file.Versions.Where(v => this.SaveHistory == SaveDocumentHistoryOption.AllVersions || v.EndsWith(".0")))
				Write(list.OpenFile(file.Path, label), Path.Combine(Path.GetDirectoryName(path), DocumentVersionNames.Format(Path.GetFileName(path), label)), null);
		}

		private static void Write(Stream source, string path, DateTime? modified)
		{
			using (source)
			using (var target = File.Create(path))
				source.CopyTo(target);
			if (modified != null)
				File.SetLastWriteTimeUtc(path, modified.Value);
		}
	}
}
