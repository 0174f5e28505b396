using System;
using FenmeBex.WorkflowManagement.ZipPackage;

namespace FenmeBex.WorkflowManagement.Workflows
{
	/// <summary>
	/// A workflow of the 2013 platform.
	/// </summary>
	public partial class WorkflowItem13 : WorkflowItemBase
	{
		internal static WorkflowItem13 LoadFromPackage(PackageFolder folder)
		{
			throw new NotImplementedException();
		}
	}
}
