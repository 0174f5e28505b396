using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using FenmeBex.WorkflowManagement.ContentTypes;
using SP = Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// The folders and files <see cref="ItemsUploader"/> puts into a library.
	/// </summary>
	public interface IDocumentItemSource
	{
		/// <summary>
		/// Folders before what they hold.
		/// </summary>
		IEnumerable<DocumentItem> GetItems();
	}

	public class DocumentItem
	{
		/// <summary>
		/// The server-relative URL the folder or file gets.
		/// </summary>
		public string TargetUrl { get; set; }

		/// <summary>
		/// Where it comes from, as failures name it.
		/// </summary>
		public string Name { get; set; }

		public bool IsFolder { get; set; }

		public DateTime Modified { get; set; }

		public long Size { get; set; }

		public Func<Stream> Open { get; set; }

		/// <summary>
		/// A file's earlier versions, oldest first.
		/// </summary>
		public IList<DocumentItem> Versions { get; set; } = new DocumentItem[0];
	}

	/// <summary>
	/// How a folder keeps earlier versions beside a file: "Report.docx" has "Report (v1.0).docx".
	/// </summary>
	public static class DocumentVersionNames
	{
		private static readonly Regex Pattern = new Regex(@"^(.*) \(v(\d+\.\d+)\)(\.[^.]*)?$");

		public static string Format(string fileName, string label)
		{
			return Path.GetFileNameWithoutExtension(fileName) + " (v" + label + ")" + Path.GetExtension(fileName);
		}

		/// <summary>
		/// The file name that <paramref name="fileName"/> is a version of, and the version's label.
		/// </summary>
		public static bool TryParse(string fileName, out string currentName, out string label)
		{
			var match = Pattern.Match(fileName);
			currentName = match.Success ? match.Groups[1].Value + match.Groups[3].Value : null;
			label = match.Success ? match.Groups[2].Value : null;
			return match.Success;
		}
	}

	/// <summary>
	/// What an upload into a library knows of its target.
	/// </summary>
	public class ListItemUploadVariables
	{
		private readonly ListItemUploadVariables parent;

		/// <param name="parent">Where what is not set here is taken from; null for none.</param>
		public ListItemUploadVariables(ListItemUploadVariables parent)
		{
			this.parent = parent;
		}

		private SP.List targetList;
		private IEnumerable<ContentTypeItem> allContentTypes, listContentTypes;

		/// <summary>
		/// The library, loaded with <see cref="ListManager.ListProperties"/>.
		/// </summary>
		public SP.List TargetList
		{
			get => this.targetList ?? this.parent?.TargetList;
			set => this.targetList = value;
		}

		public IEnumerable<ContentTypeItem> AllContentTypes
		{
			get => this.allContentTypes ?? this.parent?.AllContentTypes;
			set => this.allContentTypes = value;
		}

		public IEnumerable<ContentTypeItem> ListContentTypes
		{
			get => this.listContentTypes ?? this.parent?.ListContentTypes;
			set => this.listContentTypes = value;
		}
	}
}
