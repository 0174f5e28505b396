/*
 * Checks the console framework using a bare FenmeBexDesktopConsole subclass, with TestNode nodes
 * whose TestView views count their activations. One test checks that children are kept in the
 * order Compare gives and that their views get handles. The other checks that selecting a node
 * puts its view in the console window, activates the node and its view once, and deactivates the
 * node it replaces.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.DesktopConsole;
using Xunit;

namespace FenmeBex.Tests.DesktopConsole
{
	/// <summary>
	/// The console framework as the desktop program drives it: a console subclass, nodes with views.
	/// </summary>
	[Collection("WinForms")]
	public class ConsoleTests
	{
		private class TestConsole : FenmeBexDesktopConsole
		{
		}

		private class TestView : UserControl, INodeView
		{
			/// <summary>
			/// Counts calls to OnActivated, to compare with the node's own count.
			/// </summary>
			public int Activations;

			public Control Control { get { return this; } }

			/// <summary>
			/// Runs the call at once on the calling thread.
			/// </summary>
			public void Invoke(Action method) { method(); }

			public IAsyncResult BeginInvoke(Action method) { return base.BeginInvoke(method); }

			public void OnActivated() { Activations++; }
		}

		/// <summary>
		/// Sorts by rank before title, so the tree order shows that Compare is used.
		/// </summary>
		private class TestNode : Node
		{
			private readonly int rank;
			public int Activations, Deactivations;

			public TestNode(string title, int rank = 0) : base(title)
			{
				this.rank = rank;
				View = new TestView();
			}

			public override void OnActivated() { Activations++; }

			public override void OnDeactivated() { Deactivations++; }

			protected override int Compare(Node other)
			{
				// Rank decides first, and equal ranks fall back to base.Compare. For b(1), c(1)
				// and a(2) this gives b, c, a.
				var byRank = rank.CompareTo(((TestNode)other).rank);
				return byRank != 0 ? byRank : base.Compare(other);
			}
		}

		[Fact]
		public void NestedNodesAreSortedByCompareToAndGetAViewHandle()
		{
			var console = new TestConsole();
			var root = console.AddNode(new TestNode("root"));
			root.AddChildNode(new TestNode("a", 2));
			root.AddChildNode(new TestNode("c", 1));
			root.AddChildNode(new TestNode("b", 1));
			var a = root.GetFirstChild<TestNode>("a");
			a.AddChildNode(new TestNode("y"));
			a.AddChildNode(new TestNode("x"));

			// Rank 1 comes before rank 2, and within rank 1 b comes before c by title.
			Assert.Equal(new[] { "b", "c", "a" }, root.Nodes.Select(n => n.Title));
			Assert.Equal(new[] { "x", "y" }, a.Nodes.Select(n => n.Title));
			Assert.Same(root, a.Parent);
			// The children's views have handles even though this console was never shown.
			Assert.True(a.Nodes.All(n => n.View.Control.IsHandleCreated));
		}

		[Fact]
		public void SelectingANodeShowsItsViewAndActivatesIt()
		{
			var console = new TestConsole();
			var first = (TestNode)console.AddNode(new TestNode("first"));
			var second = (TestNode)console.AddNode(new TestNode("second"));
			((Form)console.Window).Show();

			first.Select();
			second.Select();

			Assert.Same(second, console.ActiveNode);
			Assert.Same(console.Window, second.View.Control.FindForm());
			// The earlier view is taken out of the window, not merely hidden.
			Assert.Null(first.View.Control.Parent);
			// first and then second were selected: second is activated once and first deactivated
			// once.
			Assert.Equal(1, second.Activations);
			Assert.Equal(1, ((TestView)second.View).Activations);
			Assert.Equal(1, first.Deactivations);
			console.Close();
		}
	}
}
