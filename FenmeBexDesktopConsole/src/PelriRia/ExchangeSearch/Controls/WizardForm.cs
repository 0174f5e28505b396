/*
 * Runs a multi-page wizard by walking its pages by index in the order added, stepping over each
 * page that is skipped itself or through a skipped ancestor. Next first checks that the current
 * page's data is valid. Then the page can veto leaving in Deactivated, and only after that is the
 * neighbour looked up; moving past the last page closes the form with OK. The Next button's text
 * is recomputed whenever a page is shown or skipped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PelriRia.ExchangeSearch.Controls
{
    /// <summary>
    /// Shows its pages in the order added, one at a time, under a header with the page's title and
    /// description and the wizard's image; Back, Next (Finish on the last page) and Cancel below.
    /// Skipped pages, and pages whose parent page is skipped, are passed over. The first page is
    /// activated when the form loads.
    /// </summary>
    public class WizardForm : Form
    {
        private const string DefaultNextButtonText = "&Next >";

        private readonly List<WizardPage> pages = new List<WizardPage>();
        /// <summary>
        /// A page listed here, or any page below it through ParentPage, is passed over.
        /// </summary>
        private readonly List<WizardPage> skippedPages = new List<WizardPage>();
        private WizardPage currentPage;
        /// <summary>
        /// Override for the Next button's text; null lets UpdateNextButtonText choose between Next
        /// and Finish.
        /// </summary>
        private string nextButtonText;

        private Panel panelHeader;
        private PictureBox pictureImage;
        private Label labelTitle;
        private Label labelDescription;
        private Panel panelPage;
        private Panel panelButtons;
        private Button buttonBack;
        private Button buttonNext;
        private Button buttonCancel;

        public WizardForm()
        {
            InitializeComponent();
            FinishButtonText = "&Finish";
            ShowCancelMessage = true;
            // Set before any page is shown, so the first page's Activated sees a forward move.
            MoveForward = true;
        }

        public Image Image
        {
            get { return pictureImage.Image; }
            set { pictureImage.Image = value; }
        }

        public string FinishButtonText { get; set; }

        /// <summary>
        /// Asked (Yes/No) before the wizard closes without finishing, while ShowCancelMessage.
        /// </summary>
        public string CancelMessage { get; set; }

        public bool ShowCancelMessage { get; set; }

        /// <summary>
        /// True while going to a later page, false while going back.
        /// </summary>
        public bool MoveForward { get; private set; }

        /// <summary>
        /// Stays until RestoreNextButtonText, on every page.
        /// </summary>
        public string NextButtonText
        {
            get { return buttonNext.Text; }
            set
            {
                nextButtonText = value;
                UpdateNextButtonText();
            }
        }

        public void RestoreNextButtonText()
        {
            // Null clears the override, so the Next or Finish choice applies again.
            NextButtonText = null;
        }

        public void AddPage(WizardPage page)
        {
            AddPage(page, null);
        }

        public void AddPage(WizardPage page, WizardPage parent)
        {
            page.Wizard = this;
            page.ParentPage = parent;
            page.Dock = DockStyle.Fill;
            pages.Add(page);
        }

        public void SkipPage(WizardPage page)
        {
            // A page is only listed once. The text is refreshed because the last reachable page
            // may have changed.
            if (!skippedPages.Contains(page))
                skippedPages.Add(page);
            UpdateNextButtonText();
        }

        public void UndoPageSkipping(WizardPage page)
        {
            skippedPages.Remove(page);
            UpdateNextButtonText();
        }

        public void ValidatePage(WizardPage page)
        {
            // Calls for pages other than the current one leave the Next button as it is.
            if (page == currentPage)
                buttonNext.Enabled = page.IsDataValid;
        }

        public void EnableBackButton(bool enable)
        {
            // Back stays disabled on the first reachable page, even when enabling is requested.
            buttonBack.Enabled = enable && GetPage(-1) != null;
        }

        /// <summary>
        /// Next: only while the current page's data is valid.
        /// </summary>
        public void MoveForwardPage()
        {
            if (currentPage != null && currentPage.IsDataValid)
                Navigate(true);
        }

        public void MoveBackwardPage()
        {
            if (GetPage(-1) != null)
                Navigate(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // With no current page, IndexOf gives -1, so step 1 starts at index 0 and finds the
            // first page that is not skipped.
            var page = GetPage(1);
            if (page != null)
                ShowPage(page);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Any close without OK, such as Cancel or the title bar button, asks first; any answer
            // but Yes keeps the form open.
            if (DialogResult != DialogResult.OK && ShowCancelMessage && !string.IsNullOrEmpty(CancelMessage)
                && MessageBox.Show(this, CancelMessage, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// The page's Deactivated may still skip or unskip pages, so the next page is looked up after
        /// it. Past the last page the wizard closes with OK.
        /// </summary>
        private void Navigate(bool forward)
        {
            MoveForward = forward;
            // A false return leaves the current page shown; only MoveForward has changed.
            if (!currentPage.Deactivated())
                return;
            var page = GetPage(forward ? 1 : -1);
            if (page != null)
                ShowPage(page);
            else if (forward)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void ShowPage(WizardPage page)
        {
            // Set first because GetPage and UpdateNextButtonText both work from the current page.
            currentPage = page;
            labelTitle.Text = page.Title;
            labelDescription.Text = page.Description;
            panelPage.Controls.Clear();
            panelPage.Controls.Add(page);
            buttonBack.Enabled = GetPage(-1) != null;
            buttonNext.Enabled = page.IsDataValid;
            UpdateNextButtonText();
            page.Activated();
        }

        /// <summary>
        /// The nearest page before (step -1) or after (step 1) the current one that is not skipped.
        /// </summary>
        private WizardPage GetPage(int step)
        {
            // Example: with five pages, the current page at index 1 and page 2 skipped, step 1
            // checks index 2 and then index 3, and returns page 3.
            for (int i = pages.IndexOf(currentPage) + step; i >= 0 && i < pages.Count; i += step)
                if (!IsSkipped(pages[i]))
                    return pages[i];
            return null;
        }

        private bool IsSkipped(WizardPage page)
        {
            // The recursion climbs the ParentPage chain, so skipping one page hides all the pages
            // below it.
            return skippedPages.Contains(page) || (page.ParentPage != null && IsSkipped(page.ParentPage));
        }

        private void UpdateNextButtonText()
        {
            // Finish shows only once a page is current and no page that is not skipped follows it.
            buttonNext.Text = nextButtonText ?? (currentPage != null && GetPage(1) == null ? FinishButtonText : DefaultNextButtonText);
        }

        private void InitializeComponent()
        {
            panelHeader = new Panel();
            pictureImage = new PictureBox();
            labelTitle = new Label();
            labelDescription = new Label();
            panelPage = new Panel();
            panelButtons = new Panel();
            buttonBack = new Button();
            buttonNext = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            pictureImage.Dock = DockStyle.Right;
            pictureImage.Width = 48;
            pictureImage.SizeMode = PictureBoxSizeMode.CenterImage;
            labelTitle.Font = new Font(Font, FontStyle.Bold);
            labelTitle.SetBounds(12, 10, 420, 18);
            labelDescription.SetBounds(24, 30, 408, 30);
            panelHeader.Dock = DockStyle.Top;
            panelHeader.Height = 64;
            panelHeader.BackColor = SystemColors.Window;
            panelHeader.Controls.AddRange(new Control[] { labelTitle, labelDescription, pictureImage });

            panelPage.Dock = DockStyle.Fill;
            panelPage.Padding = new Padding(12, 8, 12, 0);

            buttonBack.Text = "< &Back";
            buttonBack.SetBounds(227, 12, 80, 24);
            buttonBack.Click += (sender, e) => MoveBackwardPage();
            buttonNext.SetBounds(309, 12, 80, 24);
            buttonNext.Click += (sender, e) => MoveForwardPage();
            buttonCancel.Text = "Cancel";
            buttonCancel.SetBounds(401, 12, 80, 24);
            buttonCancel.Click += (sender, e) => Close();
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Height = 48;
            panelButtons.Controls.AddRange(new Control[] { buttonBack, buttonNext, buttonCancel });

            ClientSize = new Size(494, 500);
            Controls.Add(panelPage);
            Controls.Add(panelButtons);
            Controls.Add(panelHeader);
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
