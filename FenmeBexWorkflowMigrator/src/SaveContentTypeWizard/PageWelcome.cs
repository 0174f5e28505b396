/*
 * Builds the welcome page of the content-type save wizard. The constructor writes a sentence
 * naming either the single content type's title or how many types there are, followed by the
 * source site URL. It then makes the URL part of the label a link tagged with that URL. The link
 * offset comes from where "{1}" sits in the resource template, adjusted for the text that replaced
 * "{0}".
 */
using System;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.SaveContentTypeWizard
{
	    internal class PageWelcome : SaveWizard.PageWelcome
    {
        public PageWelcome()
        {
        }

        public PageWelcome(DesktopConsole.Wizard.ConsoleWizard wizard)
            : base(wizard)
        {
            Description = Properties.Resources.StrSaveContentTypeWelcomeDesc;

            // The constructor reads the wizard's source URL and content types, so they must
            // already be set when this page is built.
            string sourceUrl = Wizard.SourceSiteUrl;
            string welcomeText;
            if (Wizard.SourceContentTypes.Length == 1)
            {
                string sourceTitle = Wizard.SourceContentTypes[0].Title;
                welcomeText = string.Format(Properties.Resources.StrSaveContentTypeWelcomeText, sourceTitle, sourceUrl);

                linkLabel.Text = welcomeText;
                // Link start is the position of "{1}" shifted by the title length minus the 3
                // characters of "{0}".
                int linkStart = Properties.Resources.StrSaveContentTypeWelcomeText.IndexOf("{1}") + sourceTitle.Length - 3;

                linkLabel.Links.Clear();
                // The link spans exactly the inserted URL, so a 25-character URL gives a
                // 25-character link.
                linkLabel.Links.Add(linkStart, sourceUrl.Length);
                linkLabel.Tag = sourceUrl;
            }
            else
            {
                welcomeText = string.Format(Properties.Resources.StrSaveContentTypeManyWelcomeText, Wizard.SourceContentTypes.Length, sourceUrl);

                linkLabel.Text = welcomeText;
                // Here the shift is the digit count of the number of content types minus 3, for
                // example 1 - 3 = -2 for 5.
                int linkStart = Properties.Resources.StrSaveContentTypeManyWelcomeText.IndexOf("{1}") + Wizard.SourceContentTypes.Length.ToString().Length - 3;

                linkLabel.Links.Clear();
                linkLabel.Links.Add(linkStart, sourceUrl.Length);
                linkLabel.Tag = sourceUrl;
            }
        }

        public new Wizard Wizard
        {
            get { return (Wizard)base.Wizard; }
        }
    }
}
