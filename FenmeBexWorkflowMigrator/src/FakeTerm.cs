/*
 * These are placeholder tree items that carry only a title. Each instance gets a fresh random
 * Guid. It reports no children, returns an empty child array and ignores invalidation. The error
 * variant takes its title from a caller-supplied message.
 */
using System;
using FenmeBex.WorkflowManagement.Taxonomy;

namespace FenmeBex.WorkflowMigrator
{
    class ErrorFakeTerm : FakeTerm
    {
        public ErrorFakeTerm(string message)
            : base(message)
        {
        }
    }

    class FakeTerm : TermItem
    {      
        public FakeTerm(string title)
            : base(title, Guid.NewGuid())
        {
        }

        public override bool HasChildren
        {
            get
            {
                return false;
            }
        }

        protected override TermItem[] GetChildren()
        {
            return new TermItem[0];
        }

        public override void InvalidateChildren()
        {
        }
    }
}
