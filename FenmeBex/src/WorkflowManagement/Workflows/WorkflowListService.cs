using System;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// The lists of a site that its workflows use: task and history lists.
	/// </summary>
	public class WorkflowListService
	{
		internal const int TasksTemplate = 107;
		internal const int WorkflowTasksTemplate = 171;
		internal const int WorkflowHistoryTemplate = 140;

		private readonly ClientContextEx context;
		private readonly ILogWriter log;
		private List<List> lists;

		public WorkflowListService(ClientContextEx context, ILogWriter log)
		{
			this.context = context ?? throw new ArgumentNullException(nameof(context));
			this.log = log;
		}

		/// <summary>
		/// The site's lists, read once.
		/// </summary>
		internal IList<List> Lists
		{
			get
			{
				if (this.lists == null)
				{
					var all = this.context.Web.Lists;
					this.context.Execute(() => this.context.Load(all));
					this.lists = all.ToList();
				}
				return this.lists;
			}
		}

		/// <summary>
		/// The site's "Workflow History" list, or another history list; Guid.Empty when it has none.
		/// </summary>
		public Guid GetDefaultWorkflowHistoryList()
		{
			return this.GetDefaultList("Workflow History", WorkflowHistoryTemplate);
		}

		/// <summary>
		/// The site's "Workflow Tasks" list, or another task list; Guid.Empty when it has none.
		/// </summary>
		internal Guid GetDefaultTaskList()
		{
			return this.GetDefaultList("Workflow Tasks", WorkflowTasksTemplate, TasksTemplate);
		}

		private Guid GetDefaultList(string title, params int[] templates)
		{
			var list = this.Lists.Where(l => templates.Contains(l.BaseTemplate))
				.OrderBy(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
				.FirstOrDefault();
			this.log?.Write(string.Format("Default list '{0}' of {1}: {2}", title, this.context.Url, list == null ? "none" : list.Title));
			return list?.Id ?? Guid.Empty;
		}
	}
}
