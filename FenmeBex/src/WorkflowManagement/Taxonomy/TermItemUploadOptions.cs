using System;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.Taxonomy
{
	/// <summary>
	/// Where and how <see cref="TermItem.Upload"/> copies a node; it owns the target context and disposes it.
	/// </summary>
	public class TermItemUploadOptions : IDisposable
	{
		/// <param name="targetTerm">The parent on the target: a node of its term tree.</param>
		public TermItemUploadOptions(ClientContextEx targetSiteContext, string newTermTitle, TermItem targetTerm, LogFile logFile)
		{
			this.TargetSiteContext = targetSiteContext;
			this.NewTermTitle = newTermTitle;
			this.TargetTerm = targetTerm;
			this.LogFile = logFile;
		}

		public event EventHandler<UpdateProgressEventArgs> UpdateProgress;

		public ClientContextEx TargetSiteContext { get; }

		public LogFile LogFile { get; }

		public string Url => this.TargetSiteContext.Url;

		public TermItem TargetTerm { get; }

		/// <summary>
		/// The title of the copy; after a rename, the title it got.
		/// </summary>
		public string NewTermTitle { get; set; }

		/// <summary>
		/// Overwrite or Rename when the target has a node of that title; otherwise the upload throws
		/// <see cref="MigrationItemAlreadyExistsException"/>.
		/// </summary>
		public MigrationItemAlreadyExists AlreadyExistsAction { get; set; }

		public void Dispose()
		{
			this.TargetSiteContext.Dispose();
		}

		internal void OnUpdateProgress(int percentDone, string message)
		{
			this.UpdateProgress?.Invoke(this, new UpdateProgressEventArgs(percentDone, message));
		}
	}
}
