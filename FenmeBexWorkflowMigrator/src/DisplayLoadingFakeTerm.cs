/*
 * A placeholder term whose title is the loading-terms resource string.
 */
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator
{
    class DisplayLoadingFakeTerm : FakeTerm
    {
        public DisplayLoadingFakeTerm()
            : base(Resources.StrLoadingTerms)
        {
        }
    }
}
