using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace FenmeBex.WorkflowManagement.ZipPackage
{
	/// <summary>
	/// One item's folder in a package's zip file: JSON documents and plain files under a path prefix.
	/// Items read from a package keep their folder, and read their files from it when they are uploaded.
	/// </summary>
	public sealed class PackageFolder
	{
		private readonly ZipArchive archive;

		internal PackageFolder(ZipArchive archive, string path, string packagePath)
		{
			this.archive = archive;
			this.Path = path.Trim('/').Length == 0 ? "" : path.Trim('/') + "/";
			this.PackagePath = packagePath;
		}

		/// <summary>
		/// The folder's path within the zip file, ending with '/'; empty for the root.
		/// </summary>
		public string Path { get; }

		/// <summary>
		/// The package file.
		/// </summary>
		public string PackagePath { get; }

		public PackageFolder GetFolder(string name)
		{
			return new PackageFolder(this.archive, this.Path + name, this.PackagePath);
		}

		public void WriteJson(string name, object value)
		{
			using (var writer = new StreamWriter(this.Create(name), new UTF8Encoding(false)))
			{
				JsonSerializer.Create(new JsonSerializerSettings { Formatting = Formatting.Indented }).Serialize(writer, value);
			}
		}

		public T ReadJson<T>(string name)
		{
			using (var reader = new StreamReader(this.OpenRead(name)))
			{
				return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
			}
		}

		/// <summary>
		/// A new file of the folder; dispose the stream before the next one is created.
		/// </summary>
		public Stream Create(string name)
		{
			return this.archive.CreateEntry(this.Path + name).Open();
		}

		public bool Exists(string name)
		{
			lock (this.archive)
			{
				return this.archive.GetEntry(this.Path + name) != null;
			}
		}

		/// <summary>
		/// A copy of the file's bytes, so that items can read the package from several threads.
		/// </summary>
		public Stream OpenRead(string name)
		{
			lock (this.archive)
			{
				var entry = this.archive.GetEntry(this.Path + name)
					?? throw new FileNotFoundException(string.Format("The package has no file '{0}'.", this.Path + name), name);
				var copy = new MemoryStream();
				using (var stream = entry.Open())
				{
					stream.CopyTo(copy);
				}
				copy.Position = 0;
				return copy;
			}
		}

		/// <summary>
		/// The paths, relative to this folder, of the files below <paramref name="subFolder"/> ("" for all).
		/// </summary>
		public IEnumerable<string> GetFiles(string subFolder)
		{
			string prefix = this.Path + (string.IsNullOrEmpty(subFolder) ? "" : subFolder.TrimEnd('/') + "/");
			lock (this.archive)
			{
				return this.archive.Entries
					.Where(e => e.FullName.StartsWith(prefix, StringComparison.Ordinal) && !e.FullName.EndsWith("/"))
					.Select(e => e.FullName.Substring(this.Path.Length))
					.ToList();
			}
		}
	}
}
