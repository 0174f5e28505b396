using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FenmeBex.Migrator.UI.AppConfig;
using FenmeBex.Migrator.UI.Config;
using FenmeBex.Network;
using FenmeBex.SharePoint.Common;
using FenmeBex.Tests.SharePoint;
using FenmeBex.WorkflowMigrator;
using FenmeBex.WorkflowMigrator.Config;
using Xunit;

namespace FenmeBex.Tests.Console
{
	/// <summary>
	/// The desktop console as Program starts it, with its settings in a temporary file, connecting
	/// to the stand-in server.
	/// </summary>
	[Collection("WinForms")]
	public class MigratorConsoleTests : IClassFixture<StandInFarm>, IDisposable
	{
		private readonly StandInFarm farm;
		private readonly string settingsFile = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N") + ".json");

		public MigratorConsoleTests(StandInFarm farm)
		{
			this.farm = farm;
			MigratorConfig.Default = new MigratorConfig(new JsonFileConfigRepository<DesktopConfigKeys>(settingsFile) { IgnoreIfNotExists = true });
		}

		public void Dispose()
		{
			File.Delete(settingsFile);
		}

		private static MigratorConsole Start()
		{
			var console = new MigratorConsole(new RetryHandlerFactory(new RetrySupportFactory()));
			((Form)console.Window).Show();
			return console;
		}

		private static void Pump(Func<bool> done)
		{
			for (var end = DateTime.UtcNow.AddSeconds(60); !done() && DateTime.UtcNow < end; Thread.Sleep(20))
				Application.DoEvents();
			Assert.True(done());
		}

		private NodeSite AddSite(MigratorConsole console, string password)
		{
			var site = new NodeSite(console.RetryHandlerFactory, "Site A", farm.SiteUrl("sites/a"), SiteAuthenticationMethod.LoginPassword, StandInFarm.User, password);
			console.Nodes.Single().AddChildNode(site);
			site.Select();
			site.Connect();
			return site;
		}

		[Fact]
		public void ConnectFillsTheChildNodesFromTheServerAndTheConnectionIsKept()
		{
			var console = Start();
			var site = AddSite(console, StandInFarm.Password);
			Pump(() => site.IsConnected && !site.IsConnectingInProgress && site.Nodes.Count() == 5
				&& site.Nodes.OfType<NodeSiteChild>().All(n => !n.IsRefreshInProgress));

			Assert.Equal(new[] { "ContentTypes", "Lists", "Subsites", "Terms", "Workflows" },
				site.Nodes.OfType<NodeSiteChild>().Select(n => n.NodeType.ToString()).OrderBy(t => t));
			Assert.Contains("Tasks", site.GetFirstChild<NodeLists>().AllLists.Select(l => l.Title));
			Assert.Equal("Site A", site.SiteInformation.Title);
			Assert.Equal(farm.SiteUrl("sites/a/projects"), site.GetFirstChild<NodeSubsites>().GetFirstChild<NodeSite>().Url);
			console.Close();

			console = Start();
			var saved = console.Nodes.Single().Nodes.OfType<NodeSite>().Single();
			Assert.Equal(farm.SiteUrl("sites/a"), saved.Url);
			Assert.False(saved.IsPasswordEmpty);
			console.Close();
		}

		[Fact]
		public void AWrongPasswordLeavesTheSiteDisconnectedWithTheNotAuthorizedLink()
		{
			var console = Start();
			var site = AddSite(console, "wrong");
			Func<Control, bool> hasLink = null;
			hasLink = c => (c is LinkLabel && (string)c.Tag == NodeSiteControl.OpenSiteProperties) || c.Controls.Cast<Control>().Any(hasLink);
			Pump(() => hasLink(site.View.Control));

			Assert.False(site.IsConnected);
			Assert.False(site.IsConnectingInProgress);
			Assert.Empty(site.Nodes);
			console.Close();
		}

		[Fact]
		public void TheConnectionDialogRefusesAnEmptyInvalidOrDuplicateUrl()
		{
			using (var dialog = new SiteConnectionSettingsDialog(null, new[] { "http://host/sites/a/" }) { ConnectionName = "a" })
			{
				Assert.NotNull(dialog.Validate(out _));
				dialog.Url = "host/sites/b";
				Assert.NotNull(dialog.Validate(out _));
				dialog.Url = "http://HOST/sites/a";
				Assert.NotNull(dialog.Validate(out _));
				dialog.Url = "http://host/sites/b";
				Assert.Null(dialog.Validate(out _));
			}
			using (var dialog = new SiteConnectionSettingsDialog(null, new[] { "http://host/sites/a" }) { ConnectionName = "a", Url = "http://host/sites/a" })
				Assert.Null(dialog.Validate(out _));
		}
	}
}
