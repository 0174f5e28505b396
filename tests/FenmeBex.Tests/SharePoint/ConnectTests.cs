/*
 * Tests the sign-in path on sites/a of the shared StandInFarm: Login through SignIn, then
 * TestConnection, then a client context that loads the web, the current user and the site usage in
 * one Execute batch, then a SitesWebService call. A wrong password does not fail at SignIn; it
 * fails at TestConnection.
 */
using FenmeBex.WorkflowManagement.WebServiceWrappers;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Xunit;

namespace FenmeBex.Tests.SharePoint
{
	/// <summary>
	/// The connect path as the desktop console's NodeSite runs it with a login and password.
	/// </summary>
	[Collection(nameof(StandInFarm))]
	public class ConnectTests
	{
		private readonly StandInFarm farm;

		public ConnectTests(StandInFarm farm)
		{
			this.farm = farm;
		}

		[Fact]
		public void LoginTestConnectionAndContextReachTheWebAndItsServices()
		{
			var auth = farm.SignIn("sites/a", StandInFarm.Password);
			auth.TestConnection(null);
			using (var context = auth.CreateClientContext())
			{
				context.Execute(() =>
				{
					context.Load(context.Web);
					context.Load(context.Web.CurrentUser);
					// Only Usage is requested for the site, and that is all the storage check
					// reads.
					context.Load(context.Site, s => s.Usage);
				});
				using (var sites = new SitesWebService(context))
					Assert.Equal(farm.SiteUrl("sites/a"), sites.GetUpdatedFormDigestInformation().WebFullUrl);

				Assert.Equal(SharePointClientAuthenticator.Authentication.Ntlm, auth.AuthenticationMethod);
				Assert.Equal("Site A", context.Web.Title);
				Assert.Equal(StandInFarm.User, context.Web.CurrentUser.LoginName);
				Assert.Equal(SharePointGeneration.Sp2013, context.Generation);
				Assert.True(context.Site.Usage.Storage > 0);
			}
		}

		[Fact]
		public void WrongPasswordEndsInUnauthorized()
		{
			var auth = farm.SignIn("sites/a", "wrong");
			Assert.Throws<ClientContextUnauthorizedException>(() => auth.TestConnection(null));
		}
	}
}
