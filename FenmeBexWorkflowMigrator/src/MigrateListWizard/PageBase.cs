/*
 * Base class for the list wizard's pages: it passes both constructors to the shared wizard page
 * base and exposes Wizard typed as this namespace's Wizard, which is null when the base holds
 * another wizard type.
 */
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.MigrateListWizard;
using FenmeBex.WorkflowMigrator.MigrateServerWizard;
using FenmeBex.WorkflowMigrator.MigrateSiteWizard;
using FenmeBex.WorkflowMigrator.MigrateWorkflowWizard;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
    public class PageBase : FenmeBex.WorkflowMigrator.MigrateWizard.PageBase
    {
        public PageBase()
            : base()
        {
        }
        public PageBase(Wizard wizard)
            : base(wizard)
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
