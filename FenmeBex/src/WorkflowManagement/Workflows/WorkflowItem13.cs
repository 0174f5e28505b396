/*
 * Reads, packages and publishes 2013 workflows through the Workflow Manager client services.
 * Upload's first step checks that the target is connected, keeps its deployment and subscription
 * services, and lists existing definitions, each with an action that deletes it. The second step,
 * run later by the base Upload, uses those same services to save and publish the definition and
 * then publish one subscription per event source. Deleting a definition first removes every
 * subscription that points to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.WorkflowServices;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// A workflow of the 2013 platform: a Workflow Manager definition (its XAML) and its subscriptions.
	/// </summary>
	public partial class WorkflowItem13 : WorkflowItemBase
	{
		internal const string XamlFile = "workflow.xaml";

		/// <summary>
		/// A null XAML is stored as an empty string, so Files always has the workflow.xaml key.
		/// </summary>
		internal WorkflowItem13(ClientContextEx context, WorkflowInfo info, string xaml)
			: base(context, info, new Dictionary<string, string> { [XamlFile] = xaml ?? "" })
		{
		}

		private WorkflowItem13(PackageFolder folder) : base(folder)
		{
		}

		public override WorkflowEngineKind Platform => WorkflowEngineKind.SP2013;

		/// <summary>
		/// The lists the workflow is subscribed to.
		/// </summary>
		public IEnumerable<WorkflowSubscriptionInfo> SubscriptionLists => this.Info.Subscriptions;

		public override void Upload(WorkflowItemUploadOptions options)
		{
			// Set by the first lambda and read by the second, which relies on the base Upload
			// running the existing-name step before publishing.
			WorkflowDeploymentService deployment = null;
			WorkflowSubscriptionService subscriptions = null;
			this.Upload(options, context =>
			{
				var manager = new WorkflowServicesManager(context, context.Web);
				context.Execute(() => context.Load(manager));
				if (!manager.IsConnected)
				{
					throw new WorkflowPublishException(string.Format("{0} has no workflow services for 2013 workflows.", options.Url));
				}
				deployment = manager.GetWorkflowDeploymentService();
				subscriptions = manager.GetWorkflowSubscriptionService();
				var definitions = deployment.EnumerateDefinitions(false);
				var existing = subscriptions.EnumerateSubscriptions();
				context.Execute(() =>
				{
					context.Load(definitions);
					context.Load(existing);
				});
				// Overwriting deletes the definition together with the subscriptions loaded here.
				return definitions.Select(d => new KeyValuePair<string, Action>(d.DisplayName, () => Delete(context, d.Id, existing))).ToList();
			}, (context, title, mapping) =>
			{
				var definition = new WorkflowDefinition(context)
				{
					DisplayName = title,
					Description = this.Info.Description,
					Xaml = mapping.Map(this.Files[XamlFile]),
					RestrictToType = this.WorkflowType == WorkflowTemplateType.Site ? "Site" : this.IsReusable ? "Universal" : "List"
				};
				ClientResult<Guid> id = null;
				// id.Value can be read only after this query has run.
				context.Execute(() => id = deployment.SaveDefinition(definition));
				options.Report(60, string.Format("Publishing the workflow '{0}'", title));
				Publishing(title, () => context.Execute(() => deployment.PublishDefinition(id.Value)));

				// Unchecked start options leave nulls, which are filtered out when each
				// subscription is built.
				var events = new[] { options.IsStartManually ? "WorkflowStart" : null, options.IsStartOnCreate ? "ItemAdded" : null, options.IsStartOnChange ? "ItemUpdated" : null };
				// A site workflow gets one subscription with an empty source. Otherwise, e.g.
				// SubscriptionListIds {A, B} with AssociatedListId A gives A and B; if no ids
				// remain, no subscription is published.
				var sources = this.WorkflowType == WorkflowTemplateType.Site ? new[] { Guid.Empty }
					: options.SubscriptionListIds.Concat(new[] { mapping.AssociatedListId }).Where(l => l != Guid.Empty).Distinct();
				foreach (var source in sources)
				{
					var subscription = new WorkflowSubscription(context)
					{
						Name = title,
						DefinitionId = id.Value,
						EventSourceId = source,
						EventTypes = events.Where(e => e != null).ToList(),
						TaskListId = mapping.TaskListId,
						HistoryListId = mapping.HistoryListId
					};
					Publishing(title, () => context.Execute(() => subscriptions.PublishSubscription(subscription)));
				}
			});
		}

		public override void Delete()
		{
			var context = this.Context ?? throw new InvalidOperationException("A workflow read from a package has no site to delete it from.");
			// Loads every subscription of the web; Delete picks the ones of this definition.
			var subscriptions = new WorkflowServicesManager(context, context.Web).GetWorkflowSubscriptionService().EnumerateSubscriptions();
			context.Execute(() => context.Load(subscriptions));
			Delete(context, this.Id, subscriptions);
		}

		internal static WorkflowItem13 LoadFromPackage(PackageFolder folder)
		{
			return new WorkflowItem13(folder);
		}

		/// <summary>
		/// Expects the subscriptions to be loaded already, and sends their deletion and the
		/// definition's deletion in one query.
		/// </summary>
		private static void Delete(ClientContextEx context, Guid definitionId, IEnumerable<WorkflowSubscription> subscriptions)
		{
			var manager = new WorkflowServicesManager(context, context.Web);
			context.Execute(() =>
			{
				foreach (var subscription in subscriptions.Where(s => s.DefinitionId == definitionId))
				{
					manager.GetWorkflowSubscriptionService().DeleteSubscription(subscription.Id);
				}
				manager.GetWorkflowDeploymentService().DeleteDefinition(definitionId);
			});
		}
	}
}
