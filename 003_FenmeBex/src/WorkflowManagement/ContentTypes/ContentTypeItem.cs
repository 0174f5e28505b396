using System;
using FenmeBex.WorkflowManagement.ZipPackage;

namespace FenmeBex.WorkflowManagement.ContentTypes
{
	/// <summary>
	/// A content type, read from a site or from a package.
	/// </summary>
	public partial class ContentTypeItem : MigrationItem
	{
		internal static ContentTypeItem LoadFromPackage(PackageFolder folder)
		{
			throw new NotImplementedException();
		}
	}
}
