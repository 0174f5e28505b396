// The stand-in SharePoint server (these machines have no SharePoint): earlier versions of library files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SharePointServer.Model
{
	/// <summary>
	/// The earlier versions of the file {web}/_files/PATH are the files {web}/_versions/PATH/LABEL ("1.0",
	/// "1.1", ...). The current version's label is the next major one: "1.0" for a file without history.
	/// </summary>
	internal static class FileVersions
	{
		public static IEnumerable<string> Labels(WebModel web, string webPath)
		{
			string folder = Folder(web, webPath);
			return Directory.Exists(folder)
				? Directory.GetFiles(folder).Select(Path.GetFileName).Where(l => Version.TryParse(l, out _)).OrderBy(Version.Parse).ToList()
				: new List<string>();
		}

		public static string CurrentLabel(WebModel web, string webPath)
		{
			return (Labels(web, webPath).Select(l => Version.Parse(l).Major).DefaultIfEmpty(0).Max() + 1) + ".0";
		}

		public static string File(WebModel web, string webPath, string label)
		{
			return Path.Combine(Folder(web, webPath), label);
		}

		/// <summary>
		/// Moves the current file into the history before it is written again.
		/// </summary>
		public static void Keep(WebModel web, string webPath, string file)
		{
			string label = CurrentLabel(web, webPath);
			Directory.CreateDirectory(Folder(web, webPath));
			System.IO.File.Copy(file, File(web, webPath, label));
			System.IO.File.SetLastWriteTimeUtc(File(web, webPath, label), System.IO.File.GetLastWriteTimeUtc(file));
		}

		public static void Delete(WebModel web, string webPath)
		{
			string folder = Folder(web, webPath);
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
		}

		private static string Folder(WebModel web, string webPath)
		{
			return Path.Combine(web.Folder, "_versions", Path.Combine(webPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)));
		}
	}
}
