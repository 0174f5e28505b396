using System;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowManagement
{
	/// <summary>
	/// Something that can be saved into a package and uploaded to a site: a list, a workflow, a content type or a term.
	/// </summary>
	public abstract class MigrationItem
	{
		/// <summary>
		/// The source site, or null when the item was read from a package file.
		/// </summary>
		public ClientContextEx Context { get; protected set; }

		public Guid Id { get; protected set; }

		public string Title { get; protected set; }

		/// <summary>
		/// Where the item comes from, as shown to the user: the site URL or the package file.
		/// </summary>
		public string SourcePath { get; protected set; }

		public override string ToString()
		{
			return this.Title;
		}

		/// <summary>
		/// Writes the item, with all that its upload needs, into its folder of a package.
		/// </summary>
		internal virtual void SaveToPackage(PackageFolder folder)
		{
			throw new NotSupportedException(string.Format("{0} cannot be saved into a package.", this.GetType().Name));
		}
	}
}
