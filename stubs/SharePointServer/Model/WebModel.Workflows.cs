// The stand-in SharePoint server (these machines have no SharePoint): a web's workflows, in web.json; the
// files of a 2010 workflow are in the web's Workflows/<name>/ folder.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace SharePointServer.Model
{
	internal sealed partial class WebModel
	{
		private ModelCollection<WorkflowTemplateModel> workflowTemplates = new ModelCollection<WorkflowTemplateModel>();
		private ModelCollection<WorkflowDefinitionModel> workflowDefinitions = new ModelCollection<WorkflowDefinitionModel>();

		/// <summary>
		/// The published 2010 declarative workflows, by the BaseID of their wfconfig.xml.
		/// </summary>
		public ModelCollection<WorkflowTemplateModel> WorkflowTemplates
		{
			get
			{
				workflowTemplates.ForEach(t => t.Web = this);
				return workflowTemplates;
			}
			set => workflowTemplates = value;
		}

		/// <summary>
		/// The associations of 2010 workflows, with a list or, without ListTitle, with the web.
		/// </summary>
		[JsonProperty("workflows")]
		public ModelCollection<WorkflowAssociationModel> WorkflowAssociations { get; set; } = new ModelCollection<WorkflowAssociationModel>();

		[JsonIgnore]
		public WorkflowServicesModel WorkflowServicesManager => new WorkflowServicesModel(this);

		/// <summary>
		/// The 2013 workflow definitions, served by <see cref="WorkflowServicesManager"/>.
		/// </summary>
		[JsonProperty("workflowDefinitions")]
		internal ModelCollection<WorkflowDefinitionModel> WorkflowDefinitions
		{
			get
			{
				workflowDefinitions.ForEach(d => d.Web = this);
				return workflowDefinitions;
			}
			set => workflowDefinitions = value;
		}

		[JsonProperty("workflowSubscriptions")]
		internal ModelCollection<WorkflowSubscriptionModel> WorkflowSubscriptions { get; set; } = new ModelCollection<WorkflowSubscriptionModel>();

		internal int WorkflowServerVersion => new Version(request.Farm.Config.LibraryVersion).Major;

		internal UserModel FindWorkflowUser(string loginName)
		{
			var user = request.Farm.Config.Users.FirstOrDefault(u => u.LoginName.Equals(loginName, StringComparison.OrdinalIgnoreCase));
			return new UserModel { LoginName = loginName, Title = user?.Title ?? loginName };
		}

		/// <summary>
		/// What webpartpages.asmx AssociateWorkflowMarkup does with a wfconfig.xml written to the web:
		/// the workflow becomes a template of its folder's name (replacing one of its BaseID), and a list or
		/// site workflow gets the association the file describes, replacing the template's earlier ones.
		/// </summary>
		internal void PublishWorkflow(string configUrl)
		{
			string folder = Path.GetDirectoryName(WorkflowFile(configUrl));
			var config = XDocument.Load(WorkflowFile(configUrl)).Root;
			var template = config.Element("Template") ?? throw new InvalidOperationException("The configuration has no Template.");
			string xoml = WorkflowFile((string)template.Attribute("XomlHref") ?? throw new InvalidOperationException("The configuration names no XOML file."));
			XDocument.Load(xoml);
			var id = Guid.Parse((string)template.Attribute("BaseID"));
			string category = (string)template.Attribute("Category") ?? "List";
			var old = WorkflowTemplates.FirstOrDefault(t => t.Id == id);
			var now = DateTime.UtcNow;
			WorkflowTemplates.Remove(old);
			WorkflowTemplates.Add(new WorkflowTemplateModel
			{
				Id = id, Name = Path.GetFileName(folder), Description = (string)template.Attribute("Description"), Category = category,
				Created = old?.Created ?? now, Modified = now, ModifiedByLogin = CurrentUser.LoginName
			});

			var association = config.Element("Association");
			string listId = (string)association?.Attribute("ListID");
			if (association != null && (listId != null || category == "Site"))
			{
				WorkflowAssociations.RemoveAll(a => a.BaseId == id);
				WorkflowAssociations.Add(new WorkflowAssociationModel
				{
					Id = Guid.NewGuid(), BaseId = id, Name = Path.GetFileName(folder),
					ListTitle = listId == null ? null : Lists.GetById(Guid.Parse(listId)).Title,
					TaskListTitle = ListTitle(association, "TaskListID"), HistoryListTitle = ListTitle(association, "HistoryListID"),
					ContentTypeId = (string)association.Attribute("ContentTypeID"),
					AllowManual = (bool?)association.Attribute("StartManually") ?? false,
					AutoStartCreate = (bool?)association.Attribute("StartOnCreate") ?? false,
					AutoStartChange = (bool?)association.Attribute("StartOnChange") ?? false,
					Created = now, Modified = now
				});
			}
			Save();
		}

		internal string WorkflowFile(string webRelativeUrl)
		{
			if (webRelativeUrl.Split('/').Contains(".."))
				throw new ArgumentException($"'{webRelativeUrl}' is not a path in this web.");
			return Path.Combine(FilesFolder, webRelativeUrl.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
		}

		private string ListTitle(XElement association, string attribute)
		{
			string id = (string)association.Attribute(attribute);
			return string.IsNullOrEmpty(id) ? null : Lists.GetById(Guid.Parse(id)).Title;
		}
	}
}
