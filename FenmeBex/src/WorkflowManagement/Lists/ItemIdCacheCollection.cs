using System;
using System.Collections.Generic;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// Per source list title, the source item id to the target item id, shared by the lists of one run, so
	/// that lookup values of later lists are rewritten to the items copied before.
	/// </summary>
	public class ItemIdCacheCollection : Dictionary<string, Dictionary<int, int>>
	{
		public ItemIdCacheCollection() : base(StringComparer.OrdinalIgnoreCase)
		{ }

		public Dictionary<int, int> GetCache(string listTitle)
		{
			if (!this.TryGetValue(listTitle, out var cache))
			{
				this[listTitle] = cache = new Dictionary<int, int>();
			}
			return cache;
		}
	}
}
