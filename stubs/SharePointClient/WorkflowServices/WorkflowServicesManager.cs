// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// Workflow Manager (the 2013 platform), with only the members the project's code calls.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client.WorkflowServices
{
	public class WorkflowServicesManager : ClientObject
	{
		public WorkflowServicesManager(ClientRuntimeContext context, Web web) : base(context, ObjectPath.Property(web.Path, "WorkflowServicesManager"))
		{
		}

		public bool IsConnected => GetProperty<bool>(nameof(IsConnected));

		public WorkflowDeploymentService GetWorkflowDeploymentService()
		{
			return new WorkflowDeploymentService(Context, ObjectPath.Method(Path, nameof(GetWorkflowDeploymentService)));
		}

		public WorkflowSubscriptionService GetWorkflowSubscriptionService()
		{
			return new WorkflowSubscriptionService(Context, ObjectPath.Method(Path, nameof(GetWorkflowSubscriptionService)));
		}
	}

	public class WorkflowDeploymentService : ClientObject
	{
		internal WorkflowDeploymentService(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public WorkflowDefinitionCollection EnumerateDefinitions(bool publishedOnly)
		{
			return new WorkflowDefinitionCollection(Context, ObjectPath.Method(Path, nameof(EnumerateDefinitions), publishedOnly));
		}

		/// <summary>
		/// Adds the definition (or changes the one of its Id) without publishing it.
		/// </summary>
		public ClientResult<Guid> SaveDefinition(WorkflowDefinition definition)
		{
			return Context.Call<Guid>(ObjectPath.Method(Path, nameof(SaveDefinition), definition.Data));
		}

		public void PublishDefinition(Guid definitionId)
		{
			Invoke(nameof(PublishDefinition), definitionId);
		}

		public void DeleteDefinition(Guid definitionId)
		{
			Invoke(nameof(DeleteDefinition), definitionId);
		}
	}

	public class WorkflowSubscriptionService : ClientObject
	{
		internal WorkflowSubscriptionService(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public WorkflowSubscriptionCollection EnumerateSubscriptions()
		{
			return new WorkflowSubscriptionCollection(Context, ObjectPath.Method(Path, nameof(EnumerateSubscriptions)));
		}

		public ClientResult<Guid> PublishSubscription(WorkflowSubscription subscription)
		{
			return Context.Call<Guid>(ObjectPath.Method(Path, nameof(PublishSubscription), subscription.Data));
		}

		public void DeleteSubscription(Guid subscriptionId)
		{
			Invoke(nameof(DeleteSubscription), subscriptionId);
		}
	}

	/// <summary>
	/// A definition or subscription: read from the server, or made here and sent whole by Save/Publish.
	/// </summary>
	public abstract class WorkflowServicesObject : ClientObject
	{
		internal WorkflowServicesObject(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		internal JObject Data { get; } = new JObject();

		public Guid Id => GetProperty<Guid>(nameof(Id));

		internal void Set(string name, object value)
		{
			SetProperty(name, value);
			Data[name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
		}
	}

	public class WorkflowDefinition : WorkflowServicesObject
	{
		public WorkflowDefinition(ClientRuntimeContext context) : base(context, null)
		{
		}

		internal WorkflowDefinition(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public string DisplayName
		{
			get => GetProperty<string>(nameof(DisplayName));
			set => Set(nameof(DisplayName), value);
		}

		public string Description
		{
			get => GetProperty<string>(nameof(Description));
			set => Set(nameof(Description), value);
		}

		public string Xaml
		{
			get => GetProperty<string>(nameof(Xaml));
			set => Set(nameof(Xaml), value);
		}

		/// <summary>
		/// List, Site or Universal.
		/// </summary>
		public string RestrictToType
		{
			get => GetProperty<string>(nameof(RestrictToType));
			set => Set(nameof(RestrictToType), value);
		}

		public bool Published => GetProperty<bool>(nameof(Published));

		public DateTime Created => GetProperty<DateTime>(nameof(Created));

		public DateTime Modified => GetProperty<DateTime>(nameof(Modified));

		public User ModifiedBy => GetChild(nameof(ModifiedBy), (c, p) => new User(c, p));
	}

	public class WorkflowSubscription : WorkflowServicesObject
	{
		public WorkflowSubscription(ClientRuntimeContext context) : base(context, null)
		{
		}

		internal WorkflowSubscription(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public string Name
		{
			get => GetProperty<string>(nameof(Name));
			set => Set(nameof(Name), value);
		}

		public Guid DefinitionId
		{
			get => GetProperty<Guid>(nameof(DefinitionId));
			set => Set(nameof(DefinitionId), value);
		}

		/// <summary>
		/// The list whose events start the workflow; Guid.Empty for a site workflow.
		/// </summary>
		public Guid EventSourceId
		{
			get => GetProperty<Guid>(nameof(EventSourceId));
			set => Set(nameof(EventSourceId), value);
		}

		/// <summary>
		/// Of WorkflowStart, ItemAdded and ItemUpdated.
		/// </summary>
		public IList<string> EventTypes
		{
			get => GetProperty<string>(nameof(EventTypes)).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			set => Set(nameof(EventTypes), string.Join(";", value));
		}

		public Guid TaskListId
		{
			get => GetProperty<Guid>(nameof(TaskListId));
			set => Set(nameof(TaskListId), value);
		}

		public Guid HistoryListId
		{
			get => GetProperty<Guid>(nameof(HistoryListId));
			set => Set(nameof(HistoryListId), value);
		}
	}

	public class WorkflowDefinitionCollection : ClientObjectCollection<WorkflowDefinition>
	{
		internal WorkflowDefinitionCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new WorkflowDefinition(c, p))
		{
		}
	}

	public class WorkflowSubscriptionCollection : ClientObjectCollection<WorkflowSubscription>
	{
		internal WorkflowSubscriptionCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new WorkflowSubscription(c, p))
		{
		}
	}
}
