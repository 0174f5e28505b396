/*
 * Summary page for saving lists. Each time it is shown, it displays the target file, the source
 * site URL and the selected list titles joined with commas, and turns each title into a link to
 * that list's URL. When the user moves forward, it replaces the queued actions with one
 * SaveListAction. That action receives both the selected lists and all of the wizard's lists.
 */
using FenmeBex.WorkflowMigrator.SaveWizard;
using FenmeBex.WorkflowMigrator.Extension;

namespace FenmeBex.WorkflowMigrator.SaveListWizard
{
	    internal class PageSummary : SaveWizard.PageSummary
    {
        public PageSummary()
        {

        }

        public PageSummary(DesktopConsole.Wizard.ConsoleWizard wizard)
            : base(wizard)
        {
            Description = Properties.Resources.StrSaveListSummaryDesc;

            // Exactly one list gives the singular header. Zero or several give the plural.
            labelItemHeader.Text = (Wizard.SourceLists.Length == 1 ? Properties.Resources.StrList : Properties.Resources.StrLists) + ":";
        }

        public new Wizard Wizard
        {
            get { return (Wizard)base.Wizard; }
        }

        public override void Activated()
        {
            linkTargetFile.Text = Wizard.Filename;
            linkTargetFile.Tag = System.IO.Path.GetDirectoryName(Wizard.Filename);

            linkSource.Text = Wizard.SourceSiteUrl;
            linkSource.Tag = Wizard.SourceSiteUrl;

            // Both the text and the links are reset, so activating the page again rebuilds them
            // rather than appending to them.
            linkItem.Links.Clear();
            linkItem.Text = string.Empty;
            long allItemCount = 0;
            int linkCount = 0;
            foreach (var l in Wizard.SourceLists)
            {
                allItemCount += l.ItemCount;

                if (!string.IsNullOrEmpty(linkItem.Text))
                    linkItem.Text += ", ";

                // The offset is taken after the separator is appended, so each link covers only
                // the title. For example, with "Tasks" already present, ", " brings the length to
                // 7 and the next title's link starts at 7. With 40 lists, titles 1 to 31 are
                // linked and titles 32 to 40 remain plain text.
                int offset = linkItem.Text.Length;
                linkItem.Text += l.Title;

                // only add link if there are no more than 31 links, as > 31 links cause an exception
                if (linkCount++ < 31)
                    linkItem.Links.Add(offset, l.Title.Length, l.SourceAbsoluteUrl);
            }

            labelCaption.Text = string.Format(Properties.Resources.StrAboutToSaveFollowing,
                (Wizard.SourceLists.Length == 1 ? Properties.Resources.StrList : Properties.Resources.StrLists).ToLower());

            base.Activated();
        }

        public override bool Deactivated()
        {
            if (Wizard.MoveForward)
            {
                // Passing AllLists as well as the selected lists gives the action the full set to
                // look through, not only the selection.
                Wizard.PageActions.ClearInitialActions();
                SaveListAction listAction = new SaveListAction(Wizard.SourceLists, Wizard.AllLists, Wizard.Filename, Wizard.LogFile);
                Wizard.PageActions.AddInitialAction(listAction);
            }

            return base.Deactivated();
        }
    }
}
