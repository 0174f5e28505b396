/*
 * Provides the shared layout of the views under a site node: a header at the top, a message panel
 * that holds either a progress bar or an alert with an optional Details link, and a no-items
 * label. Derived views add their own list and override ShowControls and EnableControls. The alert
 * methods call ShowControls to hide that list, and the progress methods call EnableControls to
 * disable it. The isProgressShown and isAlertShown flags make each Hide method return early unless
 * its own kind of message was shown.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.UI;
using FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Base of the site child views: the site header on top, and below it the view's list, over
    /// which the progress, alert and no-items messages are shown.
    /// </summary>
    public class NodeSiteChildControl : UserControl, INodeSiteChildView
    {
        protected WebsiteHeaderControl header;
        private Panel panelMessage;
        private Label labelMessage;
        private ProgressBar progressBar;
        private LinkLabel linkDetails;
        private Label labelNoItems;
        private bool isProgressShown, isAlertShown;

        public NodeSiteChildControl()
        {
            InitializeComponent();
        }

        public NodeSiteChildControl(NodeSiteChild node)
            : this()
        {
            Node = node;
        }

        /// <summary>
        /// Set only by the node constructor; it is null after the parameterless one, which the
        /// Details handler tolerates through its null-conditional calls.
        /// </summary>
        protected NodeSiteChild Node { get; private set; }

        public Control Control => this;

        /// <summary>
        /// The rows of the view's list; a view with model rows overrides it.
        /// </summary>
        public virtual ExportData ExportData
        {
            get
            {
                // Uses the first ListView among the direct child controls, so First throws if a
                // derived view has none there. Each column becomes a field whose getter casts the
                // value it receives to the sub-item collection and reads the text at that column's
                // index.
                var listView = Controls.OfType<ListView>().First();
                return new ExportData
                {
                    Items = listView.Items.Cast<ListViewItem>().ToArray(),
                    Fields = listView.Columns.Cast<ColumnHeader>().Select(c => new ExportField("SubItems", c.Text,
                        v => ((ListViewItem.ListViewSubItemCollection)v)[c.Index].Text)).ToArray()
                };
            }
        }

        public bool IsErrorMessageVisible => isAlertShown;

        public void Invoke(Action method) => ControlInvokeHelper.InvokeHelper(this, method);

        public IAsyncResult BeginInvoke(Action method) => ControlInvokeHelper.BeginInvokeHelper(this, method);

        public void OnActivated()
        {
        }

        public virtual void OnSelectionChanged()
        {
        }

        /// <summary>
        /// Empty hooks: ShowControls hides or shows a derived view's list around an alert, and
        /// EnableControls disables or enables it around a progress.
        /// </summary>
        public virtual void ShowControls(bool show)
        {
        }

        protected virtual void EnableControls(bool enable)
        {
        }

        protected void ShowNoItems(bool show)
        {
            labelNoItems.Visible = show;
            // BringToFront is needed because the label, at y 90, lies inside the list area that
            // derived views start at y 62.
            if (show)
                labelNoItems.BringToFront();
        }

        public void ShowAlertMessage(string message)
        {
            ShowAlertMessage(message, null);
        }

        /// <summary>
        /// Takes the place of the list; Details shows the details text.
        /// </summary>
        public void ShowAlertMessage(string message, string details)
        {
            ShowMessage(message, false);
            isAlertShown = true;
            // ShowMessage has just hidden the link, so its visibility must be set after that call;
            // the Tag holds the text the click handler shows.
            linkDetails.Tag = details;
            linkDetails.Visible = !string.IsNullOrEmpty(details);
            ShowControls(false);
        }

        public void HideAlertMessage()
        {
            if (!isAlertShown)
                return;
            isAlertShown = false;
            panelMessage.Visible = false;
            ShowControls(true);
        }

        public void ShowProgress(string message)
        {
            // Any alert is hidden first, and ShowControls(true) is called, before the progress
            // takes over the shared panel.
            HideAlertMessage();
            ShowMessage(message, true);
            isProgressShown = true;
            progressBar.Value = 0;
            EnableControls(false);
        }

        public void UpdateProgress(int progress)
        {
            // Clamped to the default 0 to 100 range of a ProgressBar, where an out-of-range value
            // would throw; 130 becomes 100 and -5 becomes 0.
            progressBar.Value = Math.Max(0, Math.Min(100, progress));
        }

        public void UpdateProgress(int progress, string message)
        {
            UpdateProgress(progress);
            // Changes only the text; it does not make the panel visible if ShowProgress was not
            // called.
            labelMessage.Text = message;
        }

        public void HideProgress()
        {
            if (!isProgressShown)
                return;
            isProgressShown = false;
            panelMessage.Visible = false;
            EnableControls(true);
        }

        public void UpdateHeader(string nodeSiteTitle, SiteInformation siteInfo)
        {
            header.UpdateHeader(nodeSiteTitle, siteInfo);
        }

        private void ShowMessage(string message, bool isProgress)
        {
            labelMessage.Text = message;
            progressBar.Visible = isProgress;
            linkDetails.Visible = false;
            panelMessage.Visible = true;
            panelMessage.BringToFront();
        }

        /// <summary>
        /// Layout is in absolute pixels for a 450 by 350 control. The header spans y 0 to 58, and
        /// the message panel starts at 62, where derived views also place their list, so the panel
        /// covers the top of it.
        /// </summary>
        private void InitializeComponent()
        {
            header = new WebsiteHeaderControl();
            panelMessage = new Panel();
            labelMessage = new Label();
            progressBar = new ProgressBar();
            linkDetails = new LinkLabel();
            labelNoItems = new Label();
            SuspendLayout();
            header.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            header.SetBounds(0, 0, 449, 58);
            labelMessage.SetBounds(8, 8, 430, 18);
            labelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            progressBar.SetBounds(8, 30, 430, 16);
            progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            linkDetails.SetBounds(8, 30, 200, 18);
            linkDetails.Text = Resources.StrDetails;
            linkDetails.LinkClicked += (s, e) => MessageBox.Show(this, (string)linkDetails.Tag, Node?.Console?.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            panelMessage.Controls.AddRange(new Control[] { labelMessage, progressBar, linkDetails });
            panelMessage.SetBounds(0, 62, 449, 56);
            panelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelMessage.Visible = false;
            labelNoItems.Text = "There are no items to show in this view.";
            labelNoItems.TextAlign = ContentAlignment.MiddleCenter;
            labelNoItems.SetBounds(0, 90, 449, 30);
            labelNoItems.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelNoItems.BackColor = SystemColors.Window;
            labelNoItems.Visible = false;
            Controls.AddRange(new Control[] { header, panelMessage, labelNoItems });
            Size = new Size(450, 350);
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// The site title, address and version above a site's views.
    /// </summary>
    public class WebsiteHeaderControl : UserControl
    {
        private readonly PictureBox picture = new PictureBox { Image = Resources.ImgSite16, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly Label labelTitle = new Label { AutoEllipsis = true };
        private readonly Label labelUrl = new Label { AutoEllipsis = true };

        public WebsiteHeaderControl()
        {
            picture.SetBounds(6, 6, 32, 32);
            labelTitle.Font = new Font(Font.FontFamily, 11F, FontStyle.Bold);
            labelTitle.SetBounds(44, 6, 400, 22);
            labelUrl.SetBounds(44, 30, 400, 18);
            labelTitle.Anchor = labelUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.AddRange(new Control[] { picture, labelTitle, labelUrl });
        }

        public void UpdateHeader(string title, SiteInformation siteInfo)
        {
            labelTitle.Text = title;
            // A null siteInfo blanks the second line; an empty version leaves only the URL, and a
            // version 16.0 gives the URL followed by two spaces and (16.0).
            labelUrl.Text = siteInfo == null ? string.Empty
                : siteInfo.Url + (string.IsNullOrEmpty(siteInfo.SharePointVersion) ? string.Empty : "  (" + siteInfo.SharePointVersion + ")");
        }
    }
}
