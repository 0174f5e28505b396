/*
 * Welcome page for saving lists. Its constructor formats a welcome sentence that includes either
 * the single list's title or the number of lists, plus the source URL. It then places one link
 * over the URL inside that sentence, with the URL kept in the label's tag.
 */
using System;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.SaveListWizard
{
	    internal class PageWelcome : SaveWizard.PageWelcome
    {
        public PageWelcome()
        {
        }

        public PageWelcome(DesktopConsole.Wizard.ConsoleWizard wizard)
            : base(wizard)
        {
            Description = Properties.Resources.StrSaveListWelcomeDesc;

            string sourceUrl = Wizard.SourceSiteUrl;
            string welcomeText;
            // One list is named by its title. Several lists are described by their count using a
            // different template.
            if (Wizard.SourceLists.Length == 1)
            {
                string sourceTitle = Wizard.SourceLists[0].Title;
                welcomeText = string.Format(Properties.Resources.StrSaveListWelcomeText, sourceTitle, sourceUrl);

                linkLabel.Text = welcomeText;
                // This assumes "{0}" appears before "{1}" in the template. The three-character
                // "{0}" is replaced by the title, which shifts "{1}" by the title length minus 3.
                // For example, with "{1}" at index 20 and an 8-character title, the URL starts at
                // 25.
                int offsetList = Properties.Resources.StrSaveListWelcomeText.IndexOf("{1}") + sourceTitle.Length - 3;

                linkLabel.Links.Clear();
                linkLabel.Links.Add(offsetList, sourceUrl.Length);
                linkLabel.Tag = sourceUrl;
            }
            else
            {
                welcomeText = string.Format(Properties.Resources.StrSaveListManyWelcomeText, Wizard.SourceLists.Length, sourceUrl);

                linkLabel.Text = welcomeText;
                // The same shift is applied using the digit count of the list total. For example,
                // 12 lists give "12", so a "{1}" found at index 20 moves to 19.
                int offsetList = Properties.Resources.StrSaveListManyWelcomeText.IndexOf("{1}") + Wizard.SourceLists.Length.ToString().Length - 3;

                linkLabel.Links.Clear();
                linkLabel.Links.Add(offsetList, sourceUrl.Length);
                linkLabel.Tag = sourceUrl;
            }
        }

        public new Wizard Wizard
        {
            get { return (Wizard)base.Wizard; }
        }
    }
}
