using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FenmeBex.DesktopConsole.Licensing;
using FenmeBex.Migrator.UI.AppConfig;
using FenmeBex.Migrator.UI.Config;
using FenmeBex.Network;
using FenmeBex.SharePoint.Common;
using FenmeBex.Tests.SharePoint;
using FenmeBex.WorkflowMigrator;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.UI.Controls;
using Xunit;
using Globals = FenmeBex.WorkflowMigrator.Config.Globals;
using Resources = FenmeBex.WorkflowMigrator.Properties.Resources;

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

		[Fact]
		public void TheWorkflowsViewSortsByModifiedBy()
		{
			var console = Start();
			var workflows = AddSite(console, StandInFarm.Password);
			Pump(() => workflows.Nodes.OfType<NodeWorkflows>().Any(n => !n.IsRefreshInProgress));
			var list = workflows.GetFirstChild<NodeWorkflows>().View.Control.Controls.OfType<ListViewEx>().Single();
			Pump(() => list.Items.Count == 4);

			list.Sort(list.Columns.Cast<ColumnHeader>().Single(c => c.Name == "ModifiedBy"), true);
			Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.Equal("Stand-in Admin", i.SubItems[2].Text));
			console.Close();
		}

		/// <summary>
		/// Through the handler that Program registers for errors of the window's thread.
		/// </summary>
		[Fact]
		public void AnUnhandledErrorShowsTheExceptionDialogAndIsLoggedAsFatal()
		{
			var error = new InvalidOperationException("Error " + Guid.NewGuid());
			var handler = (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler),
				typeof(MigratorConsole).Assembly.GetType("FenmeBex.WorkflowMigrator.Program").GetMethod("Application_ThreadException", BindingFlags.NonPublic | BindingFlags.Static));
			string shown = null;
			Application.ThreadException += handler;
			try
			{
				CloseWhenShown<ExceptionDialog>(dialog => shown = dialog.Controls.OfType<TextBox>().Single().Text, () => Application.OnThreadException(error));
			}
			finally
			{
				Application.ThreadException -= handler;
			}

			Assert.Equal(error.ToString(), shown);
			string log = Path.Combine(NLog.GlobalDiagnosticsContext.Get("LogFolder"), "Console-" + DateTime.Now.ToString("yyyy-MM-dd") + ".log");
			Assert.Contains("FATAL FenmeBex.WorkflowMigrator.Program " + error.GetType() + ": " + error.Message, File.ReadAllText(log));
		}

		/// <summary>
		/// The trial is kept in the run's own HOME, which the test command makes; the test expires it by its own
		/// call to the licence storages and starts it again at the end.
		/// </summary>
		[Fact]
		public void TheTitleNamesTheTrialAndAnExpiredTrialEndsBothPrograms()
		{
			Assert.StartsWith(Path.GetTempPath(), Environment.GetFolderPath(Environment.SpecialFolder.Personal));
			var console = Start();
			Assert.Equal(string.Format(Resources.StrTrialTitle, Globals.ProductName, 30), console.Title);
			console.Close();

			var storages = new ILicenseStorage[] { new RegistryLicenseStorage(Globals.ProductName), new FileLicenseStorage(Globals.CompanyName, Globals.ProductName) };
			foreach (var storage in storages)
				storage.CreateTrial(DateTime.Now.AddDays(-40));
			try
			{
				string caption = null;
				CloseWhenShown<Form>(box => caption = box.Text, () => console = Start(), box => box.GetType().Name == "MessageBoxForm");
				Assert.Equal(string.Format(Resources.StrTrialTitle, Globals.ProductName, 0), caption);
				Assert.True(((Form)console.Window).IsDisposed);

				var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WorkflowMigratorCon.exe") + "\" save http://127.0.0.1/ /list:Tasks /filename:t.zip")
				{ UseShellExecute = false, RedirectStandardOutput = true };
				using (var process = Process.Start(start))
				{
					Assert.Equal("You trial period has expired.", process.StandardOutput.ReadToEnd().Trim());
					process.WaitForExit();
					Assert.Equal(255, process.ExitCode);
				}
			}
			finally
			{
				foreach (var storage in storages)
					storage.CreateTrial(DateTime.Now);
			}
		}

		/// <summary>
		/// Runs show, which opens a modal form, and closes that form once it is shown.
		/// </summary>
		private static void CloseWhenShown<T>(Action<T> read, Action show, Func<T, bool> match = null) where T : Form
		{
			using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
			{
				timer.Tick += (s, e) =>
				{
					var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => match == null || match(f));
					if (form == null)
						return;
					read(form);
					form.Close();
				};
				timer.Start();
				show();
			}
		}
	}
}
