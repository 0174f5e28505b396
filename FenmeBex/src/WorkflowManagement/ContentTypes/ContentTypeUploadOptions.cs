using System;
using System.Collections.Generic;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.ContentTypes
{
	/// <summary>
	/// How content types are uploaded to a site. Clones share the messages and the ids already uploaded.
	/// </summary>
	public class ContentTypeUploadOptions : ICloneable
	{
		private readonly List<string> messages = new List<string>();
		private readonly HashSet<string> uploaded = new HashSet<string>();

		public ContentTypeUploadOptions(ClientContextEx targetSiteContext, LogFile logFile)
		{
			this.TargetSiteContext = targetSiteContext;
			this.LogFile = logFile;
		}

		public ClientContextEx TargetSiteContext { get; }

		public LogFile LogFile { get; }

		public string Url => this.TargetSiteContext.Url;

		/// <summary>
		/// The title on the target; the source's title when empty.
		/// </summary>
		public string NewContentTypeTitle { get; set; }

		public MigrationItemAlreadyExists AlreadyExistsAction { get; set; }

		/// <summary>
		/// Whether the content type keeps its id on the target, and an existing one with that id counts as the same.
		/// </summary>
		public bool IsOverwriteExistingId { get; set; }

		/// <summary>
		/// Problems that did not stop an upload.
		/// </summary>
		public IEnumerable<string> Messages => this.messages;

		/// <summary>
		/// Whether the source content type with this id was uploaded with these options or a clone of them.
		/// </summary>
		public bool IsAlreadyUploaded(string contentTypeId)
		{
			return this.uploaded.Contains(contentTypeId);
		}

		public object Clone()
		{
			return this.MemberwiseClone();
		}

		internal void AddMessage(string message)
		{
			this.messages.Add(message);
			this.LogFile?.Write(LogLevel.Error, message);
		}

		internal void MarkUploaded(string contentTypeId)
		{
			this.uploaded.Add(contentTypeId);
		}
	}
}
