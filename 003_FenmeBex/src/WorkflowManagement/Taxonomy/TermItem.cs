using System;
using FenmeBex.WorkflowManagement.ZipPackage;

namespace FenmeBex.WorkflowManagement.Taxonomy
{
	/// <summary>
	/// A node of the managed metadata tree: a term store, group, term set or term.
	/// </summary>
	public abstract partial class TermItem : MigrationItem
	{
		protected TermItem(string title, Guid id)
		{
			this.Title = title;
			this.Id = id;
		}

		public abstract bool HasChildren { get; }

		protected abstract TermItem[] GetChildren();

		public abstract void InvalidateChildren();

		internal static TermItem LoadFromPackage(PackageFolder folder)
		{
			throw new NotImplementedException();
		}
	}
}
