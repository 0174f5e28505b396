/*
 * Tests list and library operations through ListManager, ListItem.Upload and Package against one
 * StandInFarm shared by the class's tests. They cover uploading to an existing title, creating and
 * deleting a list, copying permissions from a saved package, and a lookup column that cannot be
 * created. Connect and Options are internal so that LibraryFileTests builds its contexts and
 * upload options the same way. Options is always given target.Clone(), and the original target is
 * kept for the checks that follow.
 */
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

		/// <summary>
		/// Signs in as StandInFarm.User with the correct password and returns a client context for
		/// the given web path on the server.
		/// </summary>
		internal static ClientContextEx Connect(StandInFarm farm, string web) => farm.SignIn(web, StandInFarm.Password).CreateClientContext();

		internal static ListItemUploadOptions Options(ClientContextEx target, string title) => new ListItemUploadOptions(target, title, null);

		[Fact]
		public void ExistingListThrowsUntilRenamedAndCreatedListsCanBeDeleted()
		{
			using (var source = Connect(farm, "sites/a"))
			using (var target = Connect(farm, "sites/b"))
			{
				var documents = ListManager.GetLists(source).Single(l => l.Title == "Documents");
				using (var options = Options(target.Clone(), "Documents"))
				{
					// Before AlreadyExistsAction is set, the upload throws. The exception carries
					// the clashing title and the same ListItem instance that was uploaded.
					var error = Assert.Throws<MigrationItemAlreadyExistsException>(() => documents.Upload(options));
					Assert.Equal("Documents", error.Title);
					Assert.Same(documents, error.Item);
					// Switching the same options to Rename makes the upload succeed under the
					// first free suffix, Documents (1). NewListTitle reports that title, and no
					// messages are left.
					options.AlreadyExistsAction = MigrationItemAlreadyExists.Rename;
					documents.Upload(options);
					Assert.Equal("Documents (1)", options.NewListTitle);
					Assert.Empty(options.Messages);
				}
				// sites/b now holds its own Documents and the renamed copy, so exactly two titles
				// start with Documents.
				Assert.Equal(2, ListManager.GetListTitles(target).Count(t => t.StartsWith("Documents")));

				// The new library is read back through GetLists, so its type and Id come from the
				// server, and DeleteList takes that Id.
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
			// The package is saved and closed before it is reopened, so the upload below reads the
			// Projects list from the saved file rather than from sites/a.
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
				// Upload returns the new list's Id. The list is then loaded together with its role
				// assignments, so the permissions can be checked on the server.
				options.IsCopyPermissions = true;
				var list = target.Web.Lists.GetById(package.Lists.Single().Upload(options));
				target.Execute(() =>
				{
					target.Load(list);
					target.Load(list.RoleAssignments);
				});
				// The admin assignment with Full Control is the only one on the list. The other
				// login from the package appears in the single message instead.
				Assert.True(list.HasUniqueRoleAssignments && list.RoleAssignments.Single().Member.LoginName == "admin" && list.RoleAssignments.Single().RoleDefinitionBindings.Single().Name == "Full Control");
				Assert.Contains("contoso\\former", options.Messages.Single());
			}
		}

		[Fact]
		public void MissingLookupListLeavesTheLookupColumnNotCreatedWithAMessage()
		{
			using (var source = Connect(farm, "sites/a"))
			using (var target = Connect(farm, "sites/a/projects"))
			{
				var tasks = ListManager.GetLists(source).Single(l => l.Title == "Tasks");
				using (var options = Options(target.Clone(), "Tasks"))
				{
					// With content types not copied, the Project column of Tasks is not created on
					// sites/a/projects. It is listed in FieldsNotCreated, and exactly one message
					// is left.
					options.IsCopyContentTypes = false;
					tasks.Upload(options);
					Assert.Equal(new[] { "Project" }, options.FieldsNotCreated);
					Assert.Single(options.Messages);
				}
			}
		}
	}
}
