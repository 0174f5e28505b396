using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowMigrator.Common;

namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
    public class Wizard : WorkflowMigrator.MigrateWizard.Wizard
    {
        /// <summary>
        /// A null lists argument means upload mode, and it picks the upload button text.
        /// </summary>
        public Wizard(MigratorConsole console, IEnumerable<ListItem> lists, IEnumerable<ListItem> allLists, NodeSite targetSite, string itemsSource) :
            base(lists != null ? Properties.Resources.StrCopyListButton : Properties.Resources.StrUploadListButton, console, lists, targetSite, itemsSource)
        {
            this.Image = this.IsUploadWizard ? Properties.Resources.ImgListUpload32 : Properties.Resources.ImgCopyList32;
            this.Text = Properties.Resources.StrListMigrationWizard;
            // Stays true when no download is started (upload or file source). It is reset to false
            // only while a background download runs.
            this.IsTermSetsDownloadComplete = true; // by default true

            if (allLists != null)
            {
                this.AllLists = allLists.ToArray();
            }

            this.PageWelcome = new PageWelcome(this);
            this.PageOpenFile = new PageOpenFile(this);
            this.PageSettings = new PageSettings(this);
            this.PageSettingsMulti = new PageSettingsMulti(this);
            this.PageSummary = new PageSummary(this);

            this.PageAlreadyExistMulti = new FenmeBex.WorkflowMigrator.UI.Wizards.MigrateListWizard.PageAlreadyExistMulti(this);

            this.AddPage(this.PageWelcome);
            this.AddPage(this.PageOpenFile);
            this.AddPage(this.PageTargetSite);
            // The credentials page is added in relation to the target site page and starts out
            // skipped.
            this.AddPage(this.PageTargetSiteCredentials, this.PageTargetSite);
            this.AddPage(this.PageSettings);
            this.AddPage(this.PageSettingsMulti);
            this.AddPage(this.PageAlreadyExistMulti, this.PageSettingsMulti);
            this.AddPage(this.PageSummary);
            this.AddPage(this.PageActions);

            // These pages start skipped, and the checks below re-enable the ones each mode needs.
            this.SkipPage(this.PageOpenFile);
            this.SkipPage(this.PageSettingsMulti);
            this.SkipPage(this.PageTargetSiteCredentials);
            this.SkipPage(this.PageAlreadyExistMulti);

            if (lists == null)
            {
                // wizard is in upload mode: undo skipping page "open file" to ask user for source location
                this.UndoPageSkipping(this.PageOpenFile);
            }
            else if (lists.Count() > 1)
            {
                // multiple lists selected: go directly to multi settings page
                this.ShowSettingsMulti();
            }

            // Term sets are fetched only when the first selected list came from a server.
            if (lists != null && lists.First().Context != null)
            {
                this.IsTermSetsDownloadComplete = false;

                // download term sets asynchronously
                var termSetsTask = new Task<IEnumerable<TermSet>>(this.DownloadTermSets);
                // The continuation runs on the UI synchronization context, so this constructor
                // must run on the UI thread.
                termSetsTask.ContinueWith(prev =>
                {
                    // The wizard may be closed before the download ends; nothing is set on a
                    // disposed form.
                    if (this.IsDisposed)
                    {
                        return;
                    }

                    // DownloadTermSets catches its own exceptions, so reading Result does not
                    // throw here.
                    this.AllTermSets = prev.Result;
                    this.IsTermSetsDownloadComplete = true;
                }, TaskScheduler.FromCurrentSynchronizationContext());

                termSetsTask.Start();
            }

            if (this.IsUploadWizard)
            {
                // settings page description must be changed in upload wizard
                this.PageTargetSite.Description = string.Format(Properties.Resources.StrUploadWizardTargetSiteDesc, Properties.Resources.StrList.ToLower());
                this.PageSettings.Description = Properties.Resources.StrListUploadWizardSettingsDesc;
                this.PageSettingsMulti.Description = Properties.Resources.StrListUploadWizardSettingsDesc;
            }
        }

        public bool IsTermSetsDownloadComplete
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the selected lists from source site.
        /// </summary>
        /// <value>The selected lists from source site.</value>
        public ListItem[] ListItems
        {
            // Each read builds a new array; the cast throws if Items holds anything but ListItem.
            get
            {
                if (this.Items == null)
                {
                    return null;
                }

                return this.Items.Cast<ListItem>().ToArray();
            }

            set
            {
                this.Items = value;
            }
        }

        /// <summary>
        /// All lists on source site.
        /// </summary>
        public IEnumerable<ListItem> AllLists
        {
            get;
            set;
        }

        /// <summary>
        /// All term sets on source site.
        /// </summary>
        public IEnumerable<TermSet> AllTermSets
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets all list titles.
        /// </summary>
        /// <value>All list titles.</value>
        public System.Collections.Generic.ICollection<string> ListTitles
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the Settings page.
        /// </summary>
        /// <value>The Settings page.</value>
        public PageBase PageSettings
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Settings for Multiple Lists page.
        /// </summary>
        /// <value>The page settings multi.</value>
        public PageBase PageSettingsMulti
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the "Open file" page.
        /// </summary>
        /// <value>The "Open file" page.</value>
        public PageOpenFile PageOpenFile
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the page for handling multi list migration with items that already exist.
        /// </summary>
        public FenmeBex.WorkflowMigrator.UI.Wizards.MigrateListWizard.PageAlreadyExistMulti PageAlreadyExistMulti { get; }

        /// <summary>
        /// Replaces the settings page with the settings multi page.
        /// </summary>
        public void ShowSettingsMulti()
        {
            // Only one of the two settings pages is shown at a time.
            this.SkipPage(this.PageSettings);
            this.UndoPageSkipping(this.PageSettingsMulti);
        }

        /// <summary>
        /// Downloads the term sets from source server.
        /// </summary>
        /// <returns>The term sets, or null when the download failed.</returns>
        private IEnumerable<TermSet> DownloadTermSets()
        {
            try
            {
                // Uses a clone of the first list's context rather than the context the pages use.
                return TermManager
                    .GetTermStores(this.ListItems.First().Context.Clone(), null)
                    .SelectMany(s => s.Children) // term store -> groups
                    .SelectMany(g => g.Children) // group -> term sets
                    .OfType<TermSet>()
                    .ToArray();
            }
            catch (Exception ex)
            {
                LogFile.Write(LogLevel.Error, ex.ToString());
                LogFile.Write(LogLevel.Error, "Could not download term sets.");
            }

            return null;
        }

        /// <summary>
        /// Downloads the list titles.
        /// </summary>
        public void DownloadListTitles()
        {
            // Title checks ignore case, so titles that differ only in case count as one.
            this.ListTitles = new HashSet<string>(FenmeBex.WorkflowManagement.Lists.ListManager.GetListTitles(this.TargetClientContext), StringComparer.OrdinalIgnoreCase);
        }
    }
}
