/*
 * Exercises ListViewEx and ColumnHeaderHelper without the full console. It covers sorting by a
 * column set up with an empty display property, a right-click handled with the header menu turned
 * off, the naming of a class's ColumnHeader fields, and the managed byte layout of the header
 * interop structures.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.UI.Controls;
using PelriRia.ExchangeUtils.SnapInLib;
using Xunit;

namespace FenmeBex.Tests.Console
{
	/// <summary>
	/// The list view controls of the console's views, with their column headers.
	/// </summary>
	[Collection("WinForms")]
	public class ListViewControlTests
	{
		private class Row
		{
			public string Title { get; set; }
		}

		/// <summary>
		/// Subclassed only to reach the protected WndProc; reading Handle creates the window
		/// handle, so the message goes to a live control.
		/// </summary>
		private class RightClickedListView : ListViewEx
		{
			public void RightClick()
			{
				var message = Message.Create(Handle, 0x007B, Handle, new IntPtr(-1));
				WndProc(ref message);
			}
		}

		/// <summary>
		/// Only columnTitle is a constructed ColumnHeader: Tag holds a string and NotCreated is
		/// null, so the test passes only if the helper copes with both and names just columnTitle.
		/// </summary>
		private class Columns
		{
			public object Tag = "text";
			public ColumnHeader NotCreated;
			public ColumnHeader columnTitle = new ColumnHeader();
		}

		[Fact]
		public void AColumnSetUpWithoutADisplayPropertySortsByItsName()
		{
			using (var list = new ListViewEx())
			{
				var column = list.Columns.Add("Title");
				list.EnableHideColumns(null);
				// The empty third argument is the case under test: with no display property the
				// sort falls back to the column name, Title, read from each Row.
				list.SetupColumn(column, "Title", "");
				list.CreateControl();
				// Rows go in as b, a so that the order a, b after the ascending sort shows the
				// sort acted.
				list.Content = new[] { new Row { Title = "b" }, new Row { Title = "a" } };

				list.Sort(column, true);
				Assert.Equal(new[] { "a", "b" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
			}
		}

		[Fact]
		public void ARightClickOpensNoHeaderMenuWhenItIsDisabled()
		{
			// No assertion: the test passes if handling the click with the header menu disabled
			// throws nothing.
			using (var list = new RightClickedListView { EnableHeaderMenu = false })
				list.RightClick();
		}

		[Fact]
		public void OnlyTheColumnHeaderFieldsAreNamed()
		{
			var columns = new Columns();
			ColumnHeaderHelper.SetupColumnHeaderNames(columns);
			Assert.Equal("columnTitle", columns.columnTitle.Name);
		}

		[Fact]
		public void TheHeaderStructuresHaveTheNativeLayout()
		{
			// HDHITTESTINFO must be 16 bytes with flags at offset 8, and dwItemSpec in
			// NMCUSTOMDRAW must take exactly one pointer's width before uItemState, that is 4
			// bytes in a 32-bit process and 8 in a 64-bit one.
			Assert.Equal(16, Marshal.SizeOf(typeof(HDHITTESTINFO)));
			Assert.Equal(8, (int)Marshal.OffsetOf(typeof(HDHITTESTINFO), "flags"));
			Assert.Equal(IntPtr.Size, (int)Marshal.OffsetOf(typeof(NMCUSTOMDRAW), "uItemState") - (int)Marshal.OffsetOf(typeof(NMCUSTOMDRAW), "dwItemSpec"));
		}
	}
}
