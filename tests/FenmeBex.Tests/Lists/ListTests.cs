using System;
using System.IO;
using System.Linq;
using FenmeBex.Tests.SharePoint;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Xunit;
using SP = Microsoft.SharePoint.Client;

namespace FenmeBex.Tests.Lists
{
	/// <summary>
	/// Lists and libraries saved, reopened and uploaded through the engine as the list actions call it,
	/// on a farm of the class's own, since the tests change it.
	/// </summary>
	public class ListTests : IClassFixture<StandInFarm>
	{
		private readonly StandInFarm farm;

		public ListTests(StandInFarm farm)
		{
			this.farm = farm;
		}

		internal static ClientContextEx Connect(StandInFarm farm, string web) => farm.SignIn(web, StandInFarm.Password).CreateClientContext();

		internal static ListItemUploadOptions Options(ClientContextEx target, string title) => new ListItemUploadOptions(target, title, null);

		[Fact]
		public void SavedListsReopenFromPackageAndUploadToAnotherSiteWithLookupsAttachmentsAndVersions()
		{
			string file = Path.Combine(farm.DataFolder, "lists.zip");
			using (var source = Connect(farm, "sites/a"))
			using (var package = new Package())
			{
				var all = ListManager.GetLists(source);
				var tasks = all.Single(l => l.Title == "Tasks");
				Assert.Equal(new[] { "Projects" }, tasks.LookupListNames);
				package.Lists.AddRange(all.Where(l => l.Title == "Tasks" || l.Title == "Projects" || l.Title == "Documents"));
				package.Save(file);
			}

			using (var package = new Package(file))
			using (var target = Connect(farm, "sites/b"))
			{
				Assert.All(package.Lists, l => Assert.Null(l.Context));
				var documents = package.Lists.Single(l => l.Title == "Documents");
				Assert.Equal(ListType.DocumentLibrary, documents.Type);
				var logo = documents.Items.Single(i => i.FileRef.EndsWith("/Reports/logo.bmp")).File.GetContentReadStream();
				Assert.Equal(File.ReadAllBytes(Path.Combine(farm.DataFolder, "sites/a/_files/Shared Documents/Reports/logo.bmp")), ((MemoryStream)logo).ToArray());

				var sorted = new ListItemDependencySort(package.Lists).GetSorted().ToList();
				Assert.True(sorted.FindIndex(l => l.Title == "Projects") < sorted.FindIndex(l => l.Title == "Tasks"));
				var mapping = new ListRenameMappingDictionary();
				var caches = new ItemIdCacheCollection();
				foreach (var list in sorted)
				{
					var options = Options(target.Clone(), list.Title == "Documents" ? "Archive" : list.Title);
					options.ListRenameMapping = mapping;
					options.ItemIdCaches = caches;
					options.IsCopyFileVersions = true;
					using (options)
						list.Upload(options);
				}
			}

			using (var target = Connect(farm, "sites/b"))
			{
				var lists = ListManager.GetLists(target);
				Assert.Equal(3, lists.Single(l => l.Title == "Tasks").ItemCount);
				Assert.Equal(new[] { "Projects" }, lists.Single(l => l.Title == "Tasks").LookupListNames);
				var spTasks = target.Web.Lists.GetById(lists.Single(l => l.Title == "Tasks").Id);
				var items = spTasks.GetItems(SP.CamlQuery.CreateAllItemsQuery());
				var projects = target.Web.Lists.GetById(lists.Single(l => l.Title == "Projects").Id).GetItems(SP.CamlQuery.CreateAllItemsQuery());
				target.Execute(() =>
				{
					target.Load(items);
					target.Load(projects);
				});
				var report = items.Single(i => (string)i["Title"] == "Prepare the quarterly report");
				var office = projects.Single(p => (string)p["Title"] == "Office move");
				Assert.Equal((long)office.Id, items.Single(i => (string)i["Title"] == "Archive last year's files")["Project"]);
				target.Execute(() => target.Load(report.AttachmentFiles));
				Assert.Equal("notes.txt", report.AttachmentFiles.Single().FileName);

				string archive = Path.Combine(farm.DataFolder, "sites/b/_files/Archive");
				Assert.Equal(File.ReadAllBytes(Path.Combine(farm.DataFolder, "sites/a/_files/Shared Documents/Reports/logo.bmp")), File.ReadAllBytes(Path.Combine(archive, "Reports/logo.bmp")));
				Assert.Equal(2, Directory.GetFiles(Path.Combine(farm.DataFolder, "sites/b/_versions/Archive/Welcome.txt")).Length);
			}
		}

		[Fact]
		public void ExistingListThrowsUntilRenamedAndCreatedListsCanBeDeleted()
		{
			using (var source = Connect(farm, "sites/a"))
			using (var target = Connect(farm, "sites/b"))
			{
				var documents = ListManager.GetLists(source).Single(l => l.Title == "Documents");
				using (var options = Options(target.Clone(), "Documents"))
				{
					var error = Assert.Throws<MigrationItemAlreadyExistsException>(() => documents.Upload(options));
					Assert.Equal("Documents", error.Title);
					Assert.Same(documents, error.Item);
					options.AlreadyExistsAction = MigrationItemAlreadyExists.Rename;
					documents.Upload(options);
					Assert.Equal("Documents (1)", options.NewListTitle);
					Assert.Empty(options.Messages);
				}
				Assert.Equal(2, ListManager.GetListTitles(target).Count(t => t.StartsWith("Documents")));

				ListItem.CreateList(target, "Empty", SP.ListTemplateType.DocumentLibrary);
				var empty = ListManager.GetLists(target).Single(l => l.Title == "Empty");
				Assert.Equal(ListType.DocumentLibrary, empty.Type);
				ListManager.DeleteList(target, empty.Id);
				Assert.DoesNotContain("Empty", ListManager.GetListTitles(target));
			}
		}

		[Fact]
		public void CopiedPermissionsFromPackageBreakInheritanceAndReportUnknownPrincipals()
		{
			string file = Path.Combine(farm.DataFolder, "permissions.zip");
			using (var source = Connect(farm, "sites/a"))
			using (var package = new Package())
			{
				package.Lists.Add(ListManager.GetLists(source).Single(l => l.Title == "Projects"));
				package.Save(file);
			}
			using (var package = new Package(file))
			using (var target = Connect(farm, "sites/b"))
			using (var options = Options(target.Clone(), "Secret Projects"))
			{
				options.IsCopyPermissions = true;
				var list = target.Web.Lists.GetById(package.Lists.Single().Upload(options));
				target.Execute(() =>
				{
					target.Load(list);
					target.Load(list.RoleAssignments);
				});
				Assert.True(list.HasUniqueRoleAssignments && list.RoleAssignments.Single().Member.LoginName == "admin" && list.RoleAssignments.Single().RoleDefinitionBindings.Single().Name == "Full Control");
				Assert.Contains("contoso\\former", options.Messages.Single());
			}
		}

		[Fact]
		public void ItemCapStopsQuietlyAndMissingLookupListLeavesFieldNotCreated()
		{
			using (var source = Connect(farm, "sites/a"))
			using (var target = Connect(farm, "sites/a/projects"))
			{
				var tasks = ListManager.GetLists(source).Single(l => l.Title == "Tasks");
				using (var options = Options(target.Clone(), "Capped Tasks"))
				{
					options.IsCopyContentTypes = false;
					options.ItemProcessed += (s, e) => e.StopProcessing = e.ItemsProcessed >= 2;
					var id = tasks.Upload(options);
					Assert.Equal(2, ListManager.GetLists(target).Single(l => l.Id == id).ItemCount);
					Assert.Equal(new[] { "Project" }, options.FieldsNotCreated);
					Assert.Single(options.Messages);
				}
			}
		}
	}
}
