/*
 * Shows the last page of the save-workflow wizard. Each time the page is shown, it fills in the
 * target file, the source site and the selected workflow titles from the shared wizard state. When
 * the user moves forward, it queues one save action built from that same state.
 */
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.SaveWizard;

namespace FenmeBex.WorkflowMigrator.SaveWorkflowWizard
{
    internal class PageSummary : SaveWizard.PageSummary
    {
        public PageSummary()
        { }

        public PageSummary(FenmeBex.DesktopConsole.Wizard.ConsoleWizard wizard)
            : base(wizard)
        {
            Description = Resources.StrSaveWorkflowSummaryDesc;

            // The header depends only on how many workflows were chosen, so it is set once here,
            // while the links are refreshed in Activated.
            labelItemHeader.Text = (Wizard.SourceWorkflows.Length == 1 ? Resources.StrWorkflow : Resources.StrWorkflows) + ":";
        }

        new public Wizard Wizard { get { return (Wizard)base.Wizard; } }

        public override void Activated()
        {
            linkTargetFile.Text = Wizard.Filename;
            linkTargetFile.Tag = System.IO.Path.GetDirectoryName(Wizard.Filename);
            
            linkSource.Text = Wizard.SourceSiteUrl;
            linkSource.Tag = Wizard.SourceSiteUrl;

            // The links are cleared and the text rebuilt on every activation, so coming back to
            // this page does not add the titles twice.
            linkItem.Links.Clear();
            linkItem.Text = string.Empty;
            foreach (var workflow in Wizard.SourceWorkflows)
            {
                if (!string.IsNullOrEmpty(linkItem.Text))
                {
                    linkItem.Text += ", ";
                }

                linkItem.Text += workflow.Title;
            }

            labelCaption.Text = string.Format(Resources.StrAboutToSaveFollowing, (Wizard.SourceWorkflows.Length == 1 ? Resources.StrWorkflow : Resources.StrWorkflows).ToLower());

            base.Activated();
        }

        public override bool Deactivated()
        {
            if (Wizard.MoveForward)
            {
                // Clearing first keeps a single save action queued, even if the user passes
                // forward through this page more than once.
                Wizard.PageActions.ClearInitialActions();
                var action = new SaveWorkflowAction(Wizard.SourceWorkflows, Wizard.Filename, Wizard.LogFile);
                Wizard.PageActions.AddInitialAction(action);
            }

            return base.Deactivated();
        }
    }
}
