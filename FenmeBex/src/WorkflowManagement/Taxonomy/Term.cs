/*
 * Wraps a taxonomy term whose subterms load lazily through TermItem; until loaded, HasChildren
 * relies on the server's term count.
 */
using System;
using Tx = Microsoft.SharePoint.Client.Taxonomy;

namespace FenmeBex.WorkflowManagement.Taxonomy
{
	/// <summary>
	/// A term; its children are the terms below it.
	/// </summary>
	public class Term : TermItem
	{
		private readonly bool hasTerms;

		internal Term(string title, Guid id, bool isDeprecated, bool hasTerms) : base(title, id)
		{
			this.IsDeprecated = isDeprecated;
			this.hasTerms = hasTerms;
		}

		public bool IsDeprecated { get; }

		public override bool HasChildren => this.HasChildrenOr(this.hasTerms);

		internal static Term Create(Tx.Term term)
		{
			// A count of zero makes HasChildren false until the children are loaded; package nodes
			// pass false but already hold their children.
			return new Term(term.Name, term.Id, term.IsDeprecated, term.TermsCount > 0);
		}

		protected override TermItem[] GetChildren()
		{
			return this.LoadChildren(t => ((Tx.Term)t).Terms, Create);
		}

		public override void InvalidateChildren()
		{
			this.ResetChildren();
		}
	}
}
