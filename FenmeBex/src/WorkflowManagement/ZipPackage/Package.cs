using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowManagement.Workflows;

namespace FenmeBex.WorkflowManagement.ZipPackage
{
	/// <summary>
	/// A zip file of lists, workflows, content types and terms. Each item has a folder of its own
	/// ("lists/0/", "workflows/1/", ...), and package.json names them. An opened package stays open
	/// until it is disposed, since its items read their files from it when they are uploaded.
	/// </summary>
	public class Package : IDisposable
	{
		private const string ManifestName = "package.json";

		private ZipArchive archive;

		public Package()
		{ }

		/// <summary>
		/// Opens a package file; its items have no <see cref="MigrationItem.Context"/>.
		/// </summary>
		public Package(string path)
		{
			this.archive = ZipFile.OpenRead(path);
			try
			{
				var root = new PackageFolder(this.archive, "", path);
				var manifest = root.ReadJson<Dictionary<string, string[]>>(ManifestName);
				this.Lists.AddRange(Load(manifest, "lists", root, ListItem.LoadFromPackage));
				this.Workflows.AddRange(Load(manifest, "workflows", root, WorkflowItem.LoadFromPackage));
				this.Workflows13.AddRange(Load(manifest, "workflows13", root, WorkflowItem13.LoadFromPackage));
				this.ContentTypes.AddRange(Load(manifest, "contentTypes", root, ContentTypeItem.LoadFromPackage));
				this.Terms.AddRange(Load(manifest, "terms", root, TermItem.LoadFromPackage));
			}
			catch
			{
				this.archive.Dispose();
				throw;
			}
		}

		public List<ListItem> Lists { get; } = new List<ListItem>();

		public List<WorkflowItem> Workflows { get; } = new List<WorkflowItem>();

		public List<WorkflowItem13> Workflows13 { get; } = new List<WorkflowItem13>();

		public List<ContentTypeItem> ContentTypes { get; } = new List<ContentTypeItem>();

		public List<TermItem> Terms { get; } = new List<TermItem>();

		public event EventHandler<UpdateProgressEventArgs> SaveProgress;

		/// <summary>
		/// Writes every item into a new package file at <paramref name="path"/>; an existing file is replaced.
		/// </summary>
		public void Save(string path)
		{
			var groups = new Dictionary<string, IList<MigrationItem>>
			{
				{ "lists", this.Lists.ToArray() },
				{ "workflows", this.Workflows.ToArray() },
				{ "workflows13", this.Workflows13.ToArray() },
				{ "contentTypes", this.ContentTypes.ToArray() },
				{ "terms", this.Terms.ToArray() },
			};
			int total = groups.Sum(g => g.Value.Count), done = 0;

			// Written beside the target first, so that a failed save leaves an existing file as it was.
			string temp = path + ".tmp";
			using (var zip = ZipFile.Open(temp, ZipArchiveMode.Create))
			{
				var root = new PackageFolder(zip, "", path);
				var manifest = new Dictionary<string, string[]>();
				foreach (var group in groups)
				{
					manifest[group.Key] = group.Value.Select((item, index) =>
					{
						this.SaveProgress?.Invoke(this, new UpdateProgressEventArgs(done * 100 / total, item.Title));
						var folder = root.GetFolder(group.Key + "/" + index);
						item.SaveToPackage(folder);
						done++;
						return folder.Path;
					}).ToArray();
				}
				root.WriteJson(ManifestName, manifest);
			}
			File.Delete(path);
			File.Move(temp, path);
			this.SaveProgress?.Invoke(this, new UpdateProgressEventArgs(100));
		}

		public void Dispose()
		{
			this.archive?.Dispose();
			this.archive = null;
		}

		private static IEnumerable<T> Load<T>(Dictionary<string, string[]> manifest, string group, PackageFolder root, Func<PackageFolder, T> load)
		{
			return manifest.TryGetValue(group, out var folders) ? folders.Select(f => load(root.GetFolder(f))).ToList() : new List<T>();
		}
	}
}
