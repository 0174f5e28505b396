/*
 * Welcome page for saving terms; its constructor builds a sentence naming either the single term
 * set or the count of term sets, with the source site URL made a link.
 */
using FenmeBex.DesktopConsole.Wizard;

using System;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.SaveTermWizard
{
    public partial class PageWelcome : FenmeBex.WorkflowMigrator.SaveWizard.PageWelcome
    {
        public PageWelcome()
        {
        }

        public PageWelcome(ConsoleWizard wizard)
            : base(wizard)
        {
            Description = Properties.Resources.StrSaveTermWelcomeDesc;

            string url = Wizard.SourceSiteUrl;

            if (Wizard.SourceTerms.Length == 1)
            {
                string title = Wizard.SourceTerms[0].Title;

                linkLabel.Text = String.Format(Properties.Resources.StrSaveTermWelcomeText, title, url);
                linkLabel.Links.Clear();
                // Takes the position of {1} in the unformatted text and shifts it by the length of
                // what replaces the three-character {0}; e.g. "Save {0} from {1}" with title "Tax"
                // gives 14 + 3 - 3 = 14. Assumes {0} occurs once, before {1}.
                linkLabel.Links.Add(Properties.Resources.StrSaveTermWelcomeText.IndexOf("{1}") + title.Length - 3, url.Length);
                linkLabel.Tag = url;
            }
            else
            {
                linkLabel.Text = String.Format(Properties.Resources.StrSaveTermManyWelcomeText, Wizard.SourceTerms.Length, url);
                linkLabel.Links.Clear();
                // Same shift, using the number of digits in the count of term sets.
                linkLabel.Links.Add(Properties.Resources.StrSaveTermManyWelcomeText.IndexOf("{1}") + Wizard.SourceTerms.Length.ToString().Length - 3, url.Length);
                linkLabel.Tag = url;
            }
        }

        public new Wizard Wizard { get { return (Wizard)base.Wizard; } }

    }
}
