using System;
using FenmeBex.WorkflowManagement.ZipPackage;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// A workflow of the 2010 platform.
	/// </summary>
	public partial class WorkflowItem : WorkflowItemBase
	{
		internal static WorkflowItem LoadFromPackage(PackageFolder folder)
		{
			throw new NotImplementedException();
		}
	}
}
