/*
 * Summarizes a term-set save before it runs. Activated fills the labels from the shared Wizard
 * state: the target file, the source site and the selected term titles. Deactivated, on a forward
 * move, queues one SaveTermAction for the actions page.
 */
using FenmeBex.DesktopConsole.Wizard;

using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using FenmeBex.WorkflowManagement.Taxonomy;

namespace FenmeBex.WorkflowMigrator.SaveTermWizard
{
    public partial class PageSummary : FenmeBex.WorkflowMigrator.SaveWizard.PageSummary
    {
        public PageSummary()
        {
        }

        public PageSummary(ConsoleWizard wizard)
            :base(wizard)
        {
            Description = Properties.Resources.StrSaveListSummaryDesc;

            labelItemHeader.Text = (Wizard.SourceTerms.Length == 1 ? Properties.Resources.StrTermSet : Properties.Resources.StrTermSets) + ":";
        }

        public new Wizard Wizard { get { return (Wizard)base.Wizard; } }


        public override void Activated()
        {
            linkTargetFile.Text = Wizard.Filename;
            linkTargetFile.Tag = Path.GetDirectoryName(Wizard.Filename);
            linkSource.Text = Wizard.SourceSiteUrl;
            linkSource.Tag = Wizard.SourceSiteUrl;

            // The text and links are rebuilt from scratch on every activation, so revisiting the
            // page never duplicates entries.
            linkItem.Links.Clear();
            linkItem.Text = String.Empty;

            int countLinks = 0;
            foreach (TermItem item in Wizard.SourceTerms)
            {
                if (!String.IsNullOrEmpty(linkItem.Text))
                {
                    linkItem.Text += ", ";
                }

                // The link start is taken before the title is appended; e.g. titles "A" and "Bc"
                // give links at 0 (length 1) and 3 (length 2) in "A, Bc".
                int start = linkItem.Text.Length;

                linkItem.Text += item.Title;

                // Only the first 31 titles get a link, and all of them point to the same term
                // store manager page; later titles stay plain text.
                if (countLinks++ < 31)
                {
                    linkItem.Links.Add(start, item.Title.Length, NodeTerms.GetTermStoreManagerUrl(Wizard.SourceSite.Url));
                }
            }

            labelCaption.Text = String.Format(Properties.Resources.StrAboutToSaveFollowing,
                (Wizard.SourceTerms.Length == 1 ? Properties.Resources.StrTermSet : Properties.Resources.StrTermSets).ToLower());

            base.Activated();
        }

        public override bool Deactivated()
        {
            if (Wizard.MoveForward)
            {
                // Clearing first keeps a single save action even if the user goes back and then
                // forward again.
                Wizard.PageActions.ClearInitialActions();

                SaveTermAction action = new SaveTermAction(Wizard.SourceTerms, Wizard.Filename, Wizard.LogFile);
                Wizard.PageActions.AddInitialAction(action);
            }

            return base.Deactivated();
        }
    }
}
