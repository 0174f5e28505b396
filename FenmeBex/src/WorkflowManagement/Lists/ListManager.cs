/*
 * Reads a site's lists into wrapped list items or plain titles, or deletes one list by id, each
 * work unit running as an Execute batch on the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using SP = Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.Lists
{
	public static class ListManager
	{
		/// <summary>
		/// What a list is loaded with to upload into it.
		/// </summary>
		public static readonly Expression<Func<SP.List, object>>[] ListProperties =
		{
			l => l.Id, l => l.Title, l => l.BaseTemplate, l => l.BaseType, l => l.EnableVersioning, l => l.RootFolder,
		};

		/// <summary>
		/// Every list of the site, hidden ones too, with what the views show; progress goes from 0 to 100.
		/// </summary>
		public static ListItemCollection GetLists(ClientContextEx context, Action<int> progress = null)
		{
			progress?.Invoke(0);
			SP.ListCollection lists = null;
			context.Execute(() =>
			{
				context.Load(context.Web);
				lists = context.Web.Lists;
				context.Load(lists);
			});
			progress?.Invoke(50);
			// A second batch is needed because root folders and fields can only be requested per
			// list once the first batch has filled the collection.
			context.Execute(() =>
			{
				foreach (var list in lists)
				{
					context.Load(list.RootFolder);
					context.Load(list.Fields);
				}
			});
			// Built from every list before any is wrapped, so each ListReader.ReadProperties call
			// sees the titles of all lists of the site.
			var titles = lists.ToDictionary(l => l.Id, l => l.Title);
			var result = new ListItemCollection(lists.Select(l => new ListItem(context, ListReader.ReadProperties(context, l, titles))));
			progress?.Invoke(100);
			return result;
		}

		public static IEnumerable<string> GetListTitles(ClientContextEx context)
		{
			SP.ListCollection lists = null;
			context.Execute(() => context.Load(lists = context.Web.Lists));
			// ToList reads the titles once, right after the query has filled the collection.
			return lists.Select(l => l.Title).ToList();
		}

		public static void DeleteList(ClientContextEx context, Guid listId)
		{
			context.Execute(() => context.Web.Lists.GetById(listId).DeleteObject());
		}
	}
}
