using System;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowManagement.ZipPackage;
using Microsoft.SharePoint.Client;
using SP = Microsoft.SharePoint.Client;

namespace FenmeBex.WorkflowManagement.Lists
{
	public partial class ListItem
	{
		private const string ContentTypesFolder = "contentTypes";

		private ContentTypeItem[] contentTypes;

		/// <summary>
		/// The list's content types: read from its site when first asked for, or kept in its package.
		/// </summary>
		public IEnumerable<ContentTypeItem> ContentTypes
		{
			get
			{
				if (this.contentTypes == null && this.Context != null)
				{
					var context = this.Context;
					this.contentTypes = ContentTypeManager.GetListContentTypes(context.Web.Lists.GetById(this.Id), context, ContentTypeManager.GetOnlineContentTypes(context), null).ToArray();
				}
				return this.contentTypes ?? new ContentTypeItem[0];
			}
		}

		/// <summary>
		/// Writes the content types into "contentTypes/N/" of the list's package folder.
		/// </summary>
		internal void SaveContentTypes(PackageFolder folder)
		{
			int index = 0;
			foreach (var contentType in this.ContentTypes)
				contentType.SaveToPackage(folder.GetFolder(ContentTypesFolder + "/" + index++));
		}

		/// <summary>
		/// Reads what <see cref="SaveContentTypes"/> wrote.
		/// </summary>
		internal void LoadContentTypes(PackageFolder folder)
		{
			this.contentTypes = folder.GetFiles(ContentTypesFolder)
				.Where(f => f.EndsWith("/" + ContentTypeItem.PackageFile))
				.Select(f => ContentTypeItem.LoadFromPackage(folder.GetFolder(f.Substring(0, f.LastIndexOf('/')))))
				.ToArray();
		}

		/// <summary>
		/// Gives the target list the content types it lacks (by name): each is put on the target web, or
		/// updated there, and added to the list. One that fails goes to the messages.
		/// </summary>
		partial void UploadContentTypes(ListItemUploadOptions options, SP.List targetList)
		{
			var context = options.TargetSiteContext;
			var uploadOptions = new ContentTypeUploadOptions(context, options.LogFile) { AlreadyExistsAction = MigrationItemAlreadyExists.Update, IsOverwriteExistingId = true };
			context.Execute(() => context.Load(targetList.ContentTypes));
			var present = targetList.ContentTypes.Select(c => c.Name).ToList();
			foreach (var contentType in this.ContentTypes.Where(c => !present.Contains(c.Title)))
			{
				try
				{
					var webType = context.Web.ContentTypes.GetById(contentType.UploadTo(uploadOptions));
					context.Execute(() => context.Load(webType));
					context.Execute(() => targetList.ContentTypes.AddExistingContentType(webType));
				}
				catch (Exception e) when (e is ServerException || e is InvalidOperationException)
				{
					options.AddMessage("The content type '{0}' was not added to the list: {1}", contentType.Title, e.Message);
				}
			}
			foreach (var message in uploadOptions.Messages)
				options.AddMessage("{0}", message);
		}
	}
}
