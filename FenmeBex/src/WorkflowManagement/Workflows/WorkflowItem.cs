/*
 * Reads, packages and publishes 2010 declarative workflows. ReadFiles reads the configuration from
 * the web's Workflows/<name>/ folder and adds the markup and rules files it names. Upload hands
 * the base class's name handling a list of the target's templates, each paired with an action that
 * deletes it. Publish then renames the files after the chosen title and maps their text to the
 * target's lists. It rewrites the configuration's hrefs and association, uploads everything, and
 * makes two calls to webpartpages.asmx: compile, then associate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// A workflow of the 2010 platform: the files of the site's Workflows/&lt;name&gt;/ folder (markup,
	/// rules, and the .xoml.wfconfig.xml configuration that names them and describes the association).
	/// </summary>
	public partial class WorkflowItem : WorkflowItemBase
	{
		internal const string ConfigSuffix = ".xoml.wfconfig.xml";

		internal WorkflowItem(ClientContextEx context, WorkflowInfo info, IDictionary<string, string> files) : base(context, info, files)
		{
		}

		private WorkflowItem(PackageFolder folder) : base(folder)
		{
		}

		public override WorkflowEngineKind Platform => WorkflowEngineKind.SP2010;

		public override void Upload(WorkflowItemUploadOptions options)
		{
			this.Upload(options, context =>
			{
				var templates = context.Web.WorkflowTemplates;
				context.Execute(() =>
				{
					context.Load(context.Web);
					context.Load(context.Web.CurrentUser);
					context.Load(templates);
				});
				// Each existing template is paired with an action that deletes it in its own
				// query, and the base Upload runs that action only when overwriting a clash.
				return templates.Select(t => new KeyValuePair<string, Action>(t.Name, () => context.Execute(t.DeleteObject))).ToList();
			}, (context, title, mapping) => this.Publish(context, title, mapping, options));
		}

		public override void Delete()
		{
			// An item loaded from a package has no Context, so it cannot delete anything.
			var context = this.Context ?? throw new InvalidOperationException("A workflow read from a package has no site to delete it from.");
			context.Execute(() => context.Web.WorkflowTemplates.GetById(this.Id).DeleteObject());
		}

		internal static WorkflowItem LoadFromPackage(PackageFolder folder)
		{
			return new WorkflowItem(folder);
		}

		/// <summary>
		/// The configuration of the workflow in the web's Workflows/&lt;name&gt;/ folder, and the files it names.
		/// </summary>
		internal static Dictionary<string, string> ReadFiles(ClientContextEx context, string name)
		{
			string web = context.Web.ServerRelativeUrl.TrimEnd('/');
			string configName = name + ConfigSuffix;
			var files = new Dictionary<string, string> { [configName] = ReadFile(context, web + "/Workflows/" + name + "/" + configName) };
			// If the configuration has no Template element, both attributes read as null and are
			// filtered out, so only the configuration file is returned.
			var template = XDocument.Parse(files[configName]).Root.Element("Template");
			foreach (string href in new[] { (string)template?.Attribute("XomlHref"), (string)template?.Attribute("RulesHref") }.Where(h => !string.IsNullOrEmpty(h)))
			{
				// Hrefs are web-relative and the key is the last segment, e.g.
				// "Workflows/Approve/Approve.xoml" is stored as "Approve.xoml".
				files[href.Substring(href.LastIndexOf('/') + 1)] = ReadFile(context, web + "/" + href);
			}
			return files;
		}

		private static string ReadFile(ClientContextEx context, string serverRelativeUrl)
		{
			using (var reader = new StreamReader(AuthorDll.GetDocumentWithSize(context, serverRelativeUrl, out _)))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Writes the files, renamed after the title and with the target's lists, to Workflows/&lt;title&gt;/, then
		/// compiles and publishes them as SharePoint Designer does; the configuration carries the association.
		/// </summary>
		private void Publish(ClientContextEx context, string title, WorkflowMapping mapping, WorkflowItemUploadOptions options)
		{
			string folder = "Workflows/" + title;
			// First throws if no file ends with the configuration suffix.
			string configName = this.Files.Keys.First(k => k.EndsWith(ConfigSuffix, StringComparison.OrdinalIgnoreCase));
			// Swaps only a leading source title, e.g. with Title "Approve" and title "Approve
			// (2)", "Approve.xoml" becomes "Approve (2).xoml"; other names stay unchanged.
			Func<string, string> rename = name => name.StartsWith(this.Title, StringComparison.Ordinal) ? title + name.Substring(this.Title.Length) : name;
			// The configuration is left out here because it is rewritten below and added back
			// under its new name.
			var files = this.Files.Where(f => f.Key != configName).ToDictionary(f => rename(f.Key), f => mapping.Map(f.Value));

			var config = XDocument.Parse(this.Files[configName]);
			var template = config.Root.Element("Template");
			template.SetAttributeValue("BaseID", Guid.NewGuid().ToString("B"));
			// Any other template type falls back to "List".
			template.SetAttributeValue("Category", this.WorkflowType == WorkflowTemplateType.Site ? "Site"
				: this.WorkflowType == WorkflowTemplateType.Reusable ? "Reusable"
				: this.WorkflowType == WorkflowTemplateType.GlobalReusable ? "GlobalReusable" : "List");
			foreach (var href in template.Attributes().Where(a => a.Name.LocalName.EndsWith("Href")))
			{
				// Points every *Href attribute into the new folder, e.g.
				// "Workflows/Approve/Approve.xoml" becomes "Workflows/Approve (2)/Approve
				// (2).xoml", which matches the renamed keys of files.
				href.Value = folder + "/" + rename(href.Value.Substring(href.Value.LastIndexOf('/') + 1));
			}
			var association = config.Root.Element("Association");
			if (association == null)
			{
				config.Root.Add(association = new XElement("Association"));
			}
			// NewContentTypeId wins; otherwise the source's content type is used when
			// IsCopyContentType is set; otherwise there is none.
			string contentTypeId = !string.IsNullOrEmpty(options.NewContentTypeId) ? options.NewContentTypeId : options.IsCopyContentType ? this.Info.ContentTypeId : null;
			// SetAttributeValue with null removes the attribute, so an empty Guid leaves no ListID
			// rather than an empty one.
			association.SetAttributeValue("ListID", mapping.AssociatedListId == Guid.Empty ? null : mapping.AssociatedListId.ToString("B"));
			association.SetAttributeValue("TaskListID", mapping.TaskListId == Guid.Empty ? null : mapping.TaskListId.ToString("B"));
			association.SetAttributeValue("HistoryListID", mapping.HistoryListId == Guid.Empty ? null : mapping.HistoryListId.ToString("B"));
			association.SetAttributeValue("ContentTypeID", string.IsNullOrEmpty(contentTypeId) ? null : contentTypeId);
			association.SetAttributeValue("StartManually", options.IsStartManually ? "true" : "false");
			association.SetAttributeValue("StartOnCreate", options.IsStartOnCreate ? "true" : "false");
			association.SetAttributeValue("StartOnChange", options.IsStartOnChange ? "true" : "false");
			// Taken after all edits, so the uploaded configuration and the one sent for compiling
			// are the same text.
			string configText = config.ToString();
			files[rename(configName)] = configText;

			options.Report(40, string.Format("Writing the files of the workflow to {0}", folder));
			string web = context.Web.ServerRelativeUrl.TrimEnd('/');
			AuthorDll.CreateUrlDirectory(context, folder);
			foreach (var file in files)
			{
				// UTF-8 without a byte order mark.
				byte[] bytes = new UTF8Encoding(false).GetBytes(file.Value);
				AuthorDll.PutDocument(context, web + "/" + folder + "/" + file.Key, new MemoryStream(bytes), bytes.Length);
			}

			options.Report(70, string.Format("Publishing the workflow '{0}'", title));
			// Looks up the uploaded text by the href's last segment, and a missing href sends an
			// empty string.
			string Text(string href) => href == null ? "" : files[href.Substring(href.LastIndexOf('/') + 1)];
			using (var service = new WebPartPagesService(context))
			{
				string errors = null;
				Publishing(title, () => errors = service.ValidateWorkflowMarkupAndCreateSupportObjects(
					Text((string)template.Attribute("XomlHref")), Text((string)template.Attribute("RulesHref")), configText, "2"));
				// The service returns an empty string when compiling succeeded; anything else is
				// the compiler's errors.
				if (!string.IsNullOrEmpty(errors))
				{
					throw new WorkflowPublishException(string.Format("The workflow '{0}' could not be compiled on the target site:{1}{2}", title, Environment.NewLine, errors));
				}
				// The configuration URL is web-relative and must match where the file was just
				// uploaded.
				Publishing(title, () => service.AssociateWorkflowMarkup(folder + "/" + rename(configName), "V1.0"));
			}
		}
	}
}
