using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// How the list references of a workflow's markup (ListId attributes) become the target site's: the
	/// associated (none for a site workflow), task and history lists become those of the upload, other lists the target's lists of the
	/// same titles. References to lists the target lacks, and field names (FieldName attributes) that the
	/// list they refer to lacks on the target, are recorded in the options.
	/// </summary>
	internal sealed class WorkflowMapping
	{
		private static readonly string[] ListAttributes = { "ListId", "__ListId" };

		private readonly Dictionary<Guid, Guid> listIds = new Dictionary<Guid, Guid>();
		private readonly Dictionary<Guid, Microsoft.SharePoint.Client.List> targetLists;
		private readonly HashSet<Guid> fieldsLoaded = new HashSet<Guid>();
		private readonly ClientContextEx context;
		private readonly WorkflowInfo info;
		private readonly WorkflowItemUploadOptions options;

		public WorkflowMapping(ClientContextEx context, WorkflowInfo info, WorkflowItemUploadOptions options)
		{
			this.context = context;
			this.info = info;
			this.options = options;
			var service = new WorkflowListService(context, null);
			this.targetLists = service.Lists.ToDictionary(l => l.Id);
			this.AssociatedListId = info.Type == WorkflowTemplateType.Site ? Guid.Empty : options.AssociatedListId;
			this.TaskListId = options.TaskListId != Guid.Empty ? options.TaskListId : service.GetDefaultTaskList();
			this.HistoryListId = options.HistoryListId != Guid.Empty ? options.HistoryListId : service.GetDefaultWorkflowHistoryList();
			if (this.TaskListId == Guid.Empty || this.HistoryListId == Guid.Empty)
			{
				options.AddMessage("The target site has no task list or no workflow history list for the workflow.");
			}

			this.Add(info.AssociatedListId, this.AssociatedListId);
			this.Add(info.TaskListId, this.TaskListId);
			this.Add(info.HistoryListId, this.HistoryListId);
			foreach (var source in info.Lists)
			{
				var target = service.Lists.FirstOrDefault(l => string.Equals(l.Title, source.Value, StringComparison.OrdinalIgnoreCase));
				if (target != null)
				{
					this.Add(source.Key, target.Id);
				}
			}
		}

		public Guid AssociatedListId { get; }

		public Guid TaskListId { get; }

		public Guid HistoryListId { get; }

		/// <summary>
		/// The markup with the target's list ids; text that is not XML stays as it is.
		/// </summary>
		public string Map(string markup)
		{
			XDocument document;
			try
			{
				document = XDocument.Parse(markup, LoadOptions.PreserveWhitespace);
			}
			catch (XmlException)
			{
				return markup;
			}

			foreach (var element in document.Descendants())
			{
				var list = this.AssociatedListId;
				foreach (var attribute in element.Attributes().Where(a => ListAttributes.Contains(a.Name.LocalName, StringComparer.OrdinalIgnoreCase)))
				{
					if (!Guid.TryParse(attribute.Value, out var source))
					{
						continue;
					}
					if (this.listIds.TryGetValue(source, out list))
					{
						attribute.Value = list.ToString(attribute.Value.StartsWith("{") ? "B" : "D");
					}
					else
					{
						this.info.Lists.TryGetValue(source, out string title);
						this.options.AddUnavailable(new WorkflowItemUploadOptions.UnavailableList { Id = source, Title = title });
					}
				}

				string field = (string)element.Attribute("FieldName");
				if (field != null && this.targetLists.TryGetValue(list, out var target) && !this.HasField(target, field))
				{
					this.options.AddUnavailable(new WorkflowItemUploadOptions.UnavailableField
					{
						InternalName = field, ParentListTitle = target.Title, ParentListId = target.Id
					});
				}
			}
			return (document.Declaration?.ToString() ?? "") + document.ToString(SaveOptions.DisableFormatting);
		}

		private bool HasField(Microsoft.SharePoint.Client.List list, string internalName)
		{
			if (this.fieldsLoaded.Add(list.Id))
			{
				this.context.Execute(() => this.context.Load(list.Fields));
			}
			return list.Fields.Any(f => string.Equals(f.InternalName, internalName, StringComparison.OrdinalIgnoreCase));
		}

		private void Add(Guid source, Guid target)
		{
			if (source != Guid.Empty && target != Guid.Empty && !this.listIds.ContainsKey(source))
			{
				this.listIds[source] = target;
			}
		}
	}
}
