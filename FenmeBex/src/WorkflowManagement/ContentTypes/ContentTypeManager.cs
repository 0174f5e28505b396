using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.ContentTypes
{
	/// <summary>
	/// Reads and deletes the content types of a site and of its lists.
	/// </summary>
	public static class ContentTypeManager
	{
		/// <summary>
		/// Every content type of the web, the hidden ones too.
		/// </summary>
		public static ContentTypeItemCollection GetContentTypes(ClientContextEx context, Action<int> progress)
		{
			return GetContentTypes(context, GetOnlineContentTypes(context), progress);
		}

		public static OnlineContentTypes GetOnlineContentTypes(ClientContextEx context)
		{
			return new OnlineContentTypes(Load(context, context.Web.ContentTypes));
		}

		public static ContentTypeItemCollection GetContentTypes(ClientContextEx context, OnlineContentTypes online, Action<int> progress)
		{
			return ToItems(context, online, new ContentType[0], progress);
		}

		/// <summary>
		/// The list's content types; their parents are the web's (<paramref name="online"/>).
		/// </summary>
		public static ContentTypeItemCollection GetListContentTypes(List list, ClientContextEx context, OnlineContentTypes online, Action<int> progress)
		{
			return ToItems(context, Load(context, list.ContentTypes), online, progress);
		}

		public static void DeleteContentType(ClientContextEx context, string contentTypeId)
		{
			context.Execute(() => context.Web.ContentTypes.GetById(contentTypeId).DeleteObject());
		}

		private static ContentType[] Load(ClientContextEx context, ContentTypeCollection contentTypes)
		{
			context.Execute(() => context.Load(contentTypes));
			var result = contentTypes.ToArray();
			context.Execute(() =>
			{
				foreach (var contentType in result)
					context.Load(contentType.Fields);
			});
			return result;
		}

		private static ContentTypeItemCollection ToItems(ClientContextEx context, IList<ContentType> contentTypes, IEnumerable<ContentType> parents, Action<int> progress)
		{
			var items = new ContentTypeItemCollection(contentTypes.Select((c, i) =>
			{
				progress?.Invoke(i * 100 / contentTypes.Count);
				return new ContentTypeItem(context, c);
			}));
			var all = items.Concat(parents.Select(c => new ContentTypeItem(context, c))).ToList();
			foreach (var item in all)
				item.Parent = all.FirstOrDefault(p => p.ContentTypeId == ContentTypeItem.ParentIdOf(item.ContentTypeId));
			progress?.Invoke(100);
			return items;
		}
	}

	/// <summary>
	/// The web's content types with their columns, as read from the site once.
	/// </summary>
	public sealed class OnlineContentTypes : ReadOnlyCollection<ContentType>
	{
		internal OnlineContentTypes(IList<ContentType> contentTypes) : base(contentTypes)
		{ }
	}
}
