/*
 * Page base exposing its wizard as this namespace's Wizard; the hiding property returns null when
 * the base wizard is another type.
 */
namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
    public class PageBase : MigrateWizard.PageBase 
    {
        public PageBase()
        {
        }

        public PageBase(Wizard wizard) : base(wizard)
        {
        }

        public new Wizard Wizard
        {
            get
            {
                return base.Wizard as Wizard;
            }
        }
    }
}
