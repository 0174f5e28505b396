using System;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// What a workflow is bound to. The aliases are the names other parts of the code use for the same kinds.
	/// </summary>
	public enum WorkflowTemplateType
	{
		Unknown = 0,
		List = 1,
		Site = 2,
		Reusable = 3,
		GlobalReusable = 4,
		Feature = 5,
		ListBeta = 6,
		ListWorkflow = List,
		Workflow2010 = List,
		SiteWorkflow = Site,
		ReusableWorkflow = Reusable,
		Resource = Reusable,
		ReusableWorkflowGlobal = GlobalReusable,
		Variation = GlobalReusable,
		ReusableWorkflow2010 = GlobalReusable
	}

	/// <summary>
	/// The platform a workflow runs on: the 2010 workflow engine (also on 2007), or Workflow Manager (2013).
	/// </summary>
	public enum WorkflowEngineKind
	{
		SharePoint2007 = 0,
		SP2010 = SharePoint2007,
		SharePoint2010 = 1,
		SP2013 = SharePoint2010
	}

	/// <summary>
	/// A user as the workflow views show it.
	/// </summary>
	public class WorkflowUser
	{
		public string DisplayName { get; set; } = "";

		public string LoginName { get; set; } = "";
	}

	/// <summary>
	/// A list a 2013 workflow is subscribed to.
	/// </summary>
	public class WorkflowSubscriptionInfo
	{
		public Guid Id { get; set; }

		public string Name { get; set; }
	}
}
