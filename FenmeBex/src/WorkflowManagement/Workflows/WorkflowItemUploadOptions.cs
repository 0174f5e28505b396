using System;
using System.Collections.Generic;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// How one workflow is published to a target site, and what its upload found.
	/// </summary>
	public class WorkflowItemUploadOptions
	{
		private readonly List<string> messages = new List<string>();
		private readonly List<UnavailableList> unavailableLists = new List<UnavailableList>();
		private readonly List<UnavailableField> unavailableFields = new List<UnavailableField>();

		/// <param name="taskListId">The target's task list; Guid.Empty for its default one.</param>
		/// <param name="historyListId">The target's history list; Guid.Empty for its default one.</param>
		public WorkflowItemUploadOptions(ClientContextEx targetSiteContext, LogFile logFile, Guid taskListId, Guid historyListId)
		{
			this.TargetSiteContext = targetSiteContext ?? throw new ArgumentNullException(nameof(targetSiteContext));
			this.LogFile = logFile;
			this.TaskListId = taskListId;
			this.HistoryListId = historyListId;
		}

		public ClientContextEx TargetSiteContext { get; }

		public LogFile LogFile { get; }

		public string Url => this.TargetSiteContext.Url;

		public Guid TaskListId { get; }

		public Guid HistoryListId { get; }

		/// <summary>
		/// The target list of a list workflow, or the list a reusable one is associated with.
		/// </summary>
		public Guid AssociatedListId { get; set; }

		/// <summary>
		/// The name on the target (the source's when empty); after a rename it holds the name given.
		/// </summary>
		public string WorkflowTitle { get; set; }

		/// <summary>
		/// Associates the workflow with the content type its source association had.
		/// </summary>
		public bool IsCopyContentType { get; set; }

		/// <summary>
		/// A target content type to associate the workflow with; empty for none.
		/// </summary>
		public string NewContentTypeId { get; set; }

		public bool IsStartManually { get; set; }

		public bool IsStartOnCreate { get; set; }

		public bool IsStartOnChange { get; set; }

		/// <summary>
		/// The target context is shared: the upload works on a clone of it.
		/// </summary>
		public bool IsCloneContextNeeded { get; set; }

		/// <summary>
		/// The target lists a 2013 workflow is subscribed to.
		/// </summary>
		public List<Guid> SubscriptionListIds { get; } = new List<Guid>();

		/// <summary>
		/// What to do when the target has a workflow of the name; Cancel (the default) throws <see cref="WorkflowAlreadyExistsException"/>.
		/// </summary>
		public MigrationItemAlreadyExists AlreadyExistsAction { get; set; }

		/// <summary>
		/// Set by the upload when the target had a workflow of the name.
		/// </summary>
		public bool IsItemExisted { get; internal set; }

		public IEnumerable<string> Messages => this.messages;

		/// <summary>
		/// Lists the workflow refers to that the target lacks; the upload keeps their references as they were.
		/// </summary>
		public IEnumerable<UnavailableList> UnavailableLists => this.unavailableLists;

		/// <summary>
		/// Fields the workflow uses that the target lists lack.
		/// </summary>
		public IEnumerable<UnavailableField> UnavailableFields => this.unavailableFields;

		public event EventHandler<UpdateProgressEventArgs> UpdateProgress;

		internal void Report(int percentDone, string message)
		{
			this.LogFile?.Write(LogLevel.Info, message);
			this.UpdateProgress?.Invoke(this, new UpdateProgressEventArgs(percentDone, message));
		}

		internal void AddMessage(string message)
		{
			this.LogFile?.Write(LogLevel.Normal, message);
			this.messages.Add(message);
		}

		internal void AddUnavailable(UnavailableList list)
		{
			if (!this.unavailableLists.Exists(l => l.Id == list.Id))
			{
				this.unavailableLists.Add(list);
				this.AddMessage(string.Format("The target site has no list '{0}' ({1:B}); the workflow still refers to the source's.", list.Title, list.Id));
			}
		}

		internal void AddUnavailable(UnavailableField field)
		{
			if (!this.unavailableFields.Exists(f => f.ParentListId == field.ParentListId && f.InternalName == field.InternalName))
			{
				this.unavailableFields.Add(field);
				this.AddMessage(string.Format("The list '{0}' of the target site has no field '{1}'.", field.ParentListTitle, field.InternalName));
			}
		}

		/// <summary>
		/// A list of the source that the target lacks.
		/// </summary>
		public class UnavailableList
		{
			public Guid Id { get; set; }

			/// <summary>
			/// The source list's title; null when the source no longer knows the list.
			/// </summary>
			public string Title { get; set; }
		}

		/// <summary>
		/// A field that a target list lacks.
		/// </summary>
		public class UnavailableField
		{
			public string InternalName { get; set; }

			public string Title { get; set; }

			public string ParentListTitle { get; set; }

			public Guid ParentListId { get; set; }
		}
	}
}
