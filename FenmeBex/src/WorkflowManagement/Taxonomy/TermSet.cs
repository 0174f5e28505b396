using System;
using Tx = Microsoft.SharePoint.Client.Taxonomy;

namespace FenmeBex.WorkflowManagement.Taxonomy
{
	/// <summary>
	/// A term set; its children are its top terms.
	/// </summary>
	public class TermSet : TermItem
	{
		internal TermSet(string title, Guid id) : base(title, id)
		{
		}

		public override bool HasChildren => this.HasChildrenOr(this.Context != null);

		protected override TermItem[] GetChildren()
		{
			return this.LoadChildren(s => ((Tx.TermSet)s).Terms, Term.Create);
		}

		public override void InvalidateChildren()
		{
			this.ResetChildren();
		}
	}
}
