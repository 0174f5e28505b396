/*
 * A List of ContentTypeItem, built empty or filled from a sequence; ContentTypeManager returns it.
 */
using System.Collections.Generic;

namespace FenmeBex.WorkflowManagement.ContentTypes
{
	public class ContentTypeItemCollection : List<ContentTypeItem>
	{
		public ContentTypeItemCollection()
		{ }

		public ContentTypeItemCollection(IEnumerable<ContentTypeItem> items) : base(items)
		{ }
	}
}
