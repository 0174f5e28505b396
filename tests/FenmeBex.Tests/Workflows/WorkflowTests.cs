/*
 * Tests reading, saving, uploading and deleting workflows against the shared StandInFarm, through
 * WorkflowManager for WorkflowItem and WorkflowManager13 for WorkflowItem13. Save reads the chosen
 * titles from sites/a into a Package written to a temporary zip. The upload tests reopen that zip,
 * so the items arrive with no context, and upload them to sites/b with options from Options that
 * set a list, a title and manual start. Each test deletes its zip at the end. The upload test
 * deletes the copies it made and checks that none of their titles remain.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using FenmeBex.Tests.SharePoint;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Xunit;

namespace FenmeBex.Tests.Workflows
{
	/// <summary>
	/// The workflow engine as the desktop console's workflow node and wizards (and the command line) call it.
	/// </summary>
	[Collection(nameof(StandInFarm))]
	public class WorkflowTests
	{
		private readonly StandInFarm farm;

		public WorkflowTests(StandInFarm farm)
		{
			this.farm = farm;
		}

		[Fact]
		public void SiteWorkflowsReadWithTheKindsTheTreeShows()
		{
			using (var context = Connect("sites/a"))
			{
				// The two managers' results are merged with Union and keyed by title, so
				// ToDictionary throws if two workflows share a title.
				var workflows = WorkflowManager.GetWorkflows(context).Union(WorkflowManager13.GetWorkflows(context.Clone())).ToDictionary(w => w.Title);
				Assert.Equal(new[] { "Approve Task", "Escalate Task", "Review Document", "Weekly Cleanup" }, workflows.Keys.OrderBy(t => t));
				// Kind packs template type, engine and associated list into one tuple, so each
				// workflow is checked in a single comparison. The site workflow has no list, hence
				// null.
				Assert.Equal((WorkflowTemplateType.List, WorkflowEngineKind.SP2010, "Tasks"), Kind(workflows["Approve Task"]));
				Assert.Equal((WorkflowTemplateType.List, WorkflowEngineKind.SP2013, "Tasks"), Kind(workflows["Escalate Task"]));
				Assert.Equal((WorkflowTemplateType.Reusable, WorkflowEngineKind.SP2010, "Documents"), Kind(workflows["Review Document"]));
				Assert.Equal((WorkflowTemplateType.Site, WorkflowEngineKind.SP2010, null), Kind(workflows["Weekly Cleanup"]));
				Assert.True(workflows["Review Document"].IsStartOnCreate && workflows["Review Document"].IsReusable);
				Assert.Equal("Stand-in Admin", workflows["Approve Task"].ModifiedBy.DisplayName);
				// The cast to WorkflowItem13 reaches the subscriptions' lists, which only the 2013
				// item exposes here.
				Assert.Equal("Tasks", ((WorkflowItem13)workflows["Escalate Task"]).SubscriptionLists.Single().Name);
				// A non-empty Guid shows that the site has a default workflow history list.
				Assert.NotEqual(Guid.Empty, new WorkflowListService(context, new TraceLogWriter()).GetDefaultWorkflowHistoryList());
			}
		}

		[Fact]
		public void SavedWorkflowsUploadToAnotherSiteAndAreDeletedThere()
		{
			string file = Save("Approve Task", "Escalate Task");
			using (var package = new Package(file))
			using (var target = Connect("sites/b"))
			{
				Guid issues = ListId(target, "Issues");
				// Concat<WorkflowItemBase> runs 2010 and 2013 items through one loop. Each item is
				// uploaded four times with fresh options: plain, duplicate, rename and overwrite.
				foreach (var workflow in package.Workflows.Concat<WorkflowItemBase>(package.Workflows13))
				{
					// Items read from a saved package carry no context, so the target comes only
					// from the options.
					Assert.Null(workflow.Context);
					var options = Options(target, issues, null);
					workflow.Upload(options);
					// Both kinds report Status in UnavailableFields when bound to Issues on
					// sites/b.
					Assert.Equal(new[] { "Status" }, options.UnavailableFields.Select(f => f.InternalName));
					// The 2010 one refers to /sites/a's Projects list, which /sites/b lacks.
					Assert.Equal(workflow is WorkflowItem ? new[] { new Guid("3c1e7a52-8d0b-4f6e-9a21-5b7c0d4e8f13") } : new Guid[0], options.UnavailableLists.Select(l => l.Id));
					// The workflow now exists from the first upload, so uploading it again with
					// unchanged options throws.
					Assert.Throws<WorkflowAlreadyExistsException>(() => workflow.Upload(Options(target, issues, null)));
					var renamed = Options(target, issues, null);
					// RenameItem adds a second copy titled with the suffix (2) and sets
					// IsItemExisted.
					renamed.AlreadyExistsAction = MigrationItemAlreadyExists.RenameItem;
					workflow.Upload(renamed);
					Assert.True(renamed.IsItemExisted);
					Assert.Equal(workflow.Title + " (2)", renamed.WorkflowTitle);
					var overwrite = Options(target, issues, null);
					// OverwriteItem replaces the existing copy instead of adding one, and still
					// sets IsItemExisted.
					overwrite.AlreadyExistsAction = MigrationItemAlreadyExists.OverwriteItem;
					workflow.Upload(overwrite);
					Assert.True(overwrite.IsItemExisted);
				}
				var copies = WorkflowManager.GetWorkflows(target).Concat(WorkflowManager13.GetWorkflows(target)).Where(w => w.Title.StartsWith("Approve") || w.Title.StartsWith("Escalate")).ToList();
				// After the loop each workflow has its plain and its (2) copy, which makes four in
				// all, every one bound to Issues.
				Assert.Equal(4, copies.Count);
				Assert.All(copies, w => Assert.Equal("Issues", w.AssociatedListTitle));
				// The 2010 copy's markup must now hold sites/b's own Documents list id, formatted
				// in braces.
				string xoml = File.ReadAllText(Path.Combine(farm.DataFolder, "sites", "b", "_files", "Workflows", "Approve Task", "Approve Task.xoml"));
				Assert.Contains(ListId(target, "Documents").ToString("B"), xoml);

				// Delete is called on the items read from the target. Both managers are then read
				// again to check that none of those titles remains.
				copies.ForEach(w => w.Delete());
				Assert.DoesNotContain(WorkflowManager.GetWorkflows(target).Concat(WorkflowManager13.GetWorkflows(target)), w => copies.Any(c => c.Title == w.Title));
			}
			File.Delete(file);
		}

		[Fact]
		public void MarkupTheTargetCannotCompileRaisesWorkflowPublishException()
		{
			string file = Save("Weekly Cleanup");
			// The zip is opened in Update mode to replace the only .xoml entry, under the same
			// name, with an unclosed root element. The package still loads, but the markup cannot
			// compile.
			using (var zip = ZipFile.Open(file, ZipArchiveMode.Update))
			{
				var entry = zip.Entries.Single(e => e.FullName.EndsWith(".xoml"));
				string name = entry.FullName;
				entry.Delete();
				using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
					writer.Write("<SequentialWorkflowActivity>");
			}
			using (var package = new Package(file))
			using (var target = Connect("sites/b"))
			{
				// Weekly Cleanup is uploaded with Guid.Empty as the list and a new title. The
				// failed publish must leave no workflow of that title behind.
				var options = Options(target, Guid.Empty, "Broken Cleanup");
				var e = Assert.Throws<WorkflowPublishException>(() => package.Workflows.Single().Upload(options));
				Assert.Contains("could not be compiled", e.Message);
				Assert.DoesNotContain(WorkflowManager.GetWorkflows(target), w => w.Title == "Broken Cleanup");
			}
			File.Delete(file);
		}

		private static (WorkflowTemplateType, WorkflowEngineKind, string) Kind(WorkflowItemBase workflow)
		{
			return (workflow.WorkflowType, workflow.Platform, workflow.AssociatedListTitle);
		}

		/// <summary>
		/// Each upload gets its own options object, since the options record results such as
		/// UnavailableFields, IsItemExisted and WorkflowTitle.
		/// </summary>
		private static WorkflowItemUploadOptions Options(ClientContextEx target, Guid list, string title)
		{
			return new WorkflowItemUploadOptions(target, null, Guid.Empty, Guid.Empty) { AssociatedListId = list, WorkflowTitle = title, IsStartManually = true };
		}

		private static Guid ListId(ClientContextEx context, string title)
		{
			// GetByTitle only builds a query. Execute loads the list, after which Id is filled.
			var list = context.Web.Lists.GetByTitle(title);
			context.Execute(() => context.Load(list));
			return list.Id;
		}

		private ClientContextEx Connect(string web)
		{
			return farm.SignIn(web, StandInFarm.Password).CreateClientContext();
		}

		/// <summary>
		/// A package of /sites/a's workflows of those titles, as the save wizard writes it.
		/// </summary>
		private string Save(params string[] titles)
		{
			// A random file name in the temp folder keeps the packages of different tests apart.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
			using (var context = Connect("sites/a"))
			using (var package = new Package())
			{
				// Both managers share the one sites/a context here. OfType then splits the matches
				// by class into the package's two workflow collections.
				var workflows = WorkflowManager.GetWorkflows(context).Concat(WorkflowManager13.GetWorkflows(context)).Where(w => titles.Contains(w.Title)).ToArray();
				package.Workflows.AddRange(workflows.OfType<WorkflowItem>());
				package.Workflows13.AddRange(workflows.OfType<WorkflowItem13>());
				package.Save(file);
			}
			return file;
		}
	}
}
