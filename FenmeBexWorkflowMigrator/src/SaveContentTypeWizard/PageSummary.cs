/*
 * Summary page for saving content types. Each time it is shown, it fills its labels from the
 * owning wizard: the target file, the source site URL and the selected content type titles joined
 * with commas. When the user moves forward, it replaces whatever the actions page has queued with
 * a single SaveContentTypeAction built from the wizard's current content types, filename and log
 * file.
 */
using FenmeBex.WorkflowMigrator.SaveWizard;
using FenmeBex.WorkflowMigrator.Extension;

namespace FenmeBex.WorkflowMigrator.SaveContentTypeWizard
{
	    internal class PageSummary : SaveWizard.PageSummary
    {
        public PageSummary()
        {

        }

        public PageSummary(DesktopConsole.Wizard.ConsoleWizard wizard)
            : base(wizard)
        {
            Description = Properties.Resources.StrSaveContentTypeSummaryDesc;

            // A count of exactly one picks the singular label. Any other count, including zero,
            // picks the plural.
            labelItemHeader.Text = (Wizard.SourceContentTypes.Length == 1 ? Properties.Resources.StrContentType : Properties.Resources.StrContentTypes) + ":";
        }

        /// <summary>
        /// Narrows the base wizard to this namespace's Wizard. If the page is hosted by a wizard of
        /// another type, the cast throws.
        /// </summary>
        public new Wizard Wizard
        {
            get { return (Wizard)base.Wizard; }
        }

        public override void Activated()
        {
            linkTargetFile.Text = Wizard.Filename;
            // The tag holds only the folder part of the path. For example, C:\out\types.zip gives
            // C:\out.
            linkTargetFile.Tag = System.IO.Path.GetDirectoryName(Wizard.Filename);

            linkSource.Text = Wizard.SourceSiteUrl;
            linkSource.Tag = Wizard.SourceSiteUrl;

            linkItem.Links.Clear();
            linkItem.Text = string.Empty;
            // Titles are joined with ", " and no links are added. For example, titles Doc and Task
            // give "Doc, Task".
            foreach (var ct in Wizard.SourceContentTypes)
            {
                if (!string.IsNullOrEmpty(linkItem.Text))
                    linkItem.Text += ", ";

                linkItem.Text += ct.Title;
            }

            labelCaption.Text = string.Format(Properties.Resources.StrAboutToSaveFollowing,
                (Wizard.SourceContentTypes.Length == 1 ? Properties.Resources.StrContentType : Properties.Resources.StrContentTypes).ToLower());

            base.Activated();
        }

        public override bool Deactivated()
        {
            if (Wizard.MoveForward)
            {
                // Clearing first means that going back and then forward again replaces the queued
                // save rather than adding a second one. The filename is taken at this moment.
                Wizard.PageActions.ClearInitialActions();
                SaveContentTypeAction saveAction = new SaveContentTypeAction(Wizard.SourceContentTypes, Wizard.Filename, Wizard.LogFile);
                Wizard.PageActions.AddInitialAction(saveAction);
            }

            return base.Deactivated();
        }
    }
}
