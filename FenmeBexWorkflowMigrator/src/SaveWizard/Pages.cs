/*
 * Two save wizard pages whose controls are built in code; both constructors build the same layout.
 * Clicked links open their address through Interop.OpenUrl with the page's window handle. The
 * summary page renames the wizard's Next button to Save while it is shown and restores it on
 * leaving.
 */
using System.Drawing;
using System.Windows.Forms;
using FenmeBex.DesktopConsole.Wizard;
using PelriRia.ExchangeSearch.Controls;

namespace FenmeBex.WorkflowMigrator.SaveWizard
{
    /// <summary>
    /// The welcome text of a save wizard; its link opens the address in the label's Tag.
    /// </summary>
    public class PageWelcome : WizardPage
    {
        protected LinkLabel linkLabel;

        public PageWelcome()
        {
            InitializeComponent();
        }

        public PageWelcome(ConsoleWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            linkLabel = new LinkLabel { Location = new Point(17, 10), Size = new Size(430, 80) };
            linkLabel.LinkClicked += (s, e) => Interop.OpenUrl(Handle, linkLabel.Tag as string);
            Controls.Add(linkLabel);
            Title = Properties.Resources.StrSave;
        }
    }

    /// <summary>
    /// What a save wizard is about to save: the items, where from and the target file. Each link
    /// opens its LinkData or the label's Tag.
    /// </summary>
    public class PageSummary : WizardPage
    {
        protected Label labelCaption, labelItemHeader;
        protected LinkLabel linkItem, linkSource, linkTargetFile;

        public PageSummary()
        {
            InitializeComponent();
        }

        public PageSummary(ConsoleWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        public override void Activated()
        {
            base.Activated();
            // Set on every activation, because Deactivated restores the wizard's own text each
            // time the page is left.
            Wizard.NextButtonText = Properties.Resources.StrSave;
        }

        public override bool Deactivated()
        {
            Wizard.RestoreNextButtonText();
            return base.Deactivated();
        }

        /// <summary>
        /// A clicked link's own LinkData wins over the label's Tag. If the winner is not a string,
        /// the cast yields null and that null is passed to OpenUrl.
        /// </summary>
        private void InitializeComponent()
        {
            labelCaption = new Label { Location = new Point(17, 4), Size = new Size(430, 18) };
            labelItemHeader = new Label { Location = new Point(17, 30), AutoSize = true };
            linkItem = new LinkLabel { Location = new Point(110, 30), Size = new Size(337, 60) };
            var labelSource = new Label { Text = "From:", Location = new Point(17, 100), AutoSize = true };
            linkSource = new LinkLabel { Location = new Point(110, 100), Size = new Size(337, 18), AutoEllipsis = true };
            var labelTarget = new Label { Text = "To file:", Location = new Point(17, 124), AutoSize = true };
            linkTargetFile = new LinkLabel { Location = new Point(110, 124), Size = new Size(337, 36) };
            foreach (var link in new[] { linkItem, linkSource, linkTargetFile })
                link.LinkClicked += (s, e) => Interop.OpenUrl(Handle, (e.Link.LinkData ?? ((Control)s).Tag) as string);
            Controls.AddRange(new Control[] { labelCaption, labelItemHeader, linkItem, labelSource, linkSource, labelTarget, linkTargetFile });
            Title = Properties.Resources.StrSave;
        }
    }
}
