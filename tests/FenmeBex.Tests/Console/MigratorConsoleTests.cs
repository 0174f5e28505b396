/*
 * Drives the whole desktop console through its buttons, tree and views against the farm shared by
 * the class, pumping the message loop until background work settles. The constructor points
 * MigratorConfig.Default at a fresh temporary JSON file, so closing the console and starting a
 * second one reads back what the first saved; Dispose restores NLog's log folder and deletes that
 * file. Modal dialogs are answered by a timer that looks for open modal forms while the blocking
 * call runs. One test binds Program's private thread-exception handler by reflection, and another
 * expires the trial in both licence storages and restores it in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FenmeBex.DesktopConsole;
using FenmeBex.DesktopConsole.Licensing;
using FenmeBex.Migrator.UI.AppConfig;
using FenmeBex.Migrator.UI.Config;
using FenmeBex.Migrator.UI.Model.Lists;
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
		/// <summary>
		/// One farm instance is given to every test of the class, so all tests connect to the same
		/// server.
		/// </summary>
		private readonly StandInFarm farm;
		private readonly string settingsFile = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N") + ".json");
		/// <summary>
		/// Captured when each test object is made, so Dispose can set the global value back
		/// afterwards.
		/// </summary>
		private readonly string logFolder = NLog.GlobalDiagnosticsContext.Get("LogFolder");

		public MigratorConsoleTests(StandInFarm farm)
		{
			this.farm = farm;
			// IgnoreIfNotExists lets the first Start run before any settings file exists;
			// LogFolderPath sends logs to the farm's data folder, where the fatal-error test later
			// reads them.
			MigratorConfig.Default = new MigratorConfig(new JsonFileConfigRepository<DesktopConfigKeys>(settingsFile) { IgnoreIfNotExists = true }) { LogFolderPath = farm.DataFolder };
		}

		public void Dispose()
		{
			NLog.GlobalDiagnosticsContext.Set("LogFolder", logFolder);
			File.Delete(settingsFile);
		}

		private static MigratorConsole Start()
		{
			// Shown as a modeless form so the call returns at once and the test keeps driving it
			// through Pump.
			var console = new MigratorConsole(new RetryHandlerFactory(new RetrySupportFactory()));
			((Form)console.Window).Show();
			return console;
		}

		private static void Pump(Func<bool> done)
		{
			// Polls done every 20 ms, running queued window messages in between so work posted
			// back to the UI thread can complete; after 60 seconds it stops, and the final
			// assertion turns the timeout into a test failure instead of a hang.
			for (var end = DateTime.UtcNow.AddSeconds(60); !done() && DateTime.UtcNow < end; Thread.Sleep(20))
				Application.DoEvents();
			Assert.True(done());
		}

		private NodeSite AddSite(MigratorConsole console, string password)
		{
			// The site goes under the single root node, then is selected and connected; callers
			// pump afterwards for the connection and child flags they need.
			var site = new NodeSite(console.RetryHandlerFactory, "Site A", farm.SiteUrl("sites/a"), SiteAuthenticationMethod.LoginPassword, StandInFarm.User, password);
			console.Nodes.Single().AddChildNode(site);
			site.Select();
			site.Connect();
			return site;
		}

		/// <summary>
		/// Runs show; each modal dialog it opens is given to answer, which closes it.
		/// </summary>
		private static void AnswerDialogs(Action show, Action<Form> answer)
		{
			using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
			{
				// Every tick hands each open modal form to answer, so answer must close the form
				// or set its DialogResult, or the next tick gives the same dialog again; ticks
				// arrive only through the message loop that the modal dialog runs.
				timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(answer);
				timer.Start();
				show();
			}
		}

		private static void Answer(Form dialog, string text)
		{
			// Expects exactly one TextBox directly on the dialog; Single throws otherwise.
			dialog.Controls.OfType<TextBox>().Single().Text = text;
			dialog.AcceptButton.PerformClick();
		}

		[Fact]
		public void ConnectFillsTheChildNodesFromTheServerAndTheConnectionIsKept()
		{
			var console = Start();
			var site = AddSite(console, StandInFarm.Password);
			// Waits for the connection to finish, for the five child nodes to exist and for each
			// child's own refresh to end.
			Pump(() => site.IsConnected && !site.IsConnectingInProgress && site.Nodes.Count() == 5
				&& site.Nodes.OfType<NodeSiteChild>().All(n => !n.IsRefreshInProgress));

			Assert.Equal(new[] { "ContentTypes", "Lists", "Subsites", "Terms", "Workflows" },
				site.Nodes.OfType<NodeSiteChild>().Select(n => n.NodeType.ToString()).OrderBy(t => t));
			Assert.Contains("Tasks", site.GetFirstChild<NodeLists>().AllLists.Select(l => l.Title));
			Assert.Equal("Site A", site.SiteInformation.Title);
			Assert.Equal(farm.SiteUrl("sites/a/projects"), site.GetFirstChild<NodeSubsites>().GetFirstChild<NodeSite>().Url);
			console.Close();

			// A second console reads the same settings file, so the site and its stored password
			// must come back from the first run.
			console = Start();
			var saved = console.Nodes.Single().Nodes.OfType<NodeSite>().Single();
			Assert.Equal(farm.SiteUrl("sites/a"), saved.Url);
			Assert.False(saved.IsPasswordEmpty);
			console.Close();
		}

		[Fact]
		public void AFolderAddedAndRenamedKeepsTheSiteMovedIntoItAndARemovedSiteIsGone()
		{
			var console = Start();
			foreach (var web in new[] { "sites/a", "sites/b" })
				AnswerDialogs(console.ButtonAddSite.PerformClick, d => { ((SiteConnectionSettingsDialog)d).Url = farm.SiteUrl(web); d.AcceptButton.PerformClick(); });
			AnswerDialogs(console.ButtonAddFolder.PerformClick, d => Answer(d, "New"));
			var folder = console.Nodes.Single().GetFirstChild<NodeFolder>();
			folder.Select();
			AnswerDialogs(console.ButtonFolderRename.PerformClick, d => Answer(d, "Team"));
			// The drag-drop handler is called directly with a DataObject whose format is Node's
			// full type name, carrying the site node for sites/a.
			var data = new DataObject(typeof(Node).FullName, console.FindSite(farm.SiteUrl("sites/a")));
			console.OnTreeViewDragDrop(folder, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
			console.FindSite(farm.SiteUrl("sites/b")).Select();
			// Setting DialogResult on a modal dialog closes it, so the confirmation is answered
			// Yes without a button click.
			AnswerDialogs(console.ButtonRemove.PerformClick, d => d.DialogResult = DialogResult.Yes);
			console.Close();

			console = Start();
			// After the restart the root holds a single node, the folder renamed Team: site b was
			// removed and site a lives inside it.
			var saved = console.Nodes.Single().Nodes.Single();
			Assert.Equal("Team", saved.Title);
			Assert.Equal(farm.SiteUrl("sites/a"), saved.Nodes.OfType<NodeSite>().Single().Url);
			console.Close();
		}

		[Fact]
		public void TheListInformationButtonShowsTheSelectedListsDetails()
		{
			var console = Start();
			var site = AddSite(console, StandInFarm.Password);
			Pump(() => site.GetFirstChild<NodeLists>() is NodeLists n && !n.IsRefreshInProgress && n.AllLists.Any());
			var lists = site.GetFirstChild<NodeLists>();
			lists.Select();
			// Find with true searches nested children for the control named listView.
			var view = (ListView)lists.View.Control.Controls.Find("listView", true).Single();
			view.Items.Cast<ListViewItem>().Single(i => i.Text == "Tasks").Selected = true;
			// Selecting an item enables the button through the view's selection handling, so the
			// test pumps until it is enabled.
			Pump(() => console.ButtonListInformation.Enabled);
			string[] rows = null;
			AnswerDialogs(console.ButtonListInformation.PerformClick, d =>
			{
				// Each row becomes name=value from its first two columns, so the title row reads
				// Title=Tasks.
				rows = d.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text).ToArray();
				d.Close();
			});
			Assert.Contains("Title=Tasks", rows);
			console.Close();
		}

		[Fact]
		public void AWrongPasswordLeavesTheSiteDisconnectedWithTheNotAuthorizedLink()
		{
			var console = Start();
			var site = AddSite(console, "wrong");
			Func<Control, bool> hasLink = null;
			// hasLink is declared before it is assigned so the lambda can call itself, searching
			// every nested control for a LinkLabel tagged with the open-site-properties command.
			hasLink = c => (c is LinkLabel && (string)c.Tag == NodeSiteControl.OpenSiteProperties) || c.Controls.Cast<Control>().Any(hasLink);
			Pump(() => hasLink(site.View.Control));

			Assert.False(site.IsConnected);
			Assert.False(site.IsConnectingInProgress);
			// A failed sign-in leaves the site with no child nodes.
			Assert.Empty(site.Nodes);
			console.Close();
		}

		[Fact]
		public void TheConnectionDialogRefusesAnEmptyInvalidOrDuplicateUrl()
		{
			// Validate returns null when the input is accepted and a non-null value when it is
			// refused; the dialog starts with no URL, so the first check covers the empty case,
			// and the URL without a scheme follows.
			using (var dialog = new SiteConnectionSettingsDialog(null, new[] { "http://host/sites/a/" }) { ConnectionName = "a" })
			{
				Assert.NotNull(dialog.Validate(out _));
				dialog.Url = "host/sites/b";
				Assert.NotNull(dialog.Validate(out _));
				// Differs from the existing entry only by the case of the host and the trailing
				// slash, and is still refused as a duplicate.
				dialog.Url = "http://HOST/sites/a";
				Assert.NotNull(dialog.Validate(out _));
				dialog.Url = "http://host/sites/b";
				Assert.Null(dialog.Validate(out _));
			}
			// With the URL set in the initializer, a value identical to the list's entry passes
			// Validate.
			using (var dialog = new SiteConnectionSettingsDialog(null, new[] { "http://host/sites/a" }) { ConnectionName = "a", Url = "http://host/sites/a" })
				Assert.Null(dialog.Validate(out _));
		}

		[Fact]
		public void TheWorkflowsViewSortsByModifiedBy()
		{
			var console = Start();
			var site = AddSite(console, StandInFarm.Password);
			Pump(() => site.Nodes.OfType<NodeWorkflows>().Any(n => !n.IsRefreshInProgress));
			var list = site.GetFirstChild<NodeWorkflows>().View.Control.Controls.OfType<ListViewEx>().Single();
			// The workflows view fills after the node's refresh, so the test also pumps until all
			// four rows are there.
			Pump(() => list.Items.Count == 4);

			list.Sort(list.Columns.Cast<ColumnHeader>().Single(c => c.Name == "ModifiedBy"), true);
			// Every row carries the same author in its third column, so the sort on ModifiedBy
			// must handle equal keys and keep each row's subitems with it.
			Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.Equal("Stand-in Admin", i.SubItems[2].Text));
			console.Close();
		}

		[Fact]
		public void TheListsViewSortsByDescriptionThatSomeListsLack()
		{
			var console = Start();
			var site = AddSite(console, StandInFarm.Password);
			Pump(() => site.GetFirstChild<NodeLists>() is NodeLists n && !n.IsRefreshInProgress && n.AllLists.Any());
			var lists = site.GetFirstChild<NodeLists>();
			lists.Select();
			var view = (ListViewEx)lists.View.Control.Controls.Find("listView", true).Single();

			// Descending by Description: Projects comes first and a list whose Description is null
			// ends up last, so a null sorts below any text.
			view.Sort(view.Columns.Cast<ColumnHeader>().Single(c => c.Name == "Description"), false);
			Assert.Equal("Projects", view.Items[0].Text);
			Assert.Null(((ListModel)view.Items[view.Items.Count - 1].Tag).Description);
			console.Close();
		}

		[Fact]
		public void ASelectionChangeInAViewWithoutAWindowIsLeftAlone()
		{
			// Nodes made without a console get views whose handles are never created; selecting an
			// item and pumping for one second must not create the handle either.
			foreach (var node in new NodeSiteChild[] { new NodeLists(), new NodeContentTypes() })
				using (var view = node.View.Control)
				{
					((ListView)view.Controls.Find("listView", true).Single()).Items.Add("Tasks").Selected = true;
					for (var end = DateTime.UtcNow.AddSeconds(1); DateTime.UtcNow < end; Thread.Sleep(20))
						Application.DoEvents();
					Assert.False(view.IsHandleCreated);
				}
		}

		[Fact]
		public void ASubsitesRefreshEndsWhenItsViewIsDisposed()
		{
			var console = Start();
			var site = AddSite(console, StandInFarm.Password);
			Pump(() => site.GetFirstChild<NodeSubsites>() is NodeSubsites n && !n.IsRefreshInProgress);
			var subsites = site.GetFirstChild<NodeSubsites>();
			// The probe replaces the node's view before the refresh, so the worker posts to it; it
			// is disposed right after RefreshData starts, yet both posts must still arrive.
			var view = new SubsitesViewProbe(console.RetryHandlerFactory, subsites);
			subsites.View = view;
			subsites.RefreshData();
			view.Dispose();
			Pump(() => view.Posts == 2);
			console.Close();
		}

		/// <summary>
		/// Counts what the node's worker posts to its view: the site header, then the result once the view is
		/// shown or gone.
		/// </summary>
		private sealed class SubsitesViewProbe : NodeSubsitesControl, INodeSubsitesView
		{
			/// <summary>
			/// Incremented with Interlocked because the worker calls BeginInvoke from its own
			/// thread while Pump reads the count on the UI thread.
			/// </summary>
			public int Posts;

			public SubsitesViewProbe(IRetryHandlerFactory factory, NodeSubsites node) : base(factory, node)
			{
			}

			/// <summary>
			/// new hides Control.BeginInvoke; listing INodeSubsitesView again on this class makes
			/// calls through that interface bind to this method, so those calls are counted.
			/// </summary>
			public new IAsyncResult BeginInvoke(Action method)
			{
				Interlocked.Increment(ref Posts);
				return base.BeginInvoke(method);
			}
		}

		/// <summary>
		/// Through the handler that Program registers for errors of the window's thread.
		/// </summary>
		[Fact]
		public void AnUnhandledErrorShowsTheExceptionDialogAndIsLoggedAsFatal()
		{
			var error = new InvalidOperationException("Error " + Guid.NewGuid());
			// The handler is private and static on Program, so it is bound by reflection; it stays
			// on Application.ThreadException only while the test runs, and finally removes it so
			// later tests don't get it.
			var handler = (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler),
				typeof(MigratorConsole).Assembly.GetType("FenmeBex.WorkflowMigrator.Program").GetMethod("Application_ThreadException", BindingFlags.NonPublic | BindingFlags.Static));
			string shown = null;
			Application.ThreadException += handler;
			try
			{
				// Raising the event on this thread runs the handler, whose modal dialog
				// AnswerDialogs reads from its single TextBox and closes.
				AnswerDialogs(() => Application.OnThreadException(error), d =>
				{
					shown = d.Controls.OfType<TextBox>().Single().Text;
					d.Close();
				});
			}
			finally
			{
				Application.ThreadException -= handler;
			}

			Assert.Equal(error.ToString(), shown);
			// The log file name comes from today's local date, in the folder that NLog's global
			// context holds at that point.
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
			// Fails early unless the personal folder lies under the temp path.
			Assert.StartsWith(Path.GetTempPath(), Environment.GetFolderPath(Environment.SpecialFolder.Personal));
			var console = Start();
			// A fresh trial shows 30 days in the title; after the expiry the same format shows 0.
			Assert.Equal(string.Format(Resources.StrTrialTitle, Globals.ProductName, 30), console.Title);
			console.Close();

			var storages = new ILicenseStorage[] { new RegistryLicenseStorage(Globals.ProductName), new FileLicenseStorage(Globals.CompanyName, Globals.ProductName) };
			foreach (var storage in storages)
				storage.CreateTrial(DateTime.Now.AddDays(-40));
			try
			{
				string caption = null;
				// Start runs inside AnswerDialogs because the expired-trial message is modal and
				// blocks it; its caption is the trial title with 0 days.
				AnswerDialogs(() => console = Start(), d =>
				{
					caption = d.Text;
					d.Close();
				});
				Assert.Equal(string.Format(Resources.StrTrialTitle, Globals.ProductName, 0), caption);
				// After that message the console's window is already disposed.
				Assert.True(((Form)console.Window).IsDisposed);

				// The command-line program is run with the same personal folder, and must refuse
				// too, exiting with 255.
				var run = CommandLine.CommandLineTests.Exe(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "save", "http://127.0.0.1/", "/list:Tasks", "/filename:t.zip");
				Assert.Equal(255, run.Code);
				Assert.Equal("You trial period has expired.", run.Output.Trim());
			}
			finally
			{
				// Both storages are reset to a trial starting now, so later tests see a fresh
				// trial.
				foreach (var storage in storages)
					storage.CreateTrial(DateTime.Now);
			}
		}
	}
}
