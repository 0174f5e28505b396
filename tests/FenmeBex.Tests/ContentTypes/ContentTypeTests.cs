/*
 * Tests content type uploads against a StandInFarm that each test creates and disposes, with
 * contexts on sites/a as source and sites/b as target. Options builds upload options with the
 * chosen already-exists action and IsOverwriteExistingId set. The tests cover uploading a type
 * that already exists, uploading a child before its parent exists on the target, and a list upload
 * that brings its content type along.
 */
using System;
using System.Linq;
using FenmeBex.Tests.SharePoint;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Xunit;

namespace FenmeBex.Tests.ContentTypes
{
	/// <summary>
	/// Content types against the stand-in, each test on a farm of its own, since they change it.
	/// </summary>
	public class ContentTypeTests
	{
		/// <summary>
		/// Id of the Project Task type on sites/a, which is also the parent of Milestone and of the
		/// Tasks list's type.
		/// </summary>
		private const string ProjectTask = "0x0100A1D5E1B2C3F44E0C9B7A6F5E4D3C2B1A";

		[Fact]
		public void ExistingContentTypeAsksThenUpdatesOrCopiesUnderANewTitleAndTheCopyDeletes()
		{
			using (var farm = new StandInFarm())
			using (var source = Connect(farm, "sites/a"))
			using (var target = Connect(farm, "sites/b"))
			{
				var item = ContentTypeManager.GetContentTypes(source, null).Single(c => c.Title == "Project Task");
				item.Upload(Options(target, MigrationItemAlreadyExists.Overwrite));

				// With Overwrite, the second upload finds the type already there and throws an
				// exception carrying its title.
				var ex = Assert.Throws<MigrationItemAlreadyExistsException>(() => item.Upload(Options(target, MigrationItemAlreadyExists.Overwrite)));
				Assert.Equal("Project Task", ex.Title);
				item.Upload(Options(target, MigrationItemAlreadyExists.Update));
				// Copy adds a second type under a numbered title with an id of its own.
				item.Upload(Options(target, MigrationItemAlreadyExists.Copy));

				var copy = ContentTypeManager.GetContentTypes(target, null).Single(c => c.Title.StartsWith("Project Task ("));
				Assert.Equal("Project Task (1)", copy.Title);
				// The copy's id has the same 0x0100 prefix followed by 32 hex digits, but differs
				// from the source id.
				Assert.Matches("^0x0100[0-9A-F]{32}$", copy.ContentTypeId);
				Assert.NotEqual(ProjectTask, copy.ContentTypeId);

				ContentTypeManager.DeleteContentType(target, copy.ContentTypeId);
				// After the copy is deleted, only one type whose title starts with Project Task
				// remains.
				Assert.Single(ContentTypeManager.GetContentTypes(target, null), c => c.Title.StartsWith("Project Task"));
			}
		}

		[Fact]
		public void MissingParentIsUploadedFirstAndBothKeepTheirIds()
		{
			using (var farm = new StandInFarm())
			using (var source = Connect(farm, "sites/a"))
			using (var target = Connect(farm, "sites/b"))
			{
				var item = ContentTypeManager.GetContentTypes(source, null).Single(c => c.Title == "Milestone");
				var options = Options(target, MigrationItemAlreadyExists.Overwrite);
				// A clone is uploaded, yet the original options then report the parent as
				// uploaded, so what the clone records shows up on the original.
				item.Upload((ContentTypeUploadOptions)options.Clone());
				Assert.True(options.IsAlreadyUploaded(ProjectTask));
				var uploaded = ContentTypeManager.GetContentTypes(target, null).Single(c => c.Title == "Milestone");
				Assert.Equal(new[] { item.ContentTypeId, ProjectTask }, new[] { uploaded.ContentTypeId, uploaded.Parent.ContentTypeId });
			}
		}

		[Fact]
		public void ListUploadPutsTheListsContentTypesOnTheTargetWebAndList()
		{
			using (var farm = new StandInFarm())
			using (var source = Connect(farm, "sites/a"))
			using (var target = Connect(farm, "sites/b"))
			{
				var tasks = ListManager.GetLists(source).Single(l => l.Title == "Tasks");
				Assert.Equal(ProjectTask, tasks.ContentTypes.Single().Parent.ContentTypeId);
				// The options get a clone of the target context; target itself is used again after
				// they are disposed.
				using (var options = new ListItemUploadOptions(target.Clone(), "Tasks", null))
				{
					var list = target.Web.Lists.GetById(tasks.Upload(options));
					// No message mentions a content type, so the type went over without complaint.
					Assert.DoesNotContain(options.Messages, m => m.Contains("content type"));
					target.Execute(() => target.Load(list.ContentTypes));
					// The list's copy of the type has an id that starts with the web type's id
					// followed by "00".
					Assert.StartsWith(ProjectTask + "00", list.ContentTypes.Single(c => c.Name == "Project Task").Id.StringValue);
				}
				Assert.Equal(ProjectTask, ContentTypeManager.GetContentTypes(target, null).Single(c => c.Title == "Project Task").ContentTypeId);
			}
		}

		private static ContentTypeUploadOptions Options(ClientContextEx target, MigrationItemAlreadyExists action)
		{
			// IsOverwriteExistingId is always set here, which is why uploaded types keep their
			// source ids in the tests above.
			return new ContentTypeUploadOptions(target, null) { AlreadyExistsAction = action, IsOverwriteExistingId = true };
		}

		private static ClientContextEx Connect(StandInFarm farm, string web)
		{
			return farm.SignIn(web, StandInFarm.Password).CreateClientContext();
		}
	}
}
