/*
 * Builds the welcome text for saving workflows. It picks a one-workflow or many-workflow message
 * and makes only the site URL part of the label clickable.
 */
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.SaveWorkflowWizard
{
    internal class PageWelcome : SaveWizard.PageWelcome
    {
        public PageWelcome()
        { }

        public PageWelcome(FenmeBex.DesktopConsole.Wizard.ConsoleWizard wizard)
            : base(wizard)
        {
            Description = Resources.StrSaveWorkflowWelcomeDesc;

            var webUrl = Wizard.SourceSiteUrl;

            if (Wizard.SourceWorkflows.Length == 1)
            {
                var workflowTitle = Wizard.SourceWorkflows[0].Title;

                linkLabel.Text = string.Format(Resources.StrSaveWorkflowWelcomeText, workflowTitle, webUrl);
                linkLabel.Links.Clear();
                // The link starts where {1} ends up after formatting, which requires {0} to appear
                // once before it: its three characters become the title, so "Save {0} from {1}"
                // with title "Approval" gives 14 + 8 - 3 = 19.
                linkLabel.Links.Add(Resources.StrSaveWorkflowWelcomeText.IndexOf("{1}") + workflowTitle.Length - 3, webUrl.Length);
                linkLabel.Tag = webUrl;
            }
            else
            {
                linkLabel.Text = string.Format(Resources.StrSaveWorkflowManyWelcomeText, Wizard.SourceWorkflows.Length, webUrl);
                linkLabel.Links.Clear();
                // The same offset rule applies, except the digit count of the workflow number
                // replaces the three characters of {0}.
                linkLabel.Links.Add(Resources.StrSaveWorkflowManyWelcomeText.IndexOf("{1}") + Wizard.SourceWorkflows.Length.ToString().Length - 3, webUrl.Length);
                linkLabel.Tag = webUrl;
            }
        }

        new public Wizard Wizard { get { return (Wizard)base.Wizard; } }
    }
}
