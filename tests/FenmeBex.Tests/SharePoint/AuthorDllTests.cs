/*
 * Round-trips a 40,000-byte document through AuthorDll on sites/a, on the StandInFarm shared by
 * its collection. PutDocument writes the document, GetDocumentWithSize reads it back together with
 * its length, and the file on disk under the data folder is checked last.
 */
using System;
using System.IO;
using FenmeBex.WorkflowMigrator.Common;
using Xunit;

namespace FenmeBex.Tests.SharePoint
{
	[Collection(nameof(StandInFarm))]
	public class AuthorDllTests
	{
		private readonly StandInFarm farm;

		public AuthorDllTests(StandInFarm farm)
		{
			this.farm = farm;
		}

		[Fact]
		public void PutDocumentThenGetDocumentGivesTheSameBytes()
		{
			var bytes = new byte[40000];
			// A fixed seed gives the same bytes on every run.
			new Random(3).NextBytes(bytes);
			const string url = "/sites/a/Shared Documents/Reports/data.bin";
			using (var context = farm.SignIn("sites/a", StandInFarm.Password).CreateClientContext())
			{
				context.Execute(() => context.Load(context.Web.CurrentUser));
				AuthorDll.PutDocument(context, url, new MemoryStream(bytes), bytes.Length);
				using (var stream = AuthorDll.GetDocumentWithSize(context, url, out long? length))
				using (var copy = new MemoryStream())
				{
					stream.CopyTo(copy);
					Assert.Equal(bytes.Length, length);
					Assert.Equal(bytes, copy.ToArray());
				}
				// A second put to the same url, with false as the last argument, throws
				// AuthorDllServerException. The file on disk still holds the first bytes.
				Assert.Throws<AuthorDllServerException>(() => AuthorDll.PutDocument(context, url, new MemoryStream(new byte[10]), 10, false));
			}
			Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(farm.DataFolder, "sites", "a", "_files", "Shared Documents", "Reports", "data.bin")));
		}
	}
}
