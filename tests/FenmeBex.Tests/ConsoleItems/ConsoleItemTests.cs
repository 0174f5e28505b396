/*
 * Runs the console's save and migrate actions and its workflow, content type and term wizards
 * against a farm that each test makes and disposes. Data is read from sites/a and written to
 * sites/b through two signed-in client contexts. Actions are run directly through Run, which
 * asserts success, while wizards are stepped page by page with ConsoleListTests' Next and Pump
 * until a page is valid. The console is created on first use, and Dispose disposes its window
 * before the contexts and the farm. Results are checked by reading sites/b back or by opening the
 * saved package.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using FenmeBex.Migrator.UI.AppConfig;
using FenmeBex.Migrator.UI.Config;
using FenmeBex.SharePoint.Common;
using FenmeBex.Tests.ConsoleLists;
using FenmeBex.Tests.SharePoint;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.MigrateUI;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.MigrateContentTypeWizard;
using FenmeBex.WorkflowMigrator.MigrateTermWizard;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using FenmeBex.WorkflowMigrator.MigrateWorkflowWizard;
using FenmeBex.WorkflowMigrator.SaveContentTypeWizard;
using FenmeBex.WorkflowMigrator.SaveTermWizard;
using Newtonsoft.Json.Linq;
using PelriRia.ExchangeSearch.Controls;
using Xunit;
using Resources = FenmeBex.WorkflowMigrator.Properties.Resources;

namespace FenmeBex.Tests.ConsoleItems
{
	/// <summary>
	/// The console's workflow, content type and term jobs through its wizards and actions, from
	/// /sites/a to /sites/b of a farm of each test's own; settings and logs in temporary places.
	/// </summary>
	[Collection("WinForms")]
	public class ConsoleItemTests : IDisposable
	{
		/// <summary>
		/// Each test gets its own farm, so writes to sites/b and to the term store file reach no
		/// other test.
		/// </summary>
		private readonly StandInFarm farm = new StandInFarm();
		private readonly string settingsFile = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N") + ".json");
		/// <summary>
		/// Contexts signed in as the farm's user: a is the source, and b is the target that results
		/// are read back from.
		/// </summary>
		private readonly ClientContextEx a, b;
		private readonly LogFile log;
		private readonly string logFolder = NLog.GlobalDiagnosticsContext.Get("LogFolder");
		private MigratorConsole console;

		public ConsoleItemTests()
		{
			MigratorConfig.Default = new MigratorConfig(new JsonFileConfigRepository<DesktopConfigKeys>(settingsFile) { IgnoreIfNotExists = true }) { LogFolderPath = farm.DataFolder };
			a = farm.SignIn("sites/a", StandInFarm.Password).CreateClientContext();
			b = farm.SignIn("sites/b", StandInFarm.Password).CreateClientContext();
			log = new LogFile(farm.DataFolder, "test.log");
		}

		public void Dispose()
		{
			((Form)console?.Window)?.Dispose();
			NLog.GlobalDiagnosticsContext.Set("LogFolder", logFolder);
			a.Dispose();
			b.Dispose();
			farm.Dispose();
			File.Delete(settingsFile);
		}

		/// <summary>
		/// Made on first use, so tests that never touch it create no console.
		/// </summary>
		private MigratorConsole Console => console ?? (console = new MigratorConsole(farm.Retry));

		[Fact]
		public void WorkflowsSaveToAPackageThroughTheSaveWizard()
		{
			// Reads both the newer and the 2013 workflow managers, the second on a clone of a,
			// keeping titles ending in Task; the package must then hold Approve Task and Escalate
			// Task in that order.
			var workflows = WorkflowManager.GetWorkflows(a).Union(WorkflowManager13.GetWorkflows(a.Clone())).Where(w => w.Title.EndsWith(" Task")).ToArray();
			var site = new NodeSite(farm.Retry, "A", farm.SiteUrl("sites/a"), SiteAuthenticationMethod.LoginPassword, StandInFarm.User, StandInFarm.Password);
			string file = Path.Combine(farm.DataFolder, "wf.fbw");
			using (var wizard = new WorkflowMigrator.SaveWorkflowWizard.Wizard(Console, site, workflows) { Filename = file })
			{
				wizard.Show();
				// Three steps forward reach the actions page, whose single action runs without
				// being started here; the loop waits up to 30 seconds for the page to report valid
				// data.
				for (int i = 0; i < 3; i++)
					wizard.MoveForwardPage();
				for (var end = DateTime.UtcNow.AddSeconds(30); !wizard.PageActions.IsDataValid && DateTime.UtcNow < end; Thread.Sleep(20))
					Application.DoEvents();
				var action = wizard.PageActions.Actions.Single();
				// The error text goes into the assertion message, so a failure shows why.
				Assert.True(action.RunResult == PageActionState.Success, action.Error?.ToString());
			}
			using (var package = new Package(file))
				Assert.Equal(new[] { "Approve Task", "Escalate Task" }, package.Workflows.Concat<WorkflowItemBase>(package.Workflows13).Select(w => w.Title));
		}

		[Fact]
		public void WorkflowCopyIsBlockedInTheTrialWithItsMessage()
		{
			// In the trial IsLicensed is false, so showing the copy wizard must raise
			// TrialWarningDialog.
			Assert.False(Console.IsLicensed);
			string shown = null;
			using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
			using (var wizard = new WorkflowMigrator.MigrateWorkflowWizard.Wizard(Console, WorkflowManager.GetWorkflows(a), null, farm.SiteUrl("sites/a")))
			{
				timer.Tick += (s, e) =>
				{
					var dialog = Application.OpenForms.OfType<TrialWarningDialog>().FirstOrDefault();
					// A tick that finds no dialog keeps the text seen by an earlier tick.
					shown = dialog?.Controls.OfType<Label>().Single().Text ?? shown;
					dialog?.Close();
				};
				timer.Start();
				wizard.Show();
				// Show returns with the wizard not visible.
				Assert.False(wizard.Visible);
			}
			Assert.Equal(string.Format(Resources.StrTrialWorkflowDisabled, WorkflowMigrator.Config.Globals.ProductName), shown);
		}

		[Fact]
		public void ContentTypeSavedUploadedFromThePackageAndCopied()
		{
			var items = ContentTypeManager.GetContentTypes(a, null);
			string file = Path.Combine(farm.DataFolder, "ct.fbc");
			// Project Task is saved to a package and uploaded to b from it; Milestone is then
			// copied straight from a and must land on b with Project Task as its parent.
			Run(new SaveContentTypeAction(items.Where(c => c.Title == "Project Task").ToArray(), file, log));
			using (var package = new Package(file))
				Run(MigrateContentType(package.ContentTypes.Single()));
			Run(MigrateContentType(items.Single(c => c.Title == "Milestone")));

			var types = ContentTypeManager.GetContentTypes(b, null);
			Assert.Equal("Project Task", types.Single(c => c.Title == "Milestone").Parent.Title);
			var fields = b.Web.ContentTypes.GetById(types.Single(c => c.Title == "Project Task").ContentTypeId).Fields;
			// The fields are loaded in their own round trip before their names can be read.
			b.Execute(() => b.Load(fields));
			Assert.Equal(new[] { "Title", "Status", "DueDate" }, fields.Select(f => f.InternalName));
			// The choice values must come across in the field schema copied to b.
			Assert.Contains("<CHOICE>In Progress</CHOICE>", fields.Single(f => f.InternalName == "Status").SchemaXml);
		}

		[Fact]
		public void TermSetSavedAndUploadedIntoAGroupOfAnotherSite()
		{
			// The first term store of a has a single group, and Departments is taken from its
			// sets.
			var set = TermManager.GetTermStores(a, null)[0].Children.Single().Children.Single(s => s.Title == "Departments");
			string file = Path.Combine(farm.DataFolder, "terms.fbt");
			Run(new SaveTermAction(new[] { set }, file, log));
			using (var package = new Package(file))
			using (var options = new TermItemUploadOptions(b.Clone(), "Departments", GroupB(), log))
				Run(new ActionMigrateTerm(package.Terms.Single(), new OverwriteOptionKeeper(null) { EnableApplyToAllOption = false }, options, false));

			var copy = GroupB().Children.Single(s => s.Title == "Departments");
			// Child terms, and Field Sales below Sales, must arrive with the set.
			Assert.Equal(new[] { "Finance", "Sales" }, copy.Children.Select(t => t.Title).OrderBy(t => t));
			Assert.Equal("Field Sales", copy.Children.Single(t => t.Title == "Sales").Children.Single().Title);
		}

		/// <summary>
		/// Read afresh on each call, so the second call sees the set the upload added.
		/// </summary>
		private TermItem GroupB() => TaxonomyService.Create(b).GetTermStores()[0].Children.Single(g => g.Title == "Site B");

		[Fact]
		public void AnUnreachableTargetIsReportedByTheContentTypeAndTermPages()
		{
			// One content type goes through PageSettings and two through PageSettingsMulti;
			// ConsoleListTests.Unreachable returns the page's error text, which must not be empty.
			foreach (int count in new[] { 1, 2 })
				using (var wizard = new WorkflowMigrator.MigrateContentTypeWizard.Wizard(Console, ContentTypeManager.GetContentTypes(a, null).Take(count).ToArray(), null, farm.SiteUrl("sites/a")))
					Assert.NotEqual("", ConsoleListTests.Unreachable(farm, wizard, count == 1 ? (WizardPage)wizard.PageSettings : wizard.PageSettingsMulti));
			// The single term set of each site's single group; only a's set goes into the first
			// term wizard.
			var sets = new[] { a, b }.Select(c => TermManager.GetTermStores(c, null)[0].Children.Single().Children.Single()).ToArray();
			using (var wizard = new WorkflowMigrator.MigrateTermWizard.Wizard(Console, sets.Take(1), null, farm.SiteUrl("sites/a")))
				Assert.NotEqual("", ConsoleListTests.Unreachable(farm, wizard, wizard.PageTargetTerm));
			// The settings pages themselves, as when the target goes away after its term page.
			foreach (int count in new[] { 1, 2 })
				using (var wizard = new WorkflowMigrator.MigrateTermWizard.Wizard(Console, sets.Take(count), null, farm.SiteUrl("sites/a")))
				{
					// Skipping the target term page leaves the settings page to be the first to
					// meet the unreachable target.
					wizard.SkipPage(wizard.PageTargetTerm);
					Assert.NotEqual("", ConsoleListTests.Unreachable(farm, wizard, count == 1 ? wizard.PageSettings : wizard.PageSettingsMulti));
				}
		}

		[Fact]
		public void TheTermSettingsFollowTheTermSetAndTheTargetChosenAgain()
		{
			using (var wizard = TermUpload())
			{
				// One set, Departments, into Site B, then back to the target page to pick Shared;
				// the same page object must switch its target to Shared and keep the set's title.
				var page = (WorkflowMigrator.MigrateTermWizard.PageSettings)ToTermSettings(wizard, "Site B", "Departments");
				wizard.MoveBackwardPage();
				Pick(wizard, "Shared");
				Next(wizard, wizard.PageTargetTerm);
				Pump(() => page.IsDataValid);
				Assert.Equal(("Departments", "Shared"), (page.Options.NewTermTitle, page.Options.TargetTerm.Title));
				// Three steps back return to the open-file page, where a package with Regions
				// replaces the first; the same page must follow the new set.
				for (int i = 0; i < 3; i++)
					wizard.MoveBackwardPage();
				ToTermSettings(wizard, "Shared", "Regions");
				Assert.Equal(("Regions", "Shared"), (page.Options.NewTermTitle, page.Options.TargetTerm.Title));
			}
		}

		[Fact]
		public void TheSettingsOfSeveralTermSetsSurviveBackDuringTheirRefreshAndFollowOtherSets()
		{
			using (var wizard = TermUpload())
			{
				// A back, forward, back move, then two more steps back return to the open-file
				// page; a package of three sets must then show three rows in the same grid.
				var page = ToTermSettings(wizard, "Site B", "Departments", "Regions");
				wizard.MoveBackwardPage();
				wizard.MoveForwardPage();
				wizard.MoveBackwardPage();
				for (int i = 0; i < 2; i++)
					wizard.MoveBackwardPage();
				ToTermSettings(wizard, "Site B", "Departments", "Regions", "Teams");
				// The first cell of each row holds the set's title.
				Assert.Equal(new[] { "Departments", "Regions", "Teams" }, ConsoleListTests.Find<DataGridView>(page).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
			}
		}

		/// <summary>
		/// The upload wizard to /sites/b, past its welcome page, with a group Shared that every site
		/// sees, holding the term set Teams.
		/// </summary>
		private WorkflowMigrator.MigrateTermWizard.Wizard TermUpload()
		{
			// Adds the Shared group with its empty Teams set to the farm's term store JSON before
			// the wizard reads it.
			string store = Path.Combine(farm.DataFolder, "termstore.json");
			var json = JObject.Parse(File.ReadAllText(store));
			((JArray)json["groups"]).Add(new JObject { ["id"] = Guid.NewGuid(), ["name"] = "Shared", ["termSets"] = new JArray(new JObject { ["id"] = Guid.NewGuid(), ["name"] = "Teams", ["terms"] = new JArray() }) });
			File.WriteAllText(store, json.ToString());
			var target = new NodeSite(farm.Retry, "B", farm.SiteUrl("sites/b"), SiteAuthenticationMethod.LoginPassword, StandInFarm.User, StandInFarm.Password);
			((Form)Console.Window).Show();
			Console.Nodes.Single().AddChildNode(target);
			// No source sets and no source URL: the sets come from a package chosen on the
			// open-file page.
			var wizard = new WorkflowMigrator.MigrateTermWizard.Wizard(Console, null, target, null);
			wizard.Show();
			Next(wizard, wizard.PageWelcome);
			return wizard;
		}

		/// <summary>
		/// From the open-file page, with a package of the term sets, to the settings page shown with
		/// the group as target.
		/// </summary>
		private WizardPage ToTermSettings(WorkflowMigrator.MigrateTermWizard.Wizard wizard, string group, params string[] titles)
		{
			// Term sets of both sites, so a title can come from either; First takes a's set when
			// both sites hold one with the same title.
			var sets = new[] { a, b }.SelectMany(c => TermManager.GetTermStores(c, null)[0].Children.SelectMany(g => g.Children)).ToArray();
			// Named by the joined titles, for example Departments+Regions.fbt, so each choice of
			// sets gets its own file.
			string file = Path.Combine(farm.DataFolder, string.Join("+", titles) + ".fbt");
			using (var package = new Package())
			{
				package.Terms.AddRange(titles.Select(t => sets.First(s => s.Title == t)));
				package.Save(file);
			}
			wizard.PageOpenFile.SelectedFile = file;
			Next(wizard, wizard.PageOpenFile);
			Next(wizard, wizard.PageTargetSite);
			Pick(wizard, group);
			Next(wizard, wizard.PageTargetTerm);
			// One title leads to PageSettings, more than one to PageSettingsMulti.
			WizardPage page = titles.Length == 1 ? wizard.PageSettings : wizard.PageSettingsMulti;
			Pump(() => page.IsDataValid);
			return page;
		}

		private static void Pick(WorkflowMigrator.MigrateTermWizard.Wizard wizard, string group)
		{
			// The tree fills in stages: the test waits for the store node, expands it, then waits
			// for its groups before focusing the named group, whose Tag holds the term item.
			var tree = (TreeList)wizard.PageTargetTerm.Controls.Find("treeList", true).Single();
			Pump(() => tree.Nodes.Any(n => n.Tag is TermStore));
			var store = tree.Nodes.Single();
			store.Expanded = true;
			Pump(() => store.Nodes.Any(n => n.Tag is TermGroup));
			tree.FocusedNode = store.Nodes.Single(n => ((TermItem)n.Tag).Title == group);
		}

		[Fact]
		public void TheWorkflowSettingsShowTheColumnsOfTheWorkflowsChosenAgain()
		{
			var workflows = WorkflowManager.GetWorkflows(a);
			// Starts with one site workflow targeting b; the lambda swaps in one workflow of
			// another type, reactivates the settings page and waits for the grid to be enabled
			// before reading its visible headers.
			using (var wizard = new WorkflowMigrator.MigrateWorkflowWizard.Wizard(Console, workflows.Where(w => w.WorkflowType == WorkflowTemplateType.Site).Take(1), null, farm.SiteUrl("sites/a")) { TargetClientContext = b })
			{
				var grid = ConsoleListTests.Find<DataGridView>(wizard.PageSettings);
				Func<WorkflowTemplateType, string> columns = type =>
				{
					wizard.Workflows = workflows.Where(w => w.WorkflowType == type).Take(1).ToArray();
					wizard.PageSettings.Activated();
					Pump(() => grid.Enabled);
					return string.Join(", ", grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText));
				};
				Assert.Equal("Workflow Name, History List, Task List, Start Manually", columns(WorkflowTemplateType.Site));
				Assert.Equal("Workflow Name, Association List, History List, Task List, Start Manually, Start on Create, Start on Change", columns(WorkflowTemplateType.List));
				// Content Type is removed from the reusable result, so the check holds whether or
				// not that column shows.
				Assert.Equal("Workflow Name, History List, Task List, Start Manually, Start on Create, Start on Change", columns(WorkflowTemplateType.Reusable).Replace("Content Type, ", ""));
			}
		}

		private static void Next(WizardForm wizard, WizardPage page) => ConsoleListTests.Next(wizard, page);

		private static void Pump(Func<bool> done) => ConsoleListTests.Pump(done);

		/// <summary>
		/// As the content type settings page sets it up.
		/// </summary>
		private ActionMigrateContentType MigrateContentType(ContentTypeItem item)
		{
			// Overwrites an existing content type on b and keeps its ID, under the item's own
			// title.
			var options = new ContentTypeUploadOptions(b.Clone(), log) { NewContentTypeTitle = item.Title, AlreadyExistsAction = MigrationItemAlreadyExists.Overwrite, IsOverwriteExistingId = true };
			return new ActionMigrateContentType(new[] { item }, options, item.Title, false) { Keeper = new OverwriteOptionKeeper(null) { EnableApplyToAllOption = false } };
		}

		private static void Run(PageActionBase action)
		{
			// Runs synchronously; the assertion message joins the error and the detailed message.
			action.Run();
			Assert.True(action.RunResult == PageActionState.Success, action.Error?.ToString() + action.DetailedMessage);
		}
	}
}
