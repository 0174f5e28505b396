using System;
using System.Collections;
using System.Windows.Forms;

namespace FenmeBex.DesktopConsole
{
	internal class NodeComparer : IComparer
	{
		private FenmeBexDesktopConsole _console;

		public NodeComparer(FenmeBexDesktopConsole console)
		{
			_console = console;
		}

		/// <summary>
		/// Null sorts before everything else. A TreeNode whose Node is not registered yet (the tree
		/// sorts it in while AddNode adds it) is placed by its text until AddNode sorts again.
		/// </summary>
		public int Compare(object x, object y)
		{
			if (x == null && y == null)
				return 0;

			if (x == null)
				return -1;

			if (y == null)
				return 1;

			if (!(x is TreeNode) || !(y is TreeNode))
				throw new InvalidOperationException("You can compare only Node objects.");

			var node1 = _console.GetNode((TreeNode)x);
			var node2 = _console.GetNode((TreeNode)y);

			if (node1 == null || node2 == null)
				return string.Compare(((TreeNode)x).Text, ((TreeNode)y).Text, StringComparison.CurrentCulture);
			return node1.CompareTo(node2);
		}
	}
}
