using System;
using FenmeBex.WorkflowManagement.ZipPackage;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// A SharePoint list or document library, read from a site or from a package.
	/// </summary>
	public partial class ListItem : MigrationItem
	{
		internal static ListItem LoadFromPackage(PackageFolder folder)
		{
			throw new NotImplementedException();
		}
	}
}
