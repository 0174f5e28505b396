/*
 * Runs the console's list, package, export and file wizards end to end. Each test gets its own
 * StandInFarm, a JSON settings file in the temp folder installed as MigratorConfig.Default, and a
 * context signed in to sites/a. The Console property builds and shows the MigratorConsole only
 * when a test first uses it. Tests move through a wizard by pumping the message loop until a page
 * is attached and valid, then pressing forward (Next). Answered runs a step while a timer closes
 * any modal dialog and collects its label texts, and Run chains both and checks that every page
 * action succeeded. Several tests edit a site's web.json on disk to add lists or to make the site
 * unreadable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using FenmeBex.Migrator.UI.AppConfig;
using FenmeBex.Migrator.UI.Config;
using FenmeBex.SharePoint.Common;
using FenmeBex.Tests.SharePoint;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using FenmeBex.WorkflowMigrator.UI.Controls;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;
using Newtonsoft.Json.Linq;
using PelriRia.ExchangeSearch.Controls;
using Xunit;
using SP = Microsoft.SharePoint.Client;

namespace FenmeBex.Tests.ConsoleLists
{
	/// <summary>
	/// The console's list, library-file and export jobs through its wizards as the ribbon starts
	/// them, on a farm of each test's own; settings and logs in temporary places.
	/// </summary>
	[Collection("WinForms")]
	public class ConsoleListTests : IDisposable
	{
		private readonly StandInFarm farm = new StandInFarm();
		/// <summary>
		/// The Guid gives each test instance its own settings file, and Dispose deletes it.
		/// </summary>
		private readonly string settingsFile = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N") + ".json");
		/// <summary>
		/// Read at construction and written back in Dispose, so the NLog global LogFolder value
		/// after each test is the one it had before.
		/// </summary>
		private readonly string logFolder = NLog.GlobalDiagnosticsContext.Get("LogFolder");
		/// <summary>
		/// Used by ListsOfA and by tests that read sites/a directly, and disposed in Dispose.
		/// </summary>
		private readonly ClientContextEx a;
		/// <summary>
		/// Stays null until the Console property first runs, which is why Dispose closes the window
		/// only through null checks.
		/// </summary>
		private MigratorConsole console;

		public ConsoleListTests()
		{
			// IgnoreIfNotExists lets the config start from a file that does not exist yet.
			// LogFolderPath puts the wizard log in the farm's data folder, and
			// FolderUploadTellsWhy… reads the log from there.
			MigratorConfig.Default = new MigratorConfig(new JsonFileConfigRepository<DesktopConfigKeys>(settingsFile) { IgnoreIfNotExists = true }) { LogFolderPath = farm.DataFolder };
			a = farm.SignIn("sites/a", StandInFarm.Password).CreateClientContext();
		}

		/// <summary>
		/// The console window is disposed before the farm and context it uses; logging is restored
		/// and the settings file removed last.
		/// </summary>
		public void Dispose()
		{
			((Form)console?.Window)?.Dispose();
			NLog.GlobalDiagnosticsContext.Set("LogFolder", logFolder);
			a.Dispose();
			farm.Dispose();
			File.Delete(settingsFile);
		}

		private MigratorConsole Console
		{
			get
			{
				// Built and shown on first access only; the same instance then serves the rest of
				// the test.
				if (console == null)
					((Form)(console = new MigratorConsole(farm.Retry)).Window).Show();
				return console;
			}
		}

		/// <summary>
		/// Calls GetLists on every access, so each use sees lists added, renamed or deleted by
		/// earlier steps.
		/// </summary>
		private ListItem[] ListsOfA => ListManager.GetLists(a).ToArray();

		private ListItemCollection ListsOf(string web)
		{
			// The context is disposed on return, so callers only read the properties of the lists
			// that GetLists returned.
			using (var context = farm.SignIn(web, StandInFarm.Password).CreateClientContext())
				return ListManager.GetLists(context);
		}

		[Fact]
		public void ListsSavedToAPackageWithTheListsTheyLookUp()
		{
			string file = Path.Combine(farm.DataFolder, "tasks.fbl");
			// Only Tasks is selected, with every list of sites/a passed beside it. Projects
			// appears in the package second because Tasks looks it up.
			using (var wizard = new WorkflowMigrator.SaveListWizard.Wizard(Console, Site("sites/a"), ListsOfA.Where(l => l.Title == "Tasks").ToArray(), ListsOfA) { Filename = file })
				Run(wizard, wizard.PageActions, wizard.PageWelcome, wizard.PageTargetFile, wizard.PageSummary);
			using (var package = new Package(file))
				Assert.Equal(new[] { "Tasks", "Projects" }, package.Lists.Select(l => l.Title));
		}

		[Fact]
		public void ListCopiedToAConnectionWithTheListItLooksUpItsLookupValuesAndAttachments()
		{
			// Tasks has 3 items and a lookup to Projects, which has 2; both lists must arrive on
			// sites/b.
			Copy("Tasks");
			var copied = ListsOf("sites/b");
			Assert.Equal(3, copied.Single(l => l.Title == "Tasks").ItemCount);
			Assert.Equal(new[] { "Projects" }, copied.Single(l => l.Title == "Tasks").LookupListNames);
			Assert.Equal(2, copied.Single(l => l.Title == "Projects").ItemCount);
			using (var b = farm.SignIn("sites/b", StandInFarm.Password).CreateClientContext())
			{
				var tasks = b.Web.Lists.GetById(copied.Single(l => l.Title == "Tasks").Id).GetItems(SP.CamlQuery.CreateAllItemsQuery());
				var projects = b.Web.Lists.GetById(copied.Single(l => l.Title == "Projects").Id).GetItems(SP.CamlQuery.CreateAllItemsQuery());
				b.Execute(() =>
				{
					b.Load(tasks);
					b.Load(projects);
				});
				// The copied task's Project value must be the new id of the copied project. The
				// cast to long makes both boxed values the same type so they compare equal.
				Assert.Equal((long)projects.Single(p => (string)p["Title"] == "Office move").Id, tasks.Single(i => (string)i["Title"] == "Archive last year's files")["Project"]);
				var report = tasks.Single(i => (string)i["Title"] == "Prepare the quarterly report");
				// Attachments are a separate collection and need a load of their own after the
				// items.
				b.Execute(() => b.Load(report.AttachmentFiles));
				Assert.Equal("notes.txt", report.AttachmentFiles.Single().FileName);
			}
		}

		[Fact]
		public void TheTrialWarnsOfABigListAndCopiesItsFirstHundredItems()
		{
			// Adds a list named Big with 120 items to sites/a's web.json before any wizard reads
			// the site.
			var web = Path.Combine(farm.DataFolder, "sites", "a", "web.json");
			var json = JObject.Parse(File.ReadAllText(web));
			((JArray)json["lists"]).Add(new JObject { ["id"] = Guid.NewGuid(), ["title"] = "Big", ["url"] = "Lists/Big", ["baseTemplate"] = 100,
				["fields"] = new JArray(new JObject { ["id"] = Guid.NewGuid(), ["internalName"] = "Title", ["title"] = "Title", ["type"] = "Text" }),
				["items"] = new JArray(Enumerable.Range(1, 120).Select(i => new JObject { ["ID"] = i, ["Title"] = "Item " + i })) });
			File.WriteAllText(web, json.ToString());
			// Copy returns the closed dialogs' texts; the trial warning is formatted with the
			// 100-item limit and the product name.
			Assert.Contains(string.Format(WorkflowMigrator.Properties.Resources.StrTrialListItemLimitWarning, 100, WorkflowMigrator.Config.Globals.ProductName), Copy("Big"));
			// Of the 120 source items, exactly 100 reach the copy.
			Assert.Equal(100, ListsOf("sites/b").Single(l => l.Title == "Big").ItemCount);
		}

		/// <summary>
		/// To a site of the console that is not connected: it signs in with the connection's password.
		/// </summary>
		private string Copy(string title)
		{
			var target = Site("sites/b");
			// Single also asserts that the console has exactly one root node to add the target
			// under.
			Console.Nodes.Single().AddChildNode(target);
			using (var wizard = new WorkflowMigrator.MigrateListWizard.Wizard(Console, ListsOfA.Where(l => l.Title == title).ToArray(), ListsOfA, target, farm.SiteUrl("sites/a")))
				return Run(wizard, wizard.PageActions, wizard.PageWelcome, wizard.PageTargetSite, wizard.PageSettings, wizard.PageSummary);
		}

		[Fact]
		public void TheCopyWizardReadsTheTermSetsOfTheSourceSite()
		{
			// With a null target and no pages run, only the source site's term sets are read.
			using (var wizard = new WorkflowMigrator.MigrateListWizard.Wizard(Console, ListsOfA.Take(1).ToArray(), ListsOfA, null, farm.SiteUrl("sites/a")))
			{
				// The download runs in the background after construction; Pump waits up to 30
				// seconds for the flag.
				Pump(() => wizard.IsTermSetsDownloadComplete);
				Assert.Equal(new[] { "Departments" }, wizard.AllTermSets.Select(s => s.Title));
			}
		}

		[Fact]
		public void AnUnreachableTargetIsReportedOnTheSettingsPages()
		{
			// One list uses the single-list settings page, two lists use the multi-list page.
			foreach (int count in new[] { 1, 2 })
				using (var wizard = new WorkflowMigrator.MigrateListWizard.Wizard(Console, ListsOfA.Take(count).ToArray(), ListsOfA, null, farm.SiteUrl("sites/a")))
				{
					WizardPage page = count == 1 ? wizard.PageSettings : wizard.PageSettingsMulti;
					// Unreachable returns the texts of the dialogs it closed; any text at all
					// means a failure was shown.
					Assert.NotEqual("", Unreachable(farm, wizard, page));
					Assert.False(page.IsDataValid);
				}
		}

		/// <summary>
		/// Back while the settings page reads the target again, then Next while the target is gone:
		/// the page keeps its settings, reports the failure and goes on once the target is back.
		/// </summary>
		[Fact]
		public void TheSettingsPagesSurviveBackDuringTheirRefreshAndReportAFailedBuild()
		{
			var target = Site("sites/b");
			Console.Nodes.Single().AddChildNode(target);
			string web = Path.Combine(farm.DataFolder, "sites", "b", "web.json");
			foreach (int count in new[] { 1, 2 })
				using (var wizard = new WorkflowMigrator.MigrateListWizard.Wizard(Console, ListsOfA.Where(l => l.Title == "Tasks" || l.Title == "Projects").Take(count).ToArray(), ListsOfA, target, farm.SiteUrl("sites/a")))
				{
					WizardPage page = count == 1 ? wizard.PageSettings : wizard.PageSettingsMulti;
					// The test waits for panelControls to be enabled to know the page has finished
					// a step.
					var panel = page.Controls.Find("panelControls", true).Single();
					wizard.Show();
					Next(wizard, wizard.PageWelcome);
					Next(wizard, wizard.PageTargetSite);
					Pump(() => page.IsDataValid);
					var text = page.Controls.Find("textListTitle", true).SingleOrDefault();
					var grid = Find<DataGridView>(page);
					// The single page edits its title box. In the grid, the title checks start
					// from the second row, so row 1 holds the first list's title.
					if (count == 1)
						text.Text = "Renamed";
					else
						grid.Rows[1].Cells[0].Value = "Renamed";
					// Back, forward and back again without waiting, so the page is left while it
					// is reading the target again.
					wizard.MoveBackwardPage();
					wizard.MoveForwardPage();
					wizard.MoveBackwardPage();
					Next(wizard, wizard.PageTargetSite);
					Pump(() => page.IsDataValid);
					// The edit made before the interrupted refresh must still be there.
					Assert.Equal("Renamed", count == 1 ? text.Text : grid.Rows[1].Cells[0].Value);

					// Hiding sites/b's web.json makes the target unreadable, so the forward step
					// fails and its message box is closed by Answered.
					File.Move(web, web + ".off");
					Assert.NotEqual("", Answered(() =>
					{
						wizard.MoveForwardPage();
						Pump(() => panel.Enabled);
					}));
					// With the file back, forward passes the page and the summary page is reached;
					// a page counts as shown once it has a Parent.
					File.Move(web + ".off", web);
					Next(wizard, page);
					Pump(() => wizard.PageSummary.Parent != null);
				}
		}

		[Fact]
		public void TheSettingsPagesFollowTheListsOfAnotherPackage()
		{
			var target = Site("sites/b");
			Console.Nodes.Single().AddChildNode(target);
			// Two runs: a one-list package followed by another one-list package, then a two-list
			// package followed by three lists. The single page and the multi page must each reload
			// for the second package.
			foreach (var packages in new[] { new[] { new[] { "Projects" }, new[] { "Documents" } }, new[] { new[] { "Tasks", "Projects" }, new[] { "Documents", "Tasks", "Projects" } } })
				using (var wizard = new WorkflowMigrator.MigrateListWizard.Wizard(Console, null, null, target, null))
				{
					wizard.Show();
					Next(wizard, wizard.PageWelcome);
					foreach (var titles in packages)
					{
						// The file name joins the titles, for example Tasks+Projects.fbl.
						string file = Path.Combine(farm.DataFolder, string.Join("+", titles) + ".fbl");
						using (var package = new Package())
						{
							package.Lists.AddRange(titles.Select(t => ListsOfA.Single(l => l.Title == t)));
							package.Save(file);
						}
						wizard.PageOpenFile.SelectedFile = file;
						Next(wizard, wizard.PageOpenFile);
						Next(wizard, wizard.PageTargetSite);
						WizardPage page = titles.Length == 1 ? wizard.PageSettings : wizard.PageSettingsMulti;
						Pump(() => page.IsDataValid);
						// The multi grid's titles are compared from its second row on.
						Assert.Equal(titles, titles.Length == 1 ? new[] { page.Controls.Find("textListTitle", true).Single().Text }
							: Find<DataGridView>(page).Rows.Cast<DataGridViewRow>().Skip(1).Select(r => (string)r.Cells[0].Value));
						// Two steps back lead from the settings page through PageTargetSite to
						// PageOpenFile for the next package.
						wizard.MoveBackwardPage();
						wizard.MoveBackwardPage();
					}
				}
		}

		[Fact]
		public void PackageUploadedToAnUnknownSiteWithItsCredentialsAndRenamedWhereTheListsExist()
		{
			string file = Path.Combine(farm.DataFolder, "tasks.fbl");
			using (var package = new Package())
			{
				package.Lists.AddRange(ListsOfA.Where(l => l.Title != "Documents"));
				package.Save(file);
			}
			using (var wizard = new WorkflowMigrator.MigrateListWizard.Wizard(Console, null, null, null, null))
			{
				wizard.Show();
				Next(wizard, wizard.PageWelcome);
				// A missing file first: its error dialog is closed and the wizard stays on
				// PageOpenFile, so the real file can be chosen next.
				wizard.PageOpenFile.SelectedFile = Path.Combine(farm.DataFolder, "missing.fbl");
				Answered(() => Next(wizard, wizard.PageOpenFile));
				wizard.PageOpenFile.SelectedFile = file;
				Next(wizard, wizard.PageOpenFile);
				// The URL is typed in rather than picked from a console node, so the next page
				// asks for credentials.
				wizard.PageTargetSite.Controls.OfType<ComboBox>().Single().Text = farm.SiteUrl("sites/a");
				Next(wizard, wizard.PageTargetSite);
				wizard.PageTargetSiteCredentials.Username = StandInFarm.User;
				// The password box is the TextBox with UseSystemPasswordChar set.
				wizard.PageTargetSiteCredentials.Controls.OfType<TextBox>().Single(t => t.UseSystemPasswordChar).Text = StandInFarm.Password;
				Next(wizard, wizard.PageTargetSiteCredentials);
				// The target is sites/a, where these lists already exist, so the wizard goes on to
				// PageAlreadyExistMulti.
				Next(wizard, wizard.PageSettingsMulti);
				Pump(() => wizard.PageAlreadyExistMulti.Parent != null);
				// Column 1 of every row is set to Rename, so each existing list is uploaded under
				// a numbered title.
				foreach (DataGridViewRow row in wizard.PageAlreadyExistMulti.Controls.Find("dataGridView", true).Cast<DataGridView>().Single().Rows)
					row.Cells[1].Value = OverwriteDialogResult.Rename;
				Run(wizard, wizard.PageActions, wizard.PageAlreadyExistMulti, wizard.PageSummary);
			}
			var lists = ListsOf("sites/a");
			// The renamed copies look each other up: Tasks (1) refers to Projects (1), not to the
			// original Projects.
			Assert.Equal(new[] { "Projects (1)" }, lists.Single(l => l.Title == "Tasks (1)").LookupListNames);
			Assert.Equal(2, lists.Single(l => l.Title == "Projects (1)").ItemCount);
		}

		[Fact]
		public void ListsViewExportedFilesSavedOnlyFromLibrariesAndSelectionDeleted()
		{
			var web = Path.Combine(farm.DataFolder, "sites", "a", "web.json");
			var json = JObject.Parse(File.ReadAllText(web));
			((JArray)json["lists"]).Add(new JObject { ["id"] = Guid.NewGuid(), ["title"] = "Archive", ["url"] = "Archive", ["baseTemplate"] = 101 });
			File.WriteAllText(web, json.ToString());
			var lists = ConnectedLists();
			string file = Path.Combine(farm.DataFolder, "lists.xml");
			using (var wizard = new WorkflowMigrator.UI.Wizards.ExportListViewWizard.Wizard(Console, new SourceSite(lists.Parent.Title, lists.Parent.Url), lists.NodeType, ((IExportListView)lists.View).ExportData))
			{
				wizard.Show();
				wizard.PageWelcome.Controls.Find("textLocation", true).Single().Text = file;
				((RadioButton)wizard.PageWelcome.Controls.Find("radioXml", true).Single()).Checked = true;
				Next(wizard, wizard.PageWelcome);
				// The export is finished when the file exists and the progress label shows the
				// success text.
				Pump(() => File.Exists(file) && wizard.PageProgress.Controls.Find("labelProgress", true).Single().Text == WorkflowMigrator.Properties.Resources.StrExportSucceeded);
			}
			Assert.Contains("Documents", System.Xml.Linq.XDocument.Load(file).Root.Elements().Select(e => (string)e.Element("Title")));

			lists.Select();
			var listView = Find<ListViewEx>(lists.View.Control);
			Func<string, ListViewItem> item = title => listView.Items.Cast<ListViewItem>().Single(i => i.Text == title);
			// With two libraries selected, downloading files is enabled.
			item("Documents").Selected = true;
			item("Archive").Selected = true;
			Pump(() => Console.ButtonListDownloadFiles.Enabled);
			item("Documents").Selected = false;
			item("Archive").Selected = false;
			// With only Projects selected, download turns off while delete stays on.
			item("Projects").Selected = true;
			Pump(() => !Console.ButtonListDownloadFiles.Enabled && Console.ButtonListDelete.Enabled);
			// The deletion refreshes the node. The wait is for a finished refresh without
			// Projects, and then the site itself is checked.
			lists.DeleteSelectedLists();
			Pump(() => !lists.IsRefreshInProgress && !lists.AllLists.Any(l => l.Title == "Projects"));
			Assert.DoesNotContain("Projects", ListManager.GetLists(a).Select(l => l.Title));
		}

		[Fact]
		public void LibraryFilesDownloadedWithTheirVersionsAndFoldersChosenInTheDialog()
		{
			var documents = ListsOfA.Where(l => l.Title == "Documents").ToArray();
			var root = a.Web.Lists.GetById(documents[0].Id).RootFolder;
			// A chosen folder with a subfolder, and one after it.
			Directory.CreateDirectory(Path.Combine(farm.DataFolder, "sites", "a", "_files", "Shared Documents", "Archive", "2024"));
			using (var dialog = new WorkflowMigrator.FilesDownloadWizard.FolderSelectDialog(a, new[] { root }))
			{
				dialog.Show();
				// The selection is set before the folder tree has loaded; the assert checks that
				// it survives the load.
				dialog.SelectedFolders = new[] { "Archive", "Reports" };
				Pump(() => !dialog.Controls.Find("panelLoading", true).Single().Visible);
				Assert.Equal(new[] { "Archive", "Reports" }, dialog.SelectedFolders);
			}

			string folder = Path.Combine(farm.DataFolder, "saved");
			Directory.CreateDirectory(folder);
			using (var wizard = new WorkflowMigrator.FilesDownloadWizard.Wizard(Console, Site("sites/a"), documents))
			{
				wizard.Show();
				Next(wizard, wizard.PageWelcome);
				Next(wizard, wizard.PageSourceList);
				// A folder that does not exist: its error dialog is closed and the page stays, so
				// the existing folder can be entered.
				wizard.PageTargetFolder.Controls.Find("textFoldername", true).Single().Text = Path.Combine(folder, "missing");
				Answered(() => Next(wizard, wizard.PageTargetFolder));
				wizard.PageTargetFolder.Controls.Find("textFoldername", true).Single().Text = folder;
				Next(wizard, wizard.PageTargetFolder);
				// With all versions, each older version is saved beside the file with its version
				// in the name.
				wizard.PageOptions.Controls.OfType<RadioButton>().Single(r => r.Text == "All versions").Checked = true;
				Run(wizard, wizard.PageActions, wizard.PageOptions, wizard.PageSummary);
			}
			// Welcome.txt comes with its two earlier versions, and Reports/logo.bmp keeps its
			// folder. GetFiles lists files only, so the empty Archive folders add nothing. Paths
			// are made relative with forward slashes and sorted ordinally, so the expected order
			// is the same on every platform.
			Assert.Equal(new[] { "Reports/logo.bmp", "Welcome (v1.0).txt", "Welcome (v1.1).txt", "Welcome.txt" },
				Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal));
		}

		[Fact]
		public void FolderFilesUploadedIntoAFolderOfALibrary()
		{
			var lists = ConnectedLists();
			string folder = Path.Combine(farm.DataFolder, "upload");
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			File.WriteAllText(Path.Combine(folder, "one.txt"), "one");
			File.WriteAllText(Path.Combine(folder, "sub", "two.txt"), "two");
			// Documents is passed in as the preselected target library.
			using (var wizard = new WorkflowMigrator.FilesUploadWizard.Wizard(Console, lists.Parent, lists.AllLists.Single(l => l.Title == "Documents")))
			{
				wizard.Show();
				// The first page is left with MoveForwardPage alone, without waiting for it to
				// become valid.
				wizard.MoveForwardPage();
				wizard.PageSource.Controls.Find("textFolder", true).Single().Text = folder;
				// The page learns that the folder exists from its count, once the count's result is shown.
				Pump(() => !wizard.PageSource.IsCountingFiles);
				Next(wizard, wizard.PageSource);
				((UIToolbox.CheckGroupBox)wizard.PageTargetList.Controls.Find("checkGroupBox", true).Single()).Checked = true;
				// The group box is checked and Reports is given as the folder inside the library,
				// which is where the assertions below look for the files.
				wizard.PageTargetList.Controls.Find("textTargetFolderPath", true).Single().Text = "Reports";
				Run(wizard, wizard.PageActions, wizard.PageTargetList, wizard.PageOptions, wizard.PageSummary);
			}
			// The library's files are kept on disk under Shared Documents; the upload keeps the
			// sub folder beneath Reports.
			var files = Path.Combine(farm.DataFolder, "sites", "a", "_files", "Shared Documents", "Reports");
			Assert.Equal("two", File.ReadAllText(Path.Combine(files, "sub", "two.txt")));
			Assert.True(File.Exists(Path.Combine(files, "one.txt")));
		}

		[Fact]
		public void UploadFolderDialogOffersNoOKOnTheErrorOfAFolderThatCouldNotBeRead()
		{
			var root = a.Web.Lists.GetById(ListsOfA.Single(l => l.Title == "Documents").Id).RootFolder;
			// The dialog opens on the library's root folder at "/".
			using (var dialog = new WorkflowMigrator.FilesUploadWizard.FolderSelectDialog(a, root, "/"))
			{
				dialog.Show();
				Pump(() => !dialog.Controls.Find("panelLoading", true).Single().Visible);
				var tree = (TreeList)dialog.Controls.Find("folderListControl1", true).Single();
				string web = Path.Combine(farm.DataFolder, "sites", "a", "web.json");
				// web.json is removed after the first level has loaded, so expanding the root
				// reads the site again and gets a 404.
				File.Move(web, web + ".gone");
				tree.Nodes.Single().Expanded = true;
				// The failed read shows up as a single child node whose text carries the error.
				Pump(() => tree.Nodes.Single().Nodes.Single().GetDisplayText(0)?.Contains("(404) Not Found") == true);
				tree.FocusedNode = tree.Nodes.Single().Nodes.Single();
				// Focusing the error node must leave OK disabled.
				Assert.False(dialog.Controls.Find("buttonOK", true).Single().Enabled);
			}
		}

		[Fact]
		public void FolderUploadTellsWhyTheLibrariesOfTheSiteCannotBeListed()
		{
			var lists = ConnectedLists();
			string web = Path.Combine(farm.DataFolder, "sites", "a", "web.json");
			// With web.json gone, the wizard cannot read the site's libraries.
			File.Move(web, web + ".gone");
			string log = Path.Combine(farm.DataFolder, WorkflowMigrator.Config.Globals.MigratorWizardLogFileName);
			string texts;
			// A null library, so the wizard has to list the site's libraries itself.
			using (var wizard = new WorkflowMigrator.FilesUploadWizard.Wizard(Console, lists.Parent, null))
				texts = Answered(() =>
				{
					wizard.Show();
					// The wait ends once the wizard log in the farm's data folder holds the 404
					// error.
					Pump(() => File.ReadAllText(log).Contains("(404) Not Found"));
				});
			// The message box of the failure was shown and closed.
			Assert.Equal("|", texts);
		}

		[Fact]
		public void FolderUploadCancelledAtAFileAfterOneWasSkippedFailsWithTheFilesError()
		{
			string folder = Path.Combine(farm.DataFolder, "upload");
			Directory.CreateDirectory(folder);
			// Links to a drive that is gone: listed, but they cannot be read.
			foreach (var name in new[] { "a.txt", "b.txt" })
				System.Diagnostics.Process.Start("ln", $"-s /missing/{name} \"{Path.Combine(folder, name)}\"").WaitForExit();
			var source = new WorkflowMigrator.FilesUploadWizard.LocalFilesSource();
			// The folder and all its subfolders are enumerated.
			source.SetFolder(folder, WorkflowMigrator.FilesUploadWizard.EnumSubfolders.AllFoldersAndFiles);
			var action = new WorkflowMigrator.FilesUploadWizard.UploadFilesAction(a, source, false, new LogFile(farm.DataFolder, "test.log")) { IsUseExisting = true, DocumentLibraryName = "Documents" };
			// The first failing file gets Skip and the second Cancel. A third request would throw,
			// because Dequeue on an empty queue throws.
			var answers = new Queue<FileCopyFailedDialogResult>(new[] { FileCopyFailedDialogResult.Skip, FileCopyFailedDialogResult.Cancel });
			// The handler sets the answer and HasDialogResult, so the action continues without
			// showing a dialog.
			action.UserDialogRequested += (s, e) =>
			{
				((IFileCopyFailedDialog)e.Dialog).Result = answers.Dequeue();
				e.HasDialogResult = true;
			};
			action.Run();
			// Cancel after a Skip ends the run as Failed, with the second file's
			// FileNotFoundException as its error.
			Assert.Equal(PageActionState.Failed, action.RunResult);
			Assert.IsType<FileNotFoundException>(action.Error);
		}

		private NodeSite Site(string web)
		{
			// Every site is added with login and password authentication, using the farm's one
			// user.
			return new NodeSite(farm.Retry, web, farm.SiteUrl(web), SiteAuthenticationMethod.LoginPassword, StandInFarm.User, StandInFarm.Password);
		}

		private NodeLists ConnectedLists()
		{
			var site = Site("sites/a");
			Console.Nodes.Single().AddChildNode(site);
			site.Connect();
			// The lists node appears only after connecting. The wait is for it to exist, finish
			// its refresh and hold at least one list.
			Pump(() => site.GetFirstChild<NodeLists>() is NodeLists n && !n.IsRefreshInProgress && n.AllLists.Any());
			return site.GetFirstChild<NodeLists>();
		}

		/// <summary>
		/// Next on each page once it is shown and valid (pages that load in the background move on by
		/// themselves), then waits for the actions; each must succeed. Gives the texts of the dialogs
		/// that came up.
		/// </summary>
		private static string Run(WizardForm wizard, PageActions actions, params WizardPage[] pages)
		{
			// Some callers have already shown the wizard while they filled in pages.
			if (!wizard.Visible)
				wizard.Show();
			// Every dialog raised by the pages or the actions is answered. The actions page is
			// valid once its actions have finished.
			string texts = Answered(() =>
			{
				foreach (var page in pages)
					Next(wizard, page);
				Pump(() => actions.IsDataValid);
			});
			foreach (var action in actions.Actions)
				Assert.True(action.RunResult == PageActionState.Success, action.Name + ": " + action.Error + action.DetailedMessage + texts);
			return texts;
		}

		/// <summary>
		/// Shows the wizard with the context of a site that is not there as its target, past its target
		/// site page, until the page is enabled; gives the texts of the dialogs that came up.
		/// </summary>
		internal static string Unreachable(StandInFarm farm, WorkflowMigrator.MigrateWizard.Wizard wizard, WizardPage page)
		{
			// A context for sites/gone becomes the target, and PageTargetSite is skipped so that
			// this context stays in use.
			wizard.TargetClientContext = new ClientContextEx(farm.SiteUrl("sites/gone"), farm.Retry.Create());
			wizard.SkipPage(wizard.PageTargetSite);
			wizard.Show();
			var panel = page.Controls.Find("panelControls", true).Single();
			return Answered(() =>
			{
				Next(wizard, wizard.PageWelcome);
				// The page reports the failure and enables its panel again; both conditions are
				// waited for.
				Pump(() => page.Parent != null && panel.Enabled);
			});
		}

		/// <summary>
		/// Closes the dialogs that come up meanwhile (message boxes, the trial warning) and gives
		/// their labels' texts.
		/// </summary>
		internal static string Answered(Action act)
		{
			// Collected across ticks. Each dialog adds its labels joined by "|" plus a trailing
			// "|", so labels A and B give "A|B|" and a dialog whose labels add no text gives "|".
			string texts = "";
			using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
			{
				// A WinForms timer ticks on the UI thread only while messages are pumped, by
				// Pump's DoEvents or by a modal dialog's own loop.
				timer.Tick += (s, e) =>
				{
					// The wizards themselves are never closed. ToArray copies OpenForms first,
					// because closing a form changes that collection.
					foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is WizardForm)).ToArray())
					{
						texts += string.Join("|", dialog.Controls.OfType<Label>().Select(l => l.Text)) + "|";
						dialog.Close();
					}
				};
				timer.Start();
				// The using disposes the timer after act returns, so no dialog raised after this
				// call is closed.
				act();
			}
			return texts;
		}

		internal static T Find<T>(Control parent) where T : Control
		{
			// Depth-first with the parent checked first: returns the first control of type T in
			// the tree, or null if there is none.
			return parent as T ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
		}

		internal static void Next(WizardForm wizard, WizardPage page)
		{
			// Waits until the page is the one shown and its data is valid, because moving forward
			// from an invalid page does not leave it.
			Pump(() => page.Parent != null && page.IsDataValid);
			wizard.MoveForwardPage();
		}

		internal static void Pump(Func<bool> done)
		{
			// Runs the message loop every 20 ms for up to 30 seconds. done is checked once more
			// afterwards, and the test fails if it is still false.
			for (var end = DateTime.UtcNow.AddSeconds(30); !done() && DateTime.UtcNow < end; Thread.Sleep(20))
				Application.DoEvents();
			Assert.True(done());
		}
	}
}
