// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the workflows of the 2010 platform, with only the members the project's code calls.
using System;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client.Workflow
{
	public class WorkflowTemplate : ClientObject
	{
		internal WorkflowTemplate(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public Guid Id => GetProperty<Guid>(nameof(Id));

		public string Name => GetProperty<string>(nameof(Name));

		public string Description => GetProperty<string>(nameof(Description));

		/// <summary>
		/// List, Site, Reusable or GlobalReusable, as the workflow's configuration says.
		/// </summary>
		public string Category => GetProperty<string>(nameof(Category));

		public DateTime Created => GetProperty<DateTime>(nameof(Created));

		public DateTime Modified => GetProperty<DateTime>(nameof(Modified));

		public User ModifiedBy => GetChild(nameof(ModifiedBy), (c, p) => new User(c, p));

		/// <summary>
		/// Removes the workflow with its associations and files.
		/// </summary>
		public void DeleteObject()
		{
			Invoke(nameof(DeleteObject));
		}
	}

	public class WorkflowTemplateCollection : ClientObjectCollection<WorkflowTemplate>
	{
		internal WorkflowTemplateCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new WorkflowTemplate(c, p))
		{
		}

		public WorkflowTemplate GetById(Guid templateId)
		{
			return new WorkflowTemplate(Context, ObjectPath.Method(Path, nameof(GetById), templateId));
		}
	}

	public class WorkflowAssociation : ClientObject
	{
		internal WorkflowAssociation(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public Guid Id => GetProperty<Guid>(nameof(Id));

		public Guid BaseId => GetProperty<Guid>(nameof(BaseId));

		public string Name => GetProperty<string>(nameof(Name));

		/// <summary>
		/// The associated list; null for an association with the web.
		/// </summary>
		public string ListTitle => GetProperty<string>(nameof(ListTitle));

		public string TaskListTitle => GetProperty<string>(nameof(TaskListTitle));

		public string HistoryListTitle => GetProperty<string>(nameof(HistoryListTitle));

		public string ContentTypeId => GetProperty<string>(nameof(ContentTypeId));

		public bool AllowManual => GetProperty<bool>(nameof(AllowManual));

		public bool AutoStartCreate => GetProperty<bool>(nameof(AutoStartCreate));

		public bool AutoStartChange => GetProperty<bool>(nameof(AutoStartChange));
	}

	public class WorkflowAssociationCollection : ClientObjectCollection<WorkflowAssociation>
	{
		internal WorkflowAssociationCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new WorkflowAssociation(c, p))
		{
		}
	}
}
