/*
 * Base of the wizards that copy or upload items to a site, plus the page base class and the
 * target-site, credentials and finish pages they share. The constructor records the items, the
 * mode, the source and the target, opens a log and creates the shared pages, to which derived
 * wizards add their own pages in order. Leaving the target-site page resolves the typed URL to a
 * console site and tries to connect. If that fails it turns on the credentials page, and both
 * pages store the result in TargetClientContext through one Connect method. The finish page reads
 * each action's RunResult after the actions page runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using FenmeBex.DesktopConsole.Wizard;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.Config;
using FenmeBex.WorkflowMigrator.Properties;
using PelriRia.ExchangeSearch.Controls;

namespace FenmeBex.WorkflowMigrator.MigrateWizard
{
    /// <summary>
    /// Base of the copy and upload wizards: the items (none when uploading from a package file),
    /// the target site and its client context, and the target, summary, actions and finish pages.
    /// </summary>
    public class Wizard : ConsoleWizard
    {
        /// <summary>
        /// Written only through SourcePackage, so a package being replaced is disposed first.
        /// </summary>
        private Package sourcePackage;

        /// <summary>
        /// Leaves every property unset and creates no pages.
        /// </summary>
        public Wizard()
        {
        }

        /// <summary>
        /// console must be non-null, since its window handle is read before the body runs.
        /// </summary>
        public Wizard(string actionButtonText, MigratorConsole console, IEnumerable<MigrationItem> items, NodeSite targetSite, string itemsSource)
            : base(console.Window.Handle)
        {
            Console = console;
            // ToArray takes a snapshot of the sequence; null items stay null.
            Items = items?.ToArray();
            // Upload mode depends only on a null items argument, so an empty but non-null sequence
            // still means copy mode.
            IsUploadWizard = items == null;
            IsLicensed = console.IsLicensed;
            Source = itemsSource;
            TargetSite = targetSite;
            // Null when no target site is given; the target-site page fills it when it is left
            // going forward.
            TargetSiteUrl = targetSite?.Url;
            FinishButtonText = Resources.StrFinish;
            CancelMessage = Resources.StrCancelWizard;
            // The log opens at Info level in the configured folder; the next two writes record the
            // action button text and the product version to three parts.
            LogFile = new LogFile(MigratorConfig.Default.LogFolderPath, Globals.MigratorWizardLogFileName, LogLevel.Info);
            LogFile.Write(LogLevel.Info, Resources.StrWizardStarted, actionButtonText);
            LogFile.Write(LogLevel.Info, Resources.StrVersion, Globals.GetProductVersion().ToString(3));
            // These pages are created last because their constructors read Console, TargetSiteUrl
            // and LogFile, which must already be set.
            PageTargetSite = new PageTargetSite(this);
            PageTargetSiteCredentials = new PageTargetSiteCredentials(this);
            PageSummary = new PageSummary(this);
            PageActions = new PageActions(this, actionButtonText, actionButtonText, LogFile);
        }

        public MigratorConsole Console { get; }

        /// <summary>
        /// Settable so that derived wizards, such as the term wizard's Terms setter, can replace
        /// the items.
        /// </summary>
        public MigrationItem[] Items { get; set; }

        public bool IsUploadWizard { get; }

        public bool IsLicensed { get; }

        public LogFile LogFile { get; }

        /// <summary>
        /// The source site URL, or the package file read.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Stays open while its items are read; disposed with the wizard or when replaced.
        /// </summary>
        public Package SourcePackage
        {
            // A given package stays open after setup; setting it again to the same package keeps
            // it open.
            get => sourcePackage;
            set
            {
                // Assigning null disposes the current package, which is how Dispose releases it.
                if (sourcePackage != null && sourcePackage != value)
                    sourcePackage.Dispose();
                sourcePackage = value;
            }
        }

        /// <summary>
        /// Set by PageTargetSite.Deactivated, and may be null when the URL matches no console site.
        /// </summary>
        public NodeSite TargetSite { get; internal set; }

        public string TargetSiteUrl { get; internal set; }

        /// <summary>
        /// Null until the target-site page or the credentials page connects.
        /// </summary>
        public ClientContextEx TargetClientContext { get; internal set; }

        public WizardPage PageWelcome { get; set; }

        public PageTargetSite PageTargetSite { get; }

        public PageTargetSiteCredentials PageTargetSiteCredentials { get; }

        public PageSummary PageSummary { get; set; }

        public PageActions PageActions { get; }

        /// <summary>
        /// Shown after the actions, when set.
        /// </summary>
        public PageFinish PageFinish { get; set; }

        /// <summary>
        /// The finish page is added at load, after every page the derived constructors added, so it
        /// comes last; PageFinish must be set before the form loads.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (PageFinish != null)
                AddPage(PageFinish);
            base.OnLoad(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Runs only when disposing from code, releasing the package through the setter.
            if (disposing)
                SourcePackage = null;
            base.Dispose(disposing);
        }
    }

    public class PageBase : WizardPage
    {
        public PageBase()
        {
        }

        public PageBase(Wizard wizard)
            : base(wizard)
        {
        }

        public static Color ApplyToAllBackground { get; } = Color.FromArgb(255, 255, 225);

        /// <summary>
        /// Hides WizardPage.Wizard with a cast, so a page hosted by another wizard type throws
        /// here, while a page without a wizard gets null.
        /// </summary>
        public new Wizard Wizard => (Wizard)base.Wizard;

        protected void WriteLogFull(string format, params object[] args)
        {
            // The null checks let a page with no wizard or no log skip logging.
            Wizard?.LogFile?.Write(LogLevel.Info, format, args);
        }
    }

    /// <summary>
    /// Picks the target site: a site connection of the console, or any address. A site that
    /// needs a user name and password the connection does not have brings up the credentials
    /// page.
    /// </summary>
    public class PageTargetSite : PageBase
    {
        private readonly ComboBox comboUrl = new ComboBox();

        public PageTargetSite()
        {
        }

        public PageTargetSite(Wizard wizard)
            : base(wizard)
        {
            Title = "Target Site";
            Description = "Choose the site to copy the items to.";
            Controls.Add(new Label { Text = "Site URL:", AutoSize = true, Location = new Point(17, 23) });
            comboUrl.SetBounds(80, 20, 360, 21);
            // The list offers every site URL the console knows, but any text can be typed.
            comboUrl.Items.AddRange(wizard.Console.GetAllNodesUrls().ToArray());
            comboUrl.Text = wizard.TargetSiteUrl;
            comboUrl.TextChanged += (s, e) => ValidatePage();
            Controls.Add(comboUrl);
        }

        public override bool IsDataValid => Uri.TryCreate(comboUrl.Text.Trim(), UriKind.Absolute, out _);

        public override bool Deactivated()
        {
            // Going back keeps the target and the connection as they are and always allows
            // leaving.
            if (!Wizard.MoveForward)
                return true;
            var url = comboUrl.Text.Trim().TrimEnd('/');
            var site = Wizard.Console.FindSite(url);
            Wizard.TargetSite = site;
            Wizard.TargetSiteUrl = url;
            // Skipped first, so a credentials page turned on by an earlier attempt is hidden again
            // when this attempt connects.
            Wizard.SkipPage(Wizard.PageTargetSiteCredentials);
            // A console site that already has a context is reused through Clone; if that fails,
            // Connect shows the error and the page stays.
            if (site?.ClientContext != null)
                return Connect(() => site.ClientContext.Clone());
            // A URL with no console site is treated as NTLM.
            var method = site?.AuthenticationMethod ?? SiteAuthenticationMethod.Ntlm;
            // site is non-null here, because a null site gives Ntlm.
            if (method == SiteAuthenticationMethod.LoginPassword && !site.IsPasswordEmpty)
                return Connect(() => Wizard.Console.CreateClientContext(url, new NetworkCredential(site.Username, site.Password)));
            // The NTLM try passes false, so a failure shows no message and falls through to the
            // credentials page.
            if (method == SiteAuthenticationMethod.Ntlm && Connect(() => Wizard.Console.CreateClientContext(url, null), false))
                return true;
            // Reached also for a login-password site with an empty password; the user name is
            // prefilled and true lets the wizard move on to the credentials page.
            Wizard.PageTargetSiteCredentials.Username = site?.Username;
            Wizard.UndoPageSkipping(Wizard.PageTargetSiteCredentials);
            return true;
        }

        /// <summary>
        /// On success it stores the new context and returns true; on failure it logs the full
        /// exception, shows its message if asked, leaves TargetClientContext as it was and returns
        /// false. The finally block restores the cursor in both cases.
        /// </summary>
        internal bool Connect(Func<ClientContextEx> create, bool showError = true)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                Wizard.TargetClientContext = create();
                return true;
            }
            catch (Exception ex)
            {
                WriteLogFull(ex.ToString());
                if (showError)
                    MessageBox.Show(this, ex.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }

    public class PageTargetSiteCredentials : PageBase
    {
        private readonly TextBox textUsername = new TextBox();
        private readonly TextBox textPassword = new TextBox { UseSystemPasswordChar = true };

        public PageTargetSiteCredentials()
        {
        }

        public PageTargetSiteCredentials(Wizard wizard)
            : base(wizard)
        {
            Title = "Target Site Credentials";
            Description = "Enter the user name and password for the target site.";
            Controls.Add(new Label { Text = "User name:", AutoSize = true, Location = new Point(17, 23) });
            Controls.Add(new Label { Text = "Password:", AutoSize = true, Location = new Point(17, 53) });
            textUsername.SetBounds(100, 20, 300, 20);
            textPassword.SetBounds(100, 50, 300, 20);
            // Only the user name is checked, so an empty password is accepted.
            textUsername.TextChanged += (s, e) => ValidatePage();
            Controls.AddRange(new Control[] { textUsername, textPassword });
        }

        public string Username
        {
            // Trimmed, so a user name of only spaces leaves the page invalid.
            get => textUsername.Text.Trim();
            set => textUsername.Text = value;
        }

        public override bool IsDataValid => Username.Length > 0;

        public override bool Deactivated()
        {
            if (!Wizard.MoveForward)
                return true;
            var credential = new NetworkCredential(Username, textPassword.Text);
            // Connects to the URL the target-site page stored; a failure shows the error and keeps
            // the user on this page.
            return Wizard.PageTargetSite.Connect(() => Wizard.Console.CreateClientContext(Wizard.TargetSiteUrl, credential));
        }
    }

    /// <summary>
    /// Tells how the actions ended: all succeeded, some with warnings, or some failed.
    /// </summary>
    public class PageFinish : PageBase
    {
        private readonly string fullSuccess, successWithWarnings, error;
        private readonly Label labelResult = new Label { Location = new Point(17, 20), Size = new Size(430, 60) };

        public PageFinish()
        {
        }

        public PageFinish(Wizard wizard, string fullSuccess, string successWithWarnings, string error)
            : base(wizard)
        {
            this.fullSuccess = fullSuccess;
            this.successWithWarnings = successWithWarnings;
            this.error = error;
            Title = Resources.StrFinish;
            Controls.Add(labelResult);
        }

        public override void Activated()
        {
            base.Activated();
            // Any Failed result selects the error text; with no Failed but one SuccessWithWarning,
            // the warning text is used.
            var results = Wizard.PageActions.Actions.Select(a => a.RunResult).ToArray();
            labelResult.Text = results.Contains(PageActionState.Failed) ? error
                : results.Contains(PageActionState.SuccessWithWarning) ? successWithWarnings : fullSuccess;
            // Back is turned off once the results are shown, so the finished actions cannot be
            // revisited.
            Wizard.EnableBackButton(false);
        }
    }
}
