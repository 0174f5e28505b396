namespace FenmeBex.WorkflowManagement.Lists
{
	public enum ListType
	{
		List = 0,
		DocumentLibrary = 1
	}

	/// <summary>
	/// The names the callers use for the two kinds of list.
	/// </summary>
	public static class ListItemType
	{
		public const ListType List = ListType.List;
		public const ListType GenericList = ListType.List;
		public const ListType DocumentLibrary = ListType.DocumentLibrary;
		public const ListType Library = ListType.DocumentLibrary;
	}
}
