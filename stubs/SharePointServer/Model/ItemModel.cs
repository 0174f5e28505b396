// The stand-in SharePoint server (these machines have no SharePoint): a list item (ListItem).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SharePointServer.Model
{
	/// <summary>
	/// One item over its values in web.json; a library item also over its file or folder, which gives
	/// its FileRef, FileLeafRef, FileDirRef, FSObjType and Modified.
	/// </summary>
	internal sealed class ItemModel
	{
		private readonly ListModel list;
		private readonly JObject data;

		public ItemModel(ListModel list, JObject data)
		{
			this.list = list;
			this.data = data;
		}

		public int Id => (int)data["ID"];

		public int FileSystemObjectType => list.IsLibrary && Directory.Exists(Path) ? 1 : 0;

		public JObject FieldValues
		{
			get
			{
				var values = (JObject)data.DeepClone();
				values.Remove("Url");
				if (list.IsLibrary)
				{
					string url = list.RootFolder.ServerRelativeUrl + "/" + (string)data["Url"];
					values["FileRef"] = url;
					values["FileLeafRef"] = url.Substring(url.LastIndexOf('/') + 1);
					values["FileDirRef"] = FileDirRef;
					values["FSObjType"] = FileSystemObjectType;
					values["Modified"] = Time(Modified);
					values["Created"] = values["Created"] ?? Time(File.GetCreationTimeUtc(Path));
				}
				return values;
			}
		}

		public List<AttachmentModel> AttachmentFiles
		{
			get
			{
				string folder = System.IO.Path.Combine(list.Folder, "Attachments", Id.ToString(CultureInfo.InvariantCulture));
				return Directory.Exists(folder)
					? Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(f => new AttachmentModel
					{
						FileName = System.IO.Path.GetFileName(f),
						ServerRelativeUrl = list.RootFolder.ServerRelativeUrl + "/Attachments/" + Id + "/" + System.IO.Path.GetFileName(f),
					}).ToList()
					: new List<AttachmentModel>();
			}
		}

		/// <summary>
		/// A file's earlier versions, oldest first, then the current one.
		/// </summary>
		public List<VersionModel> Versions
		{
			get
			{
				if (!list.IsLibrary || FileSystemObjectType == 1)
					return new List<VersionModel>();
				string webPath = list.Url + "/" + (string)data["Url"];
				var versions = FileVersions.Labels(list.Web, webPath)
					.Select(l => new VersionModel { VersionLabel = l, Created = File.GetLastWriteTimeUtc(FileVersions.File(list.Web, webPath, l)) }).ToList();
				versions.Add(new VersionModel { VersionLabel = FileVersions.CurrentLabel(list.Web, webPath), Created = Modified, IsCurrentVersion = true });
				return versions;
			}
		}

		internal string FileDirRef
		{
			get
			{
				string url = (string)data["Url"] ?? "";
				int slash = url.LastIndexOf('/');
				return list.RootFolder.ServerRelativeUrl + (slash < 0 ? "" : "/" + url.Substring(0, slash));
			}
		}

		internal DateTime Modified => list.IsLibrary
			? File.GetLastWriteTimeUtc(Path)
			: DateTime.TryParse((string)data["Modified"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var time) ? time : list.Web.Created;

		private string Path => System.IO.Path.Combine(list.Folder, ((string)data["Url"]).Replace('/', System.IO.Path.DirectorySeparatorChar));

		/// <summary>
		/// Sets the values a client changed; a library file's Modified is its file's time.
		/// </summary>
		public void Update(JObject changes)
		{
			// Unlike SharePoint, whose ListItem.Update also sets Modified and Editor to the
			// current time and user, this stub writes only the values passed in; "ID" and "Url"
			// are skipped, and in a library a "Modified" value becomes the file's last write time
			// rather than a stored value.
			foreach (var change in changes.Properties().Where(p => p.Name != "ID" && p.Name != "Url"))
			{
				if (list.IsLibrary && change.Name == "Modified")
					File.SetLastWriteTimeUtc(Path, DateTime.Parse((string)change.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
				else
					data[change.Name] = change.Value;
			}
			list.Web.Save();
		}

		public void DeleteObject()
		{
			if (list.IsLibrary)
			{
				if (FileSystemObjectType == 1)
					Directory.Delete(Path, true);
				else
					File.Delete(Path);
				FileVersions.Delete(list.Web, list.Url + "/" + (string)data["Url"]);
				list.Items.RemoveAll(i => (string)i["Url"] == (string)data["Url"] || ((string)i["Url"]).StartsWith((string)data["Url"] + "/", StringComparison.Ordinal));
			}
			else
			{
				string attachments = System.IO.Path.Combine(list.Folder, "Attachments", Id.ToString(CultureInfo.InvariantCulture));
				if (Directory.Exists(attachments))
					Directory.Delete(attachments, true);
				list.Items.Remove(data);
			}
			list.Web.Save();
		}

		private static string Time(DateTime utc)
		{
			return utc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
		}
	}

	internal sealed class ItemModelCollection : List<ItemModel>
	{
		public ItemModelCollection(IEnumerable<ItemModel> items) : base(items)
		{
		}

		public ItemModel GetById(int id)
		{
			return this.FirstOrDefault(i => i.Id == id) ?? throw new ArgumentException("Item does not exist. It may have been deleted by another user.");
		}
	}

	internal sealed class AttachmentModel
	{
		public string FileName { get; set; }

		public string ServerRelativeUrl { get; set; }
	}

	internal sealed class VersionModel
	{
		public string VersionLabel { get; set; }

		public bool IsCurrentVersion { get; set; }

		public DateTime Created { get; set; }
	}
}
