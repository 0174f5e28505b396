// The stand-in SharePoint server (these machines have no SharePoint): workflows of the 2010 platform
// (WorkflowTemplate, WorkflowAssociation) and of the 2013 one (Workflow Manager's definitions and
// subscriptions), in web.json.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace SharePointServer.Model
{
	internal sealed class WorkflowTemplateModel : IModelItem
	{
		public Guid Id { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// List, Site, Reusable or GlobalReusable.
		/// </summary>
		public string Category { get; set; }

		public DateTime Created { get; set; }

		public DateTime Modified { get; set; }

		[JsonProperty("modifiedBy")]
		internal string ModifiedByLogin { get; set; }

		[JsonIgnore]
		public UserModel ModifiedBy => Web.FindWorkflowUser(ModifiedByLogin);

		internal WebModel Web { get; set; }

		/// <summary>
		/// Removes the workflow: its associations, the template and its files.
		/// </summary>
		public void DeleteObject()
		{
			Web.WorkflowAssociations.RemoveAll(a => a.BaseId == Id);
			Web.WorkflowTemplates.Remove(this);
			string folder = Web.WorkflowFile("Workflows/" + Name);
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Web.Save();
		}
	}

	internal sealed class WorkflowAssociationModel : IModelItem
	{
		public Guid Id { get; set; }

		/// <summary>
		/// The template's id.
		/// </summary>
		public Guid BaseId { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// The list's title; null for an association with the web.
		/// </summary>
		[JsonProperty("list")]
		public string ListTitle { get; set; }

		[JsonProperty("taskList")]
		public string TaskListTitle { get; set; }

		[JsonProperty("historyList")]
		public string HistoryListTitle { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string ContentTypeId { get; set; }

		public bool AllowManual { get; set; }

		public bool AutoStartCreate { get; set; }

		public bool AutoStartChange { get; set; }

		public DateTime Created { get; set; }

		public DateTime Modified { get; set; }
	}

	internal sealed class WorkflowDefinitionModel : IModelItem
	{
		public Guid Id { get; set; }

		public string DisplayName { get; set; }

		public string Description { get; set; }

		public string Xaml { get; set; }

		/// <summary>
		/// List, Site or Universal (reusable).
		/// </summary>
		public string RestrictToType { get; set; }

		public bool Published { get; set; }

		public DateTime Created { get; set; }

		public DateTime Modified { get; set; }

		[JsonProperty("modifiedBy")]
		internal string ModifiedByLogin { get; set; }

		[JsonIgnore]
		public UserModel ModifiedBy => Web.FindWorkflowUser(ModifiedByLogin);

		internal WebModel Web { get; set; }
	}

	internal sealed class WorkflowSubscriptionModel : IModelItem
	{
		public Guid Id { get; set; }

		public string Name { get; set; }

		public Guid DefinitionId { get; set; }

		/// <summary>
		/// The list whose events start the workflow; Guid.Empty for a site workflow.
		/// </summary>
		public Guid EventSourceId { get; set; }

		/// <summary>
		/// Of WorkflowStart, ItemAdded and ItemUpdated, separated by ';'.
		/// </summary>
		public string EventTypes { get; set; }

		public Guid TaskListId { get; set; }

		public Guid HistoryListId { get; set; }
	}

	/// <summary>
	/// Workflow Manager of a web: connected from version 15 on. It is also its deployment and
	/// subscription services.
	/// </summary>
	internal sealed class WorkflowServicesModel
	{
		private readonly WebModel web;

		public WorkflowServicesModel(WebModel web)
		{
			this.web = web;
		}

		public bool IsConnected => web.WorkflowServerVersion >= 15;

		public WorkflowServicesModel GetWorkflowDeploymentService() => Connected();

		public WorkflowServicesModel GetWorkflowSubscriptionService() => Connected();

		public ModelCollection<WorkflowDefinitionModel> EnumerateDefinitions(bool publishedOnly)
		{
			return new ModelCollection<WorkflowDefinitionModel>(web.WorkflowDefinitions.Where(d => d.Published || !publishedOnly));
		}

		/// <summary>
		/// Adds a definition, or changes the one of its Id; it is published apart.
		/// </summary>
		public Guid SaveDefinition(WorkflowDefinitionModel definition)
		{
			var old = web.WorkflowDefinitions.FirstOrDefault(d => d.Id == definition.Id);
			web.WorkflowDefinitions.Remove(old);
			definition.Id = old?.Id ?? Guid.NewGuid();
			definition.Created = old?.Created ?? DateTime.UtcNow;
			definition.Modified = DateTime.UtcNow;
			definition.ModifiedByLogin = web.CurrentUser.LoginName;
			definition.Published = false;
			web.WorkflowDefinitions.Add(definition);
			web.Save();
			return definition.Id;
		}

		/// <summary>
		/// Compiles the definition's XAML (here: reads it as XML) and publishes it.
		/// </summary>
		public void PublishDefinition(Guid definitionId)
		{
			var definition = web.WorkflowDefinitions.GetById(definitionId);
			try
			{
				XDocument.Parse(definition.Xaml ?? "");
			}
			catch (System.Xml.XmlException e)
			{
				throw new InvalidOperationException("The workflow XAML is not valid: " + e.Message, e);
			}
			definition.Published = true;
			web.Save();
		}

		public void DeleteDefinition(Guid definitionId)
		{
			web.WorkflowDefinitions.Remove(web.WorkflowDefinitions.GetById(definitionId));
			web.Save();
		}

		public ModelCollection<WorkflowSubscriptionModel> EnumerateSubscriptions()
		{
			return web.WorkflowSubscriptions;
		}

		public Guid PublishSubscription(WorkflowSubscriptionModel subscription)
		{
			if (!web.WorkflowDefinitions.GetById(subscription.DefinitionId).Published)
				throw new InvalidOperationException("The workflow definition is not published.");
			web.WorkflowSubscriptions.RemoveAll(s => s.Id == subscription.Id);
			if (subscription.Id == Guid.Empty)
				subscription.Id = Guid.NewGuid();
			web.WorkflowSubscriptions.Add(subscription);
			web.Save();
			return subscription.Id;
		}

		public void DeleteSubscription(Guid subscriptionId)
		{
			web.WorkflowSubscriptions.Remove(web.WorkflowSubscriptions.GetById(subscriptionId));
			web.Save();
		}

		private WorkflowServicesModel Connected()
		{
			return IsConnected ? this : throw new InvalidOperationException("Workflow Manager is not connected to this farm.");
		}
	}
}
