/*
 * Reads 2013-platform workflow definitions through the Workflow Services client into
 * WorkflowItem13 objects. Read returns an empty list on servers below major version 15 and on webs
 * whose workflow service is not connected. Otherwise it loads definitions and subscriptions in one
 * batch and their editors in another. It builds one WorkflowInfo per definition, taking start
 * options, task list and history list from the definition's first subscription. With a list id,
 * only definitions subscribed to that list are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Microsoft.SharePoint.Client.WorkflowServices;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// Reads a site's workflows of the 2013 platform, from version 15 on and where Workflow Manager is connected.
	/// </summary>
	public static class WorkflowManager13
	{
		/// <summary>
		/// The site's workflow definitions, each with its subscriptions.
		/// </summary>
		/// <param name="progress">Told the percentage of the workflows read.</param>
		public static List<WorkflowItemBase> GetWorkflows(ClientContextEx context, Action<int> progress = null)
		{
			return Read(context, progress, null);
		}

		/// <summary>
		/// The workflows, or with a list id those subscribed to that list.
		/// </summary>
		internal static List<WorkflowItemBase> Read(ClientContextEx context, Action<int> progress, Guid? listId)
		{
			var result = new List<WorkflowItemBase>();
			// A null ServerVersion makes this lifted comparison false, so reading goes on; only a
			// known major version below 15 stops it.
			if (context.ServerVersion?.Major < 15)
			{
				return result;
			}
			var manager = new WorkflowServicesManager(context, context.Web);
			context.Execute(() =>
			{
				context.Load(manager);
				context.Load(context.Web.Lists);
			});
			// IsConnected can be read only after the batch above has loaded the manager.
			if (!manager.IsConnected)
			{
				return result;
			}

			// The false argument asks for unpublished definitions as well as published ones.
			var definitions = manager.GetWorkflowDeploymentService().EnumerateDefinitions(false);
			var subscriptions = manager.GetWorkflowSubscriptionService().EnumerateSubscriptions();
			context.Execute(() =>
			{
				context.Load(definitions);
				context.Load(subscriptions);
			});
			// Definitions can be enumerated only after the previous batch has run, so their
			// ModifiedBy users need this second round trip.
			context.Execute(() =>
			{
				foreach (var definition in definitions)
				{
					context.Load(definition.ModifiedBy);
				}
			});

			var lists = context.Web.Lists.ToDictionary(l => l.Id, l => l.Title);
			int done = 0, count = definitions.Count();
			foreach (var definition in definitions)
			{
				// Uses the same progress scheme as the 2010 reader; with no definitions the loop
				// never runs, so count 0 is never divided by.
				progress?.Invoke(done++ * 100 / count);
				// With a list id, subscriptions on other lists are dropped as well, so the first
				// subscription is always one on that list.
				var subscribed = subscriptions.Where(s => s.DefinitionId == definition.Id && (listId == null || s.EventSourceId == listId)).ToList();
				if (listId != null && subscribed.Count == 0)
				{
					continue;
				}

				var first = subscribed.FirstOrDefault();
				// A definition without subscriptions gets an empty event set: all three start
				// flags are false, and the task and history ids are Guid.Empty.
				var events = first?.EventTypes ?? new string[0];
				var info = new WorkflowInfo
				{
					Id = definition.Id,
					Title = definition.DisplayName,
					Description = definition.Description,
					Type = definition.RestrictToType == "Site" ? WorkflowTemplateType.Site
						: definition.RestrictToType == "Universal" ? WorkflowTemplateType.Reusable : WorkflowTemplateType.List,
					SourceUrl = context.Url,
					ModifiedBy = new WorkflowUser { DisplayName = definition.ModifiedBy.Title, LoginName = definition.ModifiedBy.LoginName },
					Created = definition.Created,
					Modified = definition.Modified,
					StartManually = events.Contains("WorkflowStart"),
					StartOnCreate = events.Contains("ItemAdded"),
					StartOnChange = events.Contains("ItemUpdated"),
					TaskListId = first?.TaskListId ?? Guid.Empty,
					HistoryListId = first?.HistoryListId ?? Guid.Empty,
					Lists = lists,
					Subscriptions = subscribed.Where(s => lists.ContainsKey(s.EventSourceId))
						.Select(s => new WorkflowSubscriptionInfo { Id = s.EventSourceId, Name = lists[s.EventSourceId] }).ToList()
				};
				// Example: subscriptions on list A and then list B make A the associated list, and
				// both appear in Subscriptions; a source that is not a list of the web leaves the
				// association unset.
				if (first != null && lists.TryGetValue(first.EventSourceId, out string title))
				{
					info.AssociatedListId = first.EventSourceId;
					info.AssociatedListTitle = title;
				}
				// The definition's Xaml goes into the item together with its info.
				result.Add(new WorkflowItem13(context, info, definition.Xaml));
			}
			progress?.Invoke(100);
			return result;
		}
	}
}
