using System;
using System.Collections.Generic;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// How one list is copied to a target site, and what went wrong without stopping the copy. The
	/// options own their target context and dispose it.
	/// </summary>
	public class ListItemUploadOptions : ICloneable, IDisposable
	{
		private List<string> messages = new List<string>();

		public ListItemUploadOptions(ClientContextEx targetSiteContext, string newListTitle, LogFile logFile)
		{
			this.TargetSiteContext = targetSiteContext;
			this.NewListTitle = newListTitle;
			this.LogFile = logFile;
			this.IsCopyListItems = this.IsCopyAttachments = this.IsCopyContentTypes = this.IsCopyViewPages = this.IsCopyLookupLists = true;
		}

		public ClientContextEx TargetSiteContext { get; private set; }

		public LogFile LogFile { get; }

		public string Url => this.TargetSiteContext.Url;

		/// <summary>
		/// The title on the target; empty keeps the source's. A rename writes the title it chose here.
		/// </summary>
		public string NewListTitle { get; set; }

		public bool IsCopyListItems { get; set; }

		public bool IsCopyPermissions { get; set; }

		public bool IsCopyAttachments { get; set; }

		public bool IsCopyContentTypes { get; set; }

		public bool IsCopyListWorkflows { get; set; }

		public bool IsCopyReusableWorkflows { get; set; }

		public bool IsCopyViewPages { get; set; }

		public bool IsCopyLookupLists { get; set; }

		public bool IsCopyFileVersions { get; set; }

		/// <summary>
		/// The library folders to copy ("A/B"); none copies all.
		/// </summary>
		public IEnumerable<string> SourceFolders { get; set; } = new string[0];

		public MigrationItemAlreadyExists AlreadyExistsAction { get; set; }

		/// <summary>
		/// Shared by the lists of one run: source list title to the title made on the target.
		/// </summary>
		public ListRenameMappingDictionary ListRenameMapping { get; set; } = new ListRenameMappingDictionary();

		/// <summary>
		/// Shared by the lists of one run: per source list, source item id to target item id.
		/// </summary>
		public ItemIdCacheCollection ItemIdCaches { get; set; } = new ItemIdCacheCollection();

		public IEnumerable<string> Messages => this.messages;

		/// <summary>
		/// The titles of the columns that could not be made on the target.
		/// </summary>
		public ICollection<string> FieldsNotCreated { get; private set; } = new List<string>();

		public event EventHandler<UpdateProgressEventArgs> UpdateProgress;

		public event EventHandler<ItemProcessedEventArgs> ItemProcessed;

		public void OnUpdateProgress(int percentDone, string message)
		{
			this.UpdateProgress?.Invoke(this, new UpdateProgressEventArgs(percentDone, message));
		}

		/// <summary>
		/// The same settings, run objects and log for another list (a lookup list): a context of its
		/// own, no new title (it keeps its own), no results or handlers.
		/// </summary>
		public object Clone()
		{
			var clone = (ListItemUploadOptions)this.MemberwiseClone();
			clone.NewListTitle = null;
			clone.TargetSiteContext = this.TargetSiteContext.Clone();
			clone.messages = new List<string>();
			clone.FieldsNotCreated = new List<string>();
			clone.UpdateProgress = null;
			clone.ItemProcessed = null;
			return clone;
		}

		public void Dispose()
		{
			this.TargetSiteContext.Dispose();
		}

		internal void AddMessage(string format, params object[] args)
		{
			string message = string.Format(format, args);
			this.messages.Add(message);
			this.LogFile?.Write(LogLevel.Error, message);
		}

		/// <summary>
		/// True when a handler asks to stop.
		/// </summary>
		internal bool OnItemProcessed(int itemsProcessed)
		{
			var args = new ItemProcessedEventArgs(itemsProcessed);
			this.ItemProcessed?.Invoke(this, args);
			return args.StopProcessing;
		}
	}
}
