/*
 * Represents a taxonomy term store as a tree node whose children are its groups, each turned into
 * a TermGroup that carries only the group's name and id.
 */
using System;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Tx = Microsoft.SharePoint.Client.Taxonomy;

namespace FenmeBex.WorkflowManagement.Taxonomy
{
	/// <summary>
	/// A term store; its children are its groups.
	/// </summary>
	public class TermStore : TermItem
	{
		internal TermStore(string title, Guid id) : base(title, id)
		{
		}

		internal TermStore(ClientContextEx context, Tx.TermStore store) : base(store.Name, store.Id)
		{
			this.Context = context;
			this.SourcePath = context.Url;
			this.StoreId = store.Id;
		}

		/// <summary>
		/// Passes whether a client context is set, and only the constructor that takes a live store
		/// sets one here.
		/// </summary>
		public override bool HasChildren => this.HasChildrenOr(this.Context != null);

		protected override TermItem[] GetChildren()
		{
			return this.LoadChildren(s => ((Tx.TermStore)s).Groups, g => new TermGroup(g.Name, g.Id));
		}

		public override void InvalidateChildren()
		{
			this.ResetChildren();
		}
	}
}
