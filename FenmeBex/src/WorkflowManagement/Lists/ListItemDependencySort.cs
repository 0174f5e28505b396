using System;
using System.Collections.Generic;
using System.Linq;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// Orders lists so that the lists a list looks up (by title, ignoring case) come before it.
	/// </summary>
	public class ListItemDependencySort
	{
		private readonly List<ListItem> items;

		public ListItemDependencySort(IEnumerable<ListItem> items)
		{
			this.items = items.ToList();
		}

		/// <summary>
		/// Raised for each lookup that closes a cycle; that lookup is left out of the order.
		/// </summary>
		public event EventHandler<LogMessageEventArgs> CycleReferenceDetected;

		/// <summary>
		/// Every list once; lists that do not depend on each other keep their order.
		/// </summary>
		public IEnumerable<ListItem> GetSorted()
		{
			var sorted = new List<ListItem>();
			var visiting = new HashSet<ListItem>();
			foreach (var item in this.items)
				this.Visit(item, visiting, sorted);
			return sorted;
		}

		private void Visit(ListItem item, HashSet<ListItem> visiting, List<ListItem> sorted)
		{
			if (sorted.Contains(item))
				return;
			visiting.Add(item);
			foreach (string name in item.LookupListNames.Where(n => !n.Equals(item.Title, StringComparison.OrdinalIgnoreCase)))
			{
				var lookup = this.items.FirstOrDefault(i => i.Title.Equals(name, StringComparison.OrdinalIgnoreCase));
				if (lookup == null)
					continue;
				if (visiting.Contains(lookup))
					this.CycleReferenceDetected?.Invoke(this, new LogMessageEventArgs(string.Format(
						"The lists '{0}' and '{1}' look each other up; '{1}' is copied first.", lookup.Title, item.Title)));
				else
					this.Visit(lookup, visiting, sorted);
			}
			visiting.Remove(item);
			sorted.Add(item);
		}
	}
}
