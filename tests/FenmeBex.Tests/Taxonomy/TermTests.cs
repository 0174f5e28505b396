/*
 * Tests reading, uploading and deleting managed metadata terms through TermManager,
 * TaxonomyService and TermItem.Upload. Each test creates and disposes its own StandInFarm, so one
 * test's writes never reach another. The helpers walk the first term store's groups. Departments
 * is the set of that name in the single group sites/a sees, SiteBGroup is the Site B group read
 * through TaxonomyService, and Upload sends an item into that group with a title and an
 * existing-item action and returns the resulting title.
 */
using System;
using System.Linq;
using FenmeBex.Tests.SharePoint;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.MigrateUI;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Xunit;

namespace FenmeBex.Tests.Taxonomy
{
	/// <summary>
	/// Terms against the stand-in, each test on a farm of its own, since they change it.
	/// </summary>
	public class TermTests
	{
		[Fact]
		public void TermStoreReadsDownToNestedTermsAndShowsOnlyTheSitesGroups()
		{
			using (var farm = new StandInFarm())
			using (var context = Connect(farm, "sites/a"))
			{
				var store = TermManager.GetTermStores(context, null).Single();
				// Single at both levels requires sites/a to see exactly one group, and that group
				// to hold exactly one set.
				var set = (TermSet)store.Children.Single().Children.Single();
				var sales = set.Children.First(t => t.Title == "Sales");
				Assert.True(sales.HasChildren);
				// Path joins the store, group, set and term titles with slashes, down to the
				// nested Field Sales.
				Assert.Equal("Managed Metadata Service/Site A/Departments/Sales/Field Sales", sales.Children.Single().Path);
			}
		}

		[Fact]
		public void ExistingSetThrowsByDefaultIsRenamedOrOverwrittenKeepingItsId()
		{
			using (var farm = new StandInFarm())
			using (var source = Connect(farm, "sites/a"))
			using (var target = Connect(farm, "sites/b"))
			{
				var set = Departments(source);
				// Site B's group starts with a single set, whose Id is kept for the overwrite
				// check.
				var regions = SiteBGroup(target).Children.Single();
				Assert.Throws<MigrationItemAlreadyExistsException>(() => Upload(set, target, "regions", MigrationItemAlreadyExists.Cancel));
				// Rename uploads under the first free suffix and reports it through NewTermTitle.
				Assert.Equal("regions (1)", Upload(set, target, "regions", MigrationItemAlreadyExists.Rename));
				// Overwrite keeps the existing set's Id, so afterwards the group holds only two
				// sets, and the overwritten set carries the Departments terms, such as Sales.
				Upload(set, target, "Regions", MigrationItemAlreadyExists.Overwrite);

				var sets = SiteBGroup(target).Children;
				Assert.Equal(new[] { "Regions", "regions (1)" }, sets.Select(s => s.Title).OrderBy(t => t));
				var overwritten = sets.Single(s => s.Title == "Regions");
				Assert.Equal(regions.Id, overwritten.Id);
				Assert.Contains(overwritten.Children, t => t.Title == "Sales");
			}
		}

		[Fact]
		public void DeletedTermIsGoneOnTheNextRead()
		{
			using (var farm = new StandInFarm())
			using (var context = Connect(farm, "sites/a"))
			{
				// Deletion goes through the term item itself. Departments is read again so the
				// check reflects the server, which leaves only Sales.
				Departments(context).Children.Single(t => t.Title == "Finance").DeleteItem();
				Assert.Equal(new[] { "Sales" }, Departments(context).Children.Select(t => t.Title));
			}
		}

		private static ClientContextEx Connect(StandInFarm farm, string web)
		{
			return farm.SignIn(web, StandInFarm.Password).CreateClientContext();
		}

		private static TermItem Departments(ClientContextEx context)
		{
			return TermManager.GetTermStores(context, null)[0].Children.Single().Children.Single(s => s.Title == "Departments");
		}

		private static TermItem SiteBGroup(ClientContextEx context)
		{
			return TaxonomyService.Create(context).GetTermStores()[0].Children.Single(g => g.Title == "Site B");
		}

		private static string Upload(TermItem item, ClientContextEx target, string title, MigrationItemAlreadyExists action)
		{
			// The Site B group is read again for every upload, so a set added by an earlier upload
			// is seen.
			using (var options = new TermItemUploadOptions(target.Clone(), title, SiteBGroup(target), null) { AlreadyExistsAction = action })
			{
				item.Upload(options);
				return options.NewTermTitle;
			}
		}
	}
}
