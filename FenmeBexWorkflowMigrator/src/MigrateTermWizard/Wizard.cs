/*
 * Builds the term migration wizard on top of the shared migration wizard. The constructor picks
 * copy or upload wording and image, creates the term-specific pages and registers them with the
 * inherited ones. It then skips the pages that don't apply to the given terms. With no terms the
 * user opens a file, and with several terms the multi-item settings page replaces the single one.
 * Terms and TargetTerm expose the chosen items and the target term page's selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Taxonomy;

namespace FenmeBex.WorkflowMigrator.MigrateTermWizard
{
    public class Wizard : FenmeBex.WorkflowMigrator.MigrateWizard.Wizard
    {
        /// <summary>
        /// A null terms sequence selects the upload button caption; any non-null sequence, even an
        /// empty one, selects the copy caption.
        /// </summary>
        public Wizard(MigratorConsole console, IEnumerable<TermItem> terms, NodeSite targetSite, string itemsSource)
            : base(terms != null ? FenmeBex.WorkflowMigrator.Properties.Resources.StrCopyTermButton : FenmeBex.WorkflowMigrator.Properties.Resources.StrUploadTermButton, console, terms, targetSite, itemsSource)
        {
            Image = IsUploadWizard ? FenmeBex.WorkflowMigrator.Properties.Resources.ImgTermUpload32 : FenmeBex.WorkflowMigrator.Properties.Resources.ImgTermCopy32;
            Text = FenmeBex.WorkflowMigrator.Properties.Resources.StrTermMigrationWizard;

            PageWelcome = new PageWelcome(this);
            PageSettings = new PageSettings(this);
            PageSettingsMulti = new PageSettingsMulti(this);
            PageOpenFile = new PageOpenFile(this);
            PageTargetTerm = new PageTargetTerm(this);
            AddPage(PageWelcome);
            AddPage(PageOpenFile);
            AddPage(PageTargetSite);
            AddPage(PageTargetSiteCredentials, PageTargetSite);
            AddPage(PageTargetTerm);
            AddPage(PageSettings);
            AddPage(PageSettingsMulti);
            AddPage(PageSummary);
            AddPage(PageActions);


            // Optional pages start skipped and are re-enabled below: null terms restore the
            // open-file page, and more than one term swaps in the multi settings page.
            SkipPage(PageOpenFile);
            SkipPage(PageSettingsMulti);
            SkipPage(PageTargetSiteCredentials);
            if (terms == null)
                UndoPageSkipping(PageOpenFile);
            else if (terms.Count() > 1)
                ShowSettingsMulti();

            // Only the upload wizard rewrites the target site and settings page descriptions; the
            // target site text is formatted with the lower-cased term set label.
            if (IsUploadWizard)
            {
                PageTargetSite.Description = string.Format(FenmeBex.WorkflowMigrator.Properties.Resources.StrUploadWizardTargetSiteDesc,
                                                        FenmeBex.WorkflowMigrator.Properties.Resources.StrTermSet.ToLower());

                PageSettings.Description = FenmeBex.WorkflowMigrator.Properties.Resources.StrTermUploadWizardSettingsDesc;
            }
        }

        public TermItem[] Terms
        {
            get
            {
                if (Items == null)
                    return null;
                // Cast throws if any stored item is not a TermItem, and a new array is built on
                // every read.
                return Items.Cast<TermItem>().ToArray();
            }
            set
            {
                Items = value;
            }
        }

        public TermItem TargetTerm
        {
            get
            {
                return PageTargetTerm.TargetTerm;
            }
        }

        public PageSettings PageSettings { get; private set; }
        public PageBase PageSettingsMulti { get; private set; }
        public PageOpenFile PageOpenFile { get; private set; }
        public PageTargetTerm PageTargetTerm { get; private set; }

        public void ShowSettingsMulti()
        {
            // The single and multi settings pages are kept exclusive by skipping one whenever the
            // other is shown.
            SkipPage(PageSettings);
            UndoPageSkipping(PageSettingsMulti);
        }
    }
}
