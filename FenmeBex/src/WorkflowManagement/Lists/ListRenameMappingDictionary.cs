using System;
using System.Collections.Generic;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// Source list title to the title created on the target, shared by the lists of one run, so that
	/// lookup fields of later lists point at renamed lists.
	/// </summary>
	public class ListRenameMappingDictionary : Dictionary<string, string>
	{
		public ListRenameMappingDictionary() : base(StringComparer.OrdinalIgnoreCase)
		{ }
	}
}
