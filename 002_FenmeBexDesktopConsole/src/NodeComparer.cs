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
		/// Null sorts before everything else. Both TreeNodes must belong to this console; otherwise
		/// GetNode returns null and CompareTo throws.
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

			return node1.CompareTo(node2);
		}
	}
}
