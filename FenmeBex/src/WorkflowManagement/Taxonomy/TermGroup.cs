using System;
using Tx = Microsoft.SharePoint.Client.Taxonomy;

namespace FenmeBex.WorkflowManagement.Taxonomy
{
	/// <summary>
	/// A group of a term store; its children are its term sets.
	/// </summary>
	public class TermGroup : TermItem
	{
		internal TermGroup(string title, Guid id) : base(title, id)
		{
		}

		public override bool HasChildren => this.HasChildrenOr(this.Context != null);

		protected override TermItem[] GetChildren()
		{
			return this.LoadChildren(g => ((Tx.TermGroup)g).TermSets, s => new TermSet(s.Name, s.Id));
		}

		public override void InvalidateChildren()
		{
			this.ResetChildren();
		}
	}
}
