using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FenmeBex.Tests.Lists;
using FenmeBex.Tests.SharePoint;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator;
using FenmeBex.WorkflowMigrator.CommandLine;
using Xunit;

namespace FenmeBex.Tests.CommandLine
{
	/// <summary>
	/// The command line as Program runs it: CommandLineArgs over the process's arguments, then CliProcess
	/// in trial mode (as on a machine without a licence) against the stand-in.
	/// </summary>
	public class CommandLineTests : IClassFixture<StandInFarm>
	{
		private readonly StandInFarm farm;

		public CommandLineTests(StandInFarm farm)
		{
			this.farm = farm;
		}

		private string Temp(string name) => Path.Combine(farm.DataFolder, name);

		/// <summary>
		/// The array CommandLineArgs receives starts with the executable's name, and the test's
		/// arguments follow it.
		/// </summary>
		private static CommandLineArgs Args(params string[] args) => new CommandLineArgs(new[] { "WorkflowMigratorCon.exe" }.Concat(args).ToArray());

		private void Run(string method, string web, params string[] args)
		{
			var login = new[] { "/user:" + StandInFarm.User, "/password:" + StandInFarm.Password };
			new CliProcess(Args(new[] { method, farm.SiteUrl(web) }.Concat(args).Concat(login).ToArray()), false, farm.Retry).Run();
		}

		private string[] ListTitles(string web)
		{
			using (var context = ListTests.Connect(farm, web))
				return ListManager.GetLists(context).Select(l => l.Title).ToArray();
		}

		[Fact]
		public void SaveWritesTheListsWithTheListsTheyLookUp()
		{
			string file = Temp("save.zip");
			Run("save", "sites/a", "/list:tasks", "/filename:" + file);
			// "/list:tasks" in lower case still finds "Tasks", and the package also holds
			// "Projects", the list Tasks looks up, in that order.
			using (var package = new Package(file))
				Assert.Equal(new[] { "Tasks", "Projects" }, package.Lists.Select(l => l.Title));
		}

		[Fact]
		public void UploadCreatesThePackagesListsAndLibraryFilesWithTheirVersionsOnTheTargetSite()
		{
			string file = Temp("upload.zip");
			Run("save", "sites/a", "/list:Tasks", "/list:Documents", "/filename:" + file);
			Run("upload", "sites/b", "/filename:" + file, "/rename", "/includeVersionHistory");
			Assert.Contains("Tasks", ListTitles("sites/b"));
			Assert.Contains("Projects", ListTitles("sites/b"));
			// The renamed library "Documents (1)" has the folder "Documents 1".
			Assert.Equal(File.ReadAllBytes(Temp("sites/a/_files/Shared Documents/Reports/logo.bmp")), File.ReadAllBytes(Temp("sites/b/_files/Documents 1/Reports/logo.bmp")));
			// Two files under the version folder of Welcome.txt means both earlier versions came
			// across with /includeVersionHistory.
			Assert.Equal(2, Directory.GetFiles(Temp("sites/b/_versions/Documents 1/Welcome.txt")).Length);
		}

		[Fact]
		public void SaveFilesWritesTheFilteredFilesWithTheirVersions()
		{
			string folder = Temp("files");
			Run("save-files", "sites/a", "/list:Documents", "/folder:" + folder, "/filter:*.txt", "/includeVersionHistory");
			// With the ordinal sort, "Welcome (v1.0).txt" comes before "Welcome.txt" because a
			// space sorts below '.'. The order is therefore v1.0, v1.1, then the current file.
			Assert.Equal(new[] { "Welcome (v1.0).txt", "Welcome (v1.1).txt", "Welcome.txt" },
				Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
		}

		[Fact]
		public void UploadFilesPutsTheFilteredFilesIntoTheLibraryKeepingFolders()
		{
			string folder = Temp("local");
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
			File.WriteAllText(Path.Combine(folder, "a (v1.0).txt"), "a0");
			File.WriteAllText(Path.Combine(folder, "b.doc"), "b");
			File.WriteAllText(Path.Combine(folder, "sub", "c.txt"), "c");
			// "a (v1.0).txt" is read as version 1.0 of a.txt and stored under _versions, not as a
			// file of its own. The *.txt filter leaves out b.doc, and the sub folder is kept.
			Run("upload-files", "sites/b", "/list:Documents", "/path:" + folder, "/filter:*.txt", "/includeVersionHistory");
			string library = Path.Combine(farm.DataFolder, "sites/b/_files/Shared Documents");
			Assert.Equal("c", File.ReadAllText(Path.Combine(library, "sub", "c.txt")));
			Assert.True(File.Exists(Path.Combine(library, "a.txt")));
			Assert.Equal("a0", File.ReadAllText(Path.Combine(farm.DataFolder, "sites/b/_versions/Shared Documents/a.txt/1.0")));
			Assert.False(File.Exists(Path.Combine(library, "a (v1.0).txt")));
			Assert.False(File.Exists(Path.Combine(library, "b.doc")));
		}

		[Fact]
		public void ExistingTargetsWrongNamesAndTheTrialEndTheRunWithTheirErrors()
		{
			string file = Temp("exists.zip");
			// An existing target file, even an empty one, stops save with a message naming
			// /overwrite; with /rename the package goes to "exists (1).zip" instead.
			File.WriteAllText(file, "");
			var e = Assert.ThrowsAny<Exception>(() => Run("save", "sites/a", "/list:Tasks", "/filename:" + file));
			Assert.Contains("/overwrite", e.Message);
			Run("save", "sites/a", "/list:Tasks", "/filename:" + file, "/rename");
			Assert.True(File.Exists(Temp("exists (1).zip")));

			Run("upload", "sites/b", "/filename:" + Temp("exists (1).zip"), "/list:Projects", "/rename");
			// The upload before this one put Projects on sites/b, so the same upload without
			// /rename fails.
			e = Assert.ThrowsAny<Exception>(() => Run("upload", "sites/b", "/filename:" + Temp("exists (1).zip"), "/list:Projects"));
			Assert.Contains("already exists", e.Message);

			e = Assert.ThrowsAny<Exception>(() => Run("save", "sites/a", "/list:Nope", "/filename:" + Temp("nope.zip")));
			// A run's error starts with the list's name and a colon.
			Assert.Equal("Nope: The specified list was not found.", e.Message);
			e = Assert.ThrowsAny<Exception>(() => Run("save-files", "sites/a", "/list:Tasks", "/folder:" + Temp("x")));
			Assert.Equal("Tasks: Save files only applies to document libraries.", e.Message);

			string workflows = Temp("workflows.zip");
			Run("save", "sites/a", "/workflow:Approve Task", "/filename:" + workflows);
			// Saving a workflow works in trial mode, but uploading it ends the run with the trial
			// message.
			e = Assert.ThrowsAny<Exception>(() => Run("upload", "sites/b", "/filename:" + workflows));
			Assert.Contains("not available in the trial version", e.Message);
		}

		[Fact]
		public void ArgumentsAreCheckedBeforeAnythingRuns()
		{
			string url = farm.SiteUrl("sites/a");
			// The method is accepted with leading dashes and in any case, and "/LIST" in any case.
			// "/path" fills Parameter.Folder, and "/overwrite:yes" sets IsOverwrite.
			var args = Args("--Save-Files", url, "/LIST:Documents", "/path:x", "/overwrite:yes");
			Assert.Equal(Method.SaveFiles, args.Method);
			Assert.Equal("x", args.Parameters[Parameter.Folder]);
			Assert.True(args.IsOverwrite);

			// Compares the exact message of the exception thrown while the arguments are parsed,
			// before any request is made.
			void Fails(string message, params string[] a) => Assert.Equal(message, Assert.ThrowsAny<Exception>(() => Args(a)).Message);
			Fails("Parameter Method is missing.");
			// A site given without scheme and host is rejected as the URL.
			Fails("Invalid parameter 'SharePoint site folderUrl'", "save", "sites/a", "/list:A");
			Fails("Parameter SharePoint list or workflow name is missing.", "save", url);
			Fails("Only SharePoint lists or workflows of the same type can be saved to one file.", "save", url, "/list:A", "/workflow:B", "/filename:f");
			Fails("Both username and password must be provided.", "save", url, "/list:A", "/filename:f", "/user:u");
			Fails("Cannot rename an existing file and overwrite one. Use either /overwrite or /rename switch when saving", "save", url, "/list:A", "/filename:f", "/rename", "/overwrite");
			Fails("Parameter Filename is missing.", "upload", url, "/list:A");
			Fails("Unknown parameter 'nope'", "save", url, "/list:A", "/nope");
			Fails("Invalid SharePoint target for upload. Only list or workflows are supported.", "upload-files", url, "/list:A", "/list:B");
			// A repeated /filename and an unknown method such as "copy" fail too; their messages
			// are not checked.
			Assert.ThrowsAny<Exception>(() => Args("save", url, "/list:A", "/filename:f", "/filename:g"));
			Assert.ThrowsAny<Exception>(() => Args("copy", url, "/list:A"));
		}

		/// <summary>
		/// Runs the command-line program in a process of its own, with the given HOME.
		/// </summary>
		internal static (int Code, string Output) Exe(string home, params string[] args)
		{
			// Starts WorkflowMigratorCon.exe from the test's base folder under mono, with every
			// argument wrapped in double quotes so paths with spaces stay whole.
			var start = new ProcessStartInfo("mono", string.Join(" ", new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WorkflowMigratorCon.exe") }.Concat(args).Select(a => "\"" + a + "\"")))
			{ UseShellExecute = false, RedirectStandardOutput = true };
			start.EnvironmentVariables["HOME"] = home;
			using (var process = Process.Start(start))
			{
				// Output is read to its end before WaitForExit, so the child cannot block on a
				// full output pipe while the test waits for it.
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return (process.ExitCode, output);
			}
		}

		[Fact]
		public void TheProgramStartsATrialOnAFreshMachineAndExitsWithItsCodes()
		{
			string home = Temp("home");
			Directory.CreateDirectory(home);
			// The exit codes seen are 1 with no arguments, 2 when save lacks its list and file,
			// and 3 when the run itself fails (here on a missing list).
			Assert.Equal(1, Exe(home).Code);
			Assert.Equal(2, Exe(home, "save", farm.SiteUrl("sites/a")).Code);
			var run = Exe(home, "save", farm.SiteUrl("sites/a"), "/list:Nope", "/filename:" + Temp("p.zip"), "/user:" + StandInFarm.User, "/password:" + StandInFarm.Password);
			Assert.Equal(3, run.Code);
			Assert.Contains("You are using the trial version", run.Output);
			Assert.Contains("Error: Nope: The specified list was not found.", run.Output);
			// A run under a fresh HOME leaves at least one .xml file somewhere below that folder.
			Assert.NotEmpty(Directory.GetFiles(home, "*.xml", SearchOption.AllDirectories));
		}
	}
}
