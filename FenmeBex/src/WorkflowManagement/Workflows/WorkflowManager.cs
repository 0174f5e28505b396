/*
 * Reads a site's 2010-platform workflows into WorkflowItem objects. GetWorkflows passes a null
 * list title to Read. Read loads the web, its workflow templates, its associations and its lists
 * together, then loads each template's editor. It then builds one WorkflowInfo per template,
 * taking settings from the template's first matching association. With a list title, only
 * templates associated with that list are kept. An optional callback gets the progress as a
 * percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// Reads a site's workflows of the 2010 platform.
	/// </summary>
	public static class WorkflowManager
	{
		/// <summary>
		/// The site's list, site and reusable workflows, each with its first association.
		/// </summary>
		/// <param name="progress">Told the percentage of the workflows read.</param>
		public static List<WorkflowItemBase> GetWorkflows(ClientContextEx context, Action<int> progress = null)
		{
			// A null title keeps every template, with or without an association.
			return Read(context, progress, null);
		}

		/// <summary>
		/// The workflows, or with a list title those associated with that list (with that association).
		/// </summary>
		internal static List<WorkflowItemBase> Read(ClientContextEx context, Action<int> progress, string listTitle)
		{
			var web = context.Web;
			var templates = web.WorkflowTemplates;
			var associations = web.WorkflowAssociations;
			// One round trip loads the web, the templates, the associations and the lists
			// together.
			context.Execute(() =>
			{
				context.Load(web);
				context.Load(templates);
				context.Load(associations);
				context.Load(web.Lists);
			});
			// Templates can be enumerated only after the first batch has run, so their ModifiedBy
			// users need this second round trip.
			context.Execute(() =>
			{
				foreach (var template in templates)
				{
					context.Load(template.ModifiedBy);
				}
			});

			// Maps list id to title; every WorkflowInfo gets this same dictionary instance.
			var lists = web.Lists.ToDictionary(l => l.Id, l => l.Title);
			// Looks up a list id by title, ignoring case; a title no list has yields
			// FirstOrDefault's default pair, whose Key is Guid.Empty.
			Func<string, Guid> listId = title => lists.FirstOrDefault(l => string.Equals(l.Value, title, StringComparison.OrdinalIgnoreCase)).Key;
			var result = new List<WorkflowItemBase>();
			int done = 0, count = templates.Count();
			foreach (var template in templates)
			{
				// Reports progress before each template: with 4 templates it reports 0, 25, 50 and
				// 75, then 100 after the loop. With no templates the loop never runs, so count 0
				// is never divided by.
				progress?.Invoke(done++ * 100 / count);
				// Only the template's first association is used; with a list title, that
				// association must also be on that list.
				var association = associations.FirstOrDefault(a => a.BaseId == template.Id && (listTitle == null || string.Equals(a.ListTitle, listTitle, StringComparison.OrdinalIgnoreCase)));
				if (listTitle != null && association == null)
				{
					continue;
				}

				// A Category that is not a WorkflowTemplateType name falls back to List.
				var info = new WorkflowInfo
				{
					Id = template.Id,
					Title = template.Name,
					Description = template.Description,
					Type = Enum.TryParse(template.Category, out WorkflowTemplateType type) ? type : WorkflowTemplateType.List,
					SourceUrl = context.Url,
					ModifiedBy = new WorkflowUser { DisplayName = template.ModifiedBy.Title, LoginName = template.ModifiedBy.LoginName },
					Created = template.Created,
					Modified = template.Modified,
					Lists = lists,
				};
				// Without an association, the start flags and the list ids keep their defaults.
				if (association != null)
				{
					info.StartManually = association.AllowManual;
					info.StartOnCreate = association.AutoStartCreate;
					info.StartOnChange = association.AutoStartChange;
					info.AssociatedListTitle = association.ListTitle;
					info.AssociatedListId = listId(association.ListTitle);
					info.TaskListId = listId(association.TaskListTitle);
					info.HistoryListId = listId(association.HistoryListTitle);
					info.ContentTypeId = association.ContentTypeId;
				}
				// Each item carries the files that WorkflowItem.ReadFiles returns for the
				// template's name.
				result.Add(new WorkflowItem(context, info, WorkflowItem.ReadFiles(context, template.Name)));
			}
			progress?.Invoke(100);
			return result;
		}
	}
}
