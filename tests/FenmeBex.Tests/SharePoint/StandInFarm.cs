/*
 * Starts a StandInServer on a free loopback port over a new copy of the seed data in a temporary
 * folder. SignIn logs in to a web of that server as User, each time with a new retry handler.
 * Dispose stops the server and deletes the folder, so a farm's changes end with it.
 * StandInFarmCollection shares one farm among the classes marked with its collection name. Classes
 * using IClassFixture, or creating a farm themselves, get separate farms.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using FenmeBex.Network;
using FenmeBex.SharePoint.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using SharePointServer;
using Xunit;

namespace FenmeBex.Tests.SharePoint
{
	/// <summary>
	/// The stand-in server on a free port, over a copy of the committed seed in a temporary folder.
	/// </summary>
	public sealed class StandInFarm : IDisposable
	{
		public const string User = "admin";
		public const string Password = "sp-admin-1";

		private readonly StandInServer server;

		public StandInFarm()
		{
			var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			// Walks up from the test binaries to the folder that holds FenmeBex.sln, where the
			// seed is found under stubs.
			while (!File.Exists(Path.Combine(root.FullName, "FenmeBex.sln")))
				root = root.Parent;
			DataFolder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
			StandInServer.Seed(Path.Combine(root.FullName, "stubs", "SharePointServer", "seed"), DataFolder);

			// Binding to port 0 lets the OS choose a free port. The port is read, then released
			// for the server to use.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = new StandInServer(port, DataFolder, null);
			server.Start();
		}

		public string DataFolder { get; }

		/// <summary>
		/// Every SignIn gets a new handler from this one factory.
		/// </summary>
		public RetryHandlerFactory Retry { get; } = new RetryHandlerFactory(new RetrySupportFactory());

		public string SiteUrl(string web) => server.Url + web;

		public SharePointClientAuthenticator SignIn(string web, string password)
		{
			var auth = new SharePointClientAuthenticator(SiteUrl(web), Retry.Create());
			auth.Login(new NetworkCredential(User, password));
			return auth;
		}

		public void Dispose()
		{
			server.Dispose();
			Directory.Delete(DataFolder, true);
		}
	}

	[CollectionDefinition(nameof(StandInFarm))]
	public class StandInFarmCollection : ICollectionFixture<StandInFarm>
	{
	}
}
