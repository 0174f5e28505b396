using System;
using System.Collections.Generic;
using System.IO;
using SP = Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.Lists
{
	public class ListItemCollection : List<ListItem>
	{
		public ListItemCollection()
		{ }

		public ListItemCollection(IEnumerable<ListItem> items) : base(items)
		{ }
	}

	/// <summary>
	/// An item of <see cref="ListItem.Items"/>.
	/// </summary>
	public class ListItemData
	{
		public string FileRef { get; internal set; }

		/// <summary>
		/// The file of a library item; null for folders and list items.
		/// </summary>
		public ListItemFile File { get; internal set; }

		public SP.FileSystemObjectType FileSystemObjectType { get; internal set; }
	}

	public class ListItemFile
	{
		private readonly Func<Stream> open;

		internal ListItemFile(Func<Stream> open)
		{
			this.open = open;
		}

		public Stream GetContentReadStream()
		{
			return this.open();
		}
	}
}
