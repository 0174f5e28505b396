using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// A declarative workflow, read from a site or from a package. Items are equal when they are the same
	/// workflow of the same source.
	/// </summary>
	public abstract partial class WorkflowItemBase : MigrationItem
	{
		private const string InfoFile = "workflow.json";
		private const string FilesFolder = "files";
		private static readonly string[] StandardActivities = { "System.", "Microsoft.SharePoint.", "Microsoft.Office.", "Microsoft.Activities" };

		private readonly PackageFolder package;
		private IDictionary<string, string> files;

		internal WorkflowItemBase(ClientContextEx context, WorkflowInfo info, IDictionary<string, string> files)
		{
			this.Context = context;
			this.Info = info;
			this.files = files;
			this.SourcePath = info.SourceUrl;
			this.Id = info.Id;
			this.Title = info.Title;
			foreach (var ns in files.Values.SelectMany(f => Regex.Matches(f, "clr-namespace:([^;\"]+)").Cast<Match>()).Select(m => m.Groups[1].Value))
			{
				bool own = ns.StartsWith("FenmeBex", StringComparison.OrdinalIgnoreCase);
				info.HasFenmeBexActions |= own;
				info.HasCustomActions |= !own && !StandardActivities.Any(s => ns.StartsWith(s, StringComparison.Ordinal));
			}
		}

		internal WorkflowItemBase(PackageFolder folder)
		{
			this.package = folder;
			this.Info = folder.ReadJson<WorkflowInfo>(InfoFile);
			this.SourcePath = folder.PackagePath;
			this.Id = this.Info.Id;
			this.Title = this.Info.Title;
		}

		public WorkflowTemplateType WorkflowType => this.Info.Type;

		public abstract WorkflowEngineKind Platform { get; }

		public string PlatformName => this.Platform == WorkflowEngineKind.SP2013 ? "SharePoint 2013" : "SharePoint 2010";

		public bool IsReusable => this.WorkflowType == WorkflowTemplateType.Reusable || this.WorkflowType == WorkflowTemplateType.GlobalReusable;

		public WorkflowUser ModifiedBy => this.Info.ModifiedBy;

		public DateTime TimeCreated => this.Info.Created;

		public DateTime TimeLastModified => this.Info.Modified;

		public bool IsStartManually => this.Info.StartManually;

		public bool IsStartOnCreate => this.Info.StartOnCreate;

		public bool IsStartOnChange => this.Info.StartOnChange;

		/// <summary>
		/// The source list of a list workflow, or the list a reusable one was associated with.
		/// </summary>
		public string AssociatedListTitle => this.Info.AssociatedListTitle;

		/// <summary>
		/// The site the workflow was read from, also for an item read from a package.
		/// </summary>
		public string SourceUrl => this.Info.SourceUrl;

		public bool HasFenmeBexWorkflowActions => this.Info.HasFenmeBexActions;

		public bool HasCustomWorkflowActions => this.Info.HasCustomActions;

		internal WorkflowInfo Info { get; }

		/// <summary>
		/// The workflow's files (markup, rules, configuration) by name.
		/// </summary>
		internal IDictionary<string, string> Files => this.files ?? (this.files = this.package.GetFiles(FilesFolder).ToDictionary(
			f => f.Substring(FilesFolder.Length + 1),
			f => new StreamReader(this.package.OpenRead(f)).ReadToEnd()));

		/// <summary>
		/// Publishes the workflow to <see cref="WorkflowItemUploadOptions.TargetSiteContext"/>.
		/// </summary>
		/// <exception cref="WorkflowAlreadyExistsException">The target has a workflow of the name and the options say to ask.</exception>
		/// <exception cref="WorkflowPublishException">The target could not compile or publish it.</exception>
		public abstract void Upload(WorkflowItemUploadOptions options);

		/// <summary>
		/// Removes the workflow from its site.
		/// </summary>
		public abstract void Delete();

		public override bool Equals(object obj)
		{
			return obj is WorkflowItemBase other && other.GetType() == this.GetType() && other.Id == this.Id
				&& string.Equals(other.SourcePath, this.SourcePath, StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			return this.Id.GetHashCode();
		}

		internal override void SaveToPackage(PackageFolder folder)
		{
			folder.WriteJson(InfoFile, this.Info);
			foreach (var file in this.Files)
			{
				using (var writer = new StreamWriter(folder.Create(FilesFolder + "/" + file.Key), new UTF8Encoding(false)))
				{
					writer.Write(file.Value);
				}
			}
		}

		/// <summary>
		/// Resolves the name on the target as the options say, and publishes the workflow under it.
		/// </summary>
		/// <param name="existing">The target's workflows of this platform: their names, and how to delete each.</param>
		/// <param name="publish">Publishes under the name given, with the target's lists.</param>
		internal void Upload(WorkflowItemUploadOptions options, Func<ClientContextEx, IList<KeyValuePair<string, Action>>> existing,
			Action<ClientContextEx, string, WorkflowMapping> publish)
		{
			if (this.WorkflowType == WorkflowTemplateType.List && options.AssociatedListId == Guid.Empty)
			{
				throw new ArgumentException("A list workflow needs the target list it is associated with (AssociatedListId).");
			}

			var context = options.IsCloneContextNeeded ? options.TargetSiteContext.Clone() : options.TargetSiteContext;
			try
			{
				string title = string.IsNullOrEmpty(options.WorkflowTitle) ? this.Title : options.WorkflowTitle;
				options.Report(0, string.Format("Looking for the workflow '{0}' on {1}", title, options.Url));
				var names = existing(context);
				var clash = names.FirstOrDefault(n => string.Equals(n.Key, title, StringComparison.OrdinalIgnoreCase));
				if (clash.Key != null)
				{
					options.IsItemExisted = true;
					switch (options.AlreadyExistsAction)
					{
						case MigrationItemAlreadyExists.SkipItem:
							options.AddMessage(string.Format("The workflow '{0}' exists on the target site and was skipped.", title));
							return;
						case MigrationItemAlreadyExists.OverwriteItem:
							clash.Value();
							break;
						case MigrationItemAlreadyExists.RenameItem:
							string name = title;
							for (int i = 2; names.Any(n => string.Equals(n.Key, title, StringComparison.OrdinalIgnoreCase)); i++)
							{
								title = string.Format("{0} ({1})", name, i);
							}
							break;
						default:
							throw new WorkflowAlreadyExistsException(this, title);
					}
				}

				options.WorkflowTitle = title;
				options.Report(20, "Matching the lists of the workflow with the target site's");
				publish(context, title, new WorkflowMapping(context, this.Info, options));
				options.Report(100, string.Format("The workflow '{0}' has been published", title));
			}
			finally
			{
				if (context != options.TargetSiteContext)
				{
					context.Dispose();
				}
			}
		}

		/// <summary>
		/// Runs a query of the target's publishing step; what the server refuses becomes a <see cref="WorkflowPublishException"/>.
		/// </summary>
		internal static void Publishing(string title, Action action)
		{
			try
			{
				action();
			}
			catch (Exception e) when (!(e is System.Net.WebException || e is WorkflowPublishException))
			{
				throw new WorkflowPublishException(string.Format("The workflow '{0}' could not be published: {1}", title, e.Message), e);
			}
		}
	}

	/// <summary>
	/// What the views show of a workflow and what its upload needs besides its files, as a package keeps it.
	/// </summary>
	internal sealed class WorkflowInfo
	{
		public Guid Id;
		public string Title;
		public string Description;
		public WorkflowTemplateType Type;
		public string SourceUrl;
		public WorkflowUser ModifiedBy = new WorkflowUser();
		public DateTime Created;
		public DateTime Modified;
		public bool StartManually;
		public bool StartOnCreate;
		public bool StartOnChange;
		public Guid AssociatedListId;
		public string AssociatedListTitle;
		public string ContentTypeId;
		public Guid TaskListId;
		public Guid HistoryListId;
		public bool HasFenmeBexActions;
		public bool HasCustomActions;

		/// <summary>
		/// The source site's lists (titles by id), to find the target's lists of the same titles.
		/// </summary>
		public Dictionary<Guid, string> Lists = new Dictionary<Guid, string>();

		/// <summary>
		/// The lists a 2013 workflow is subscribed to.
		/// </summary>
		public List<WorkflowSubscriptionInfo> Subscriptions = new List<WorkflowSubscriptionInfo>();
	}
}
