namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// A declarative workflow, read from a site or from a package.
	/// </summary>
	public abstract partial class WorkflowItemBase : MigrationItem
	{
	}
}
