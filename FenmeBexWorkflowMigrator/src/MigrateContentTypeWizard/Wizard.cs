/*
 * Sets up the wizard that migrates or uploads content types, built on a shared base wizard. The
 * constructor chooses the title and icon, creates the pages and registers them in order. It then
 * skips the three optional pages and turns one back on depending on the items it was given.
 */
using FenmeBex.WorkflowManagement.ContentTypes;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using System;
using System.Drawing;
using System.Linq;

namespace FenmeBex.WorkflowMigrator.MigrateContentTypeWizard
{
    public class Wizard : MigrateWizard.Wizard
    {
        /// <summary>
        /// A null contentTypes gives the upload title. Any non-null collection gives the migrate
        /// title, even an empty one.
        /// </summary>
        public Wizard(MigratorConsole console, System.Collections.Generic.IEnumerable<ContentTypeItem> contentTypes, NodeSite targetSite, string itemsSource) : base(contentTypes != null ? Properties.Resources.StrMigrate + Properties.Resources.StrContentType : Properties.Resources.StrUpload + Properties.Resources.StrContentType, console, contentTypes, targetSite, itemsSource)
        {
                Image = IsUploadWizard ? Properties.Resources.ImgContentTypeUpload32 : Properties.Resources.ImgCopyContentType32;
                Text = Properties.Resources.StrContentTypeMigrationWizard;

                PageWelcome = new PageWelcome(this);
                PageSettings = new PageSettings(this);
                PageSettingsMulti = new PageSettingsMulti(this);
                PageOpenFile = new PageOpenFile(this);
                PageFinish = new MigrateWizard.PageFinish(this, Properties.Resources.StrMigrationFullSuccess, Properties.Resources.StrMigrationSuccessWithWarnings, Properties.Resources.StrMigrationError);

                // Pages are registered in the order they are listed here.
                AddPage(PageWelcome);
                AddPage(PageOpenFile);
                AddPage(PageTargetSite);
                AddPage(PageTargetSiteCredentials, PageTargetSite);
                AddPage(PageSettings);
                AddPage(PageSettingsMulti);
                AddPage(PageSummary);
                AddPage(PageActions);

                // All three optional pages start out skipped. The checks below turn back on the
                // one that the input needs.
                SkipPage(PageOpenFile);
                SkipPage(PageTargetSiteCredentials);
                SkipPage(PageSettingsMulti);

                // With no items the open-file page is shown. With three items, Count() is 3, so
                // the multi-item settings page replaces the single one. With exactly one item, the
                // single settings page stays.
                if (Items == null)
                {
                    UndoPageSkipping(PageOpenFile);
                }
                else if (Items.Count() > 1)
                {
                    ShowSettingsMulti();
                }

                if (IsUploadWizard)
                {
                    PageTargetSite.Description = string.Format(Properties.Resources.StrUploadWizardTargetSiteDesc, Properties.Resources.StrContentType.ToLower());
                }
        }

        public PageBase PageSettings { get; private set; }

        public PageBase PageSettingsMulti { get; private set; }

        public PageOpenFile PageOpenFile { get; private set; }

        /// <summary>
        /// Swaps in the multi-item settings page in place of the single-item one.
        /// </summary>
        public void ShowSettingsMulti()
        {
            SkipPage(PageSettings);
            UndoPageSkipping(PageSettingsMulti);
        }

        /// <summary>
        /// Each read casts every base item and returns a new array. A null base list stays null.
        /// </summary>
        public new ContentTypeItem[] Items { get => base.Items == null ? null : base.Items.Cast<ContentTypeItem>().ToArray(); set => base.Items = value; }
    }
}
