/*
 * Tests downloading a library's files to local folders with ItemFilesDownloader, and uploading
 * files through ItemsUploader, against one StandInFarm shared by the class's tests. Downloads are
 * compared byte for byte with the seed files under the farm's data folder. Uploads are fed by the
 * private Source class, whose first item fails to open, so the FileUploadFailed handler decides
 * whether the run goes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenmeBex.Tests.SharePoint;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Xunit;

namespace FenmeBex.Tests.Lists
{
	/// <summary>
	/// Library files downloaded to and uploaded from local folders as the files wizards run the engine.
	/// </summary>
	public class LibraryFileTests : IClassFixture<StandInFarm>
	{
		private readonly StandInFarm farm;

		public LibraryFileTests(StandInFarm farm)
		{
			this.farm = farm;
		}

		/// <summary>
		/// Maps a path inside the sites/a seed to its file in the farm's data folder, which is what
		/// downloaded files are compared against.
		/// </summary>
		private string Seed(string path) => Path.Combine(farm.DataFolder, "sites/a", path);

		/// <summary>
		/// Single throws if sites/a has no list titled Documents, or more than one, which fails the
		/// test at once.
		/// </summary>
		private ListItem Documents(ClientContextEx source) => ListManager.GetLists(source).Single(l => l.Title == "Documents");

		[Fact]
		public void DownloadKeepsFoldersAndBytesFilterAndRenameApplyAndAFolderComesAlone()
		{
			string folder = Path.Combine(farm.DataFolder, "download");
			using (var source = ListTests.Connect(farm, "sites/a"))
			{
				var documents = Documents(source);
				// Overwrite lets this first download write over anything already in the folder.
				// With a null folder argument the whole library is saved, and the Reports
				// subfolder is kept as Reports/logo.bmp.
				new ItemFilesDownloader { ExistingAction = MigrationItemAlreadyExists.Overwrite }.SaveItems(documents, null, folder);
				Assert.Equal(File.ReadAllBytes(Seed("_files/Shared Documents/Reports/logo.bmp")), File.ReadAllBytes(Path.Combine(folder, "Reports/logo.bmp")));
				Assert.Equal(File.ReadAllBytes(Seed("_files/Shared Documents/Welcome.txt")), File.ReadAllBytes(Path.Combine(folder, "Welcome.txt")));

				// The second pass is filtered to *.txt and uses Rename. It finds Welcome.txt
				// already there and saves the new copy as Welcome (1).txt, while logo.bmp is not
				// downloaded again.
				new ItemFilesDownloader { ExistingAction = MigrationItemAlreadyExists.Rename, Filter = "*.txt" }.SaveItems(documents, null, folder);
				// Paths are made relative by cutting off the folder and its separator. Ordinal
				// sorting puts Reports before Welcome because R sorts before W, and puts Welcome
				// (1).txt first because a space sorts before a dot.
				Assert.Equal(new[] { "Reports/logo.bmp", "Welcome (1).txt", "Welcome.txt" },
					Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1)).OrderBy(f => f, StringComparer.Ordinal));

				string reports = Path.Combine(farm.DataFolder, "reports");
				// Naming the Reports folder downloads only that folder, but the file still lands
				// under a Reports subfolder of the target rather than directly in it.
				new ItemFilesDownloader().SaveItems(documents, "Reports", reports);
				Assert.Equal(new[] { Path.Combine(reports, "Reports", "logo.bmp") }, Directory.GetFiles(reports, "*", SearchOption.AllDirectories));
			}
		}

		[Fact]
		public void UploadFailureAnsweredWithSkipGoesOnWithTheNextFile()
		{
			using (var target = ListTests.Connect(farm, "sites/b"))
			{
				var library = ListManager.GetLists(target).Single(l => l.Title == "Documents");
				var failed = new List<string>();
				using (var options = ListTests.Options(target.Clone(), library.Title))
				{
					var uploader = new ItemsUploader(library, options, new ListItemUploadVariables(null));
					// The handler marks each failure Handled with Skip and records its file name,
					// so the test can check which files were skipped.
					uploader.FileUploadFailed += (s, e) =>
					{
						failed.Add(e.Filename);
						e.Handled = true;
						e.Result = FileCopyFailedDialogResult.Skip;
					};
					// Source yields broken.txt first, so fine.txt only arrives if the skip lets
					// the upload go on. Exactly one message is expected from the whole run.
					uploader.Upload(new Source(library.ServerRelativeUrl));
					Assert.Single(options.Messages);
				}
				Assert.Equal(new[] { "broken.txt" }, failed);
				// The skipped file must leave nothing behind in the target library's folder on
				// disk.
				Assert.False(File.Exists(Path.Combine(farm.DataFolder, "sites/b/_files/Shared Documents/broken.txt")));
				Assert.Equal("fine", File.ReadAllText(Path.Combine(farm.DataFolder, "sites/b/_files/Shared Documents/fine.txt")));
			}
		}

		/// <summary>
		/// Yields two items under the given server-relative folder. The first item's Open throws an
		/// IOException. The second item's Open returns a new four-byte stream, which matches its
		/// Size of 4.
		/// </summary>
		private sealed class Source : IDocumentItemSource
		{
			private readonly string folder;

			public Source(string folder) => this.folder = folder;

			public IEnumerable<DocumentItem> GetItems()
			{
				yield return new DocumentItem { TargetUrl = folder + "/broken.txt", Name = "broken.txt", Open = () => throw new IOException("The disk cannot be read.") };
				yield return new DocumentItem { TargetUrl = folder + "/fine.txt", Name = "fine.txt", Size = 4, Open = () => new MemoryStream(new byte[] { 102, 105, 110, 101 }) };
			}
		}
	}
}
