/*
 * Displays one site node as a header, a site-details table, a status link and a Connect/Disconnect
 * button, all inside a main panel. The node's owner drives it through SetConnectionState, which
 * removes any sign-in form, refreshes the header and details from the node, and sets the status
 * and button for the state. ShowCredentialsControl hides the panel and adds either a
 * browser-cookie form or a username form. When the user signs in, the form's event moves to the UI
 * thread, stores cookies or credentials on the node and calls Connect. A click on the status link
 * either shows its details text in a message box or, when the tag holds the sentinel, opens the
 * site properties dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenmeBex.DesktopConsole;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.UI;

namespace FenmeBex.WorkflowMigrator
{
    public class NodeSiteControl : UserControl, INodeSiteView, INodeView
    {
        /// <summary>
        /// Tag sentinel that makes the status link open the site properties dialog instead of
        /// showing its text. Details text equal to this string would open the dialog too.
        /// </summary>
        public static readonly string OpenSiteProperties = "[OpenSiteProperties]";

        private IContainer components = null;
        private LinkLabel labelStatus;
        private Panel mainPanel;
        private Button buttonConnect;
        private WebsiteHeaderControl header;
        private Panel panelSiteDetails;
        private TableLayoutPanel panelSiteDetailsTable;
        private Label labelSharePointVersionHeader;
        private Label labelServerVersionHeader;
        private Label labelStorageUsedHeader;
        private Label labelStoragePercentageUsedHeader;
        private Label labelSharePointVersion;
        private Label labelServerVersion;
        private Label labelStorageUsed;
        private Label labelStoragePercentageUsed;
        private Label labelSiteInformation;
        private Label labelCreated;
        private Label labelCreatedHeader;

        /// <summary>
        /// The node must not be null, because every state change, button click and sign-in reads
        /// it.
        /// </summary>
        public NodeSiteControl(NodeSite node)
        {
            InitializeComponent();

            this.Node = node;
        }

        /// <summary>
        /// The setter is private, so the node is fixed once the constructor has run. Being
        /// protected, it stays readable by subclasses that override SetConnectionState.
        /// </summary>
        protected NodeSite Node { get; private set; }

        /// <summary>
        /// Hosts place this control itself in their layout.
        /// </summary>
        public Control Control { get { return this; } }

        /// <summary>
        /// Passing no details means no Details link can appear, even in the Disconnected state.
        /// </summary>
        public void SetConnectionState(NodeConnectionState state)
        {
            SetConnectionState(state, null);
        }

        /// <summary>
        /// Rebuilds the panel for a connection state and first removes any credentials control left
        /// by ShowCredentialsControl, so the site panel and a sign-in form never show together.
        /// </summary>
        public virtual void SetConnectionState(NodeConnectionState state, string details)
        {
            int idx = 0;
            while (idx < this.Controls.Count)
            {
                Control ctrl = this.Controls[idx];
                // The index is not advanced after a removal because the following controls shift
                // down one place.
                if(ctrl is CredentialsControlCookies || ctrl is CredentialsControlUsername)
                {
                    this.Controls.Remove(ctrl);
                    ctrl.Dispose();
                } 
                else
                {
                    idx++;
                }
            }
            // The header and the details table are refreshed on every call, whatever the state,
            // before the switch runs.
            this.header.UpdateHeader(this.Node.Title, this.Node.SiteInformation);
            this.UpdateSiteDetailsHeader(this.Node.SiteInformation);
            // The switch has no default, so any other state value refreshes only the header and
            // details and leaves the label and button as they were.
            switch (state)
            {
                case NodeConnectionState.Disconnected:
                    this.labelStatus.Visible = true;
                    this.mainPanel.Visible = true;
                    // This is the only branch that passes details on, so only a disconnect can
                    // carry a clickable Details link.
                    SetStatus(FenmeBex.WorkflowMigrator.Properties.Resources.StrDisconnected, details);
                    buttonConnect.Text = Resources.StrConnect;
                    buttonConnect.Visible = true;
                    buttonConnect.Enabled = true;
                    break;
                case NodeConnectionState.ConnectingInProgress:
                    this.labelStatus.Visible = true;
                    this.mainPanel.Visible = true;
                    SetStatus(FenmeBex.WorkflowMigrator.Properties.Resources.StrConnecting);
                    buttonConnect.Text = Resources.StrConnect;
                    buttonConnect.Visible = true;
                    // Disabled so a second Connect cannot start while one is running.
                    buttonConnect.Enabled = false;
                    break;
                case NodeConnectionState.Connected:
                    // Once connected the status text is hidden, so any Details link from an
                    // earlier failure can no longer be clicked.
                    this.labelStatus.Visible = false;
                    this.mainPanel.Visible = true;
                    buttonConnect.Text = Resources.StrDisconnect;
                    buttonConnect.Enabled = true;
                    buttonConnect.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// The same as passing null details: a plain status with no link.
        /// </summary>
        protected void SetStatus(string status)
        {
            SetStatus(status, null);
        }

        /// <summary>
        /// The label Tag carries the details text for labelStatus_LinkClicked. It is set to null
        /// first so an older message cannot be shown under a new status.
        /// </summary>
        protected void SetStatus(string status, string details)
        {
            labelStatus.Tag = null;
            labelStatus.Text = status;
            if (string.IsNullOrEmpty(details))
            {
                // A zero-length link area at the end of the text leaves no part of the status
                // clickable.
                labelStatus.LinkArea = new LinkArea(status.Length, 0);
            }
            else
            {
                labelStatus.Text += " " + Resources.StrDetails;
                // The link skips the status and the joining space. For a 12-character status it
                // starts at 13 and covers only the details word.
                labelStatus.LinkArea = new LinkArea(status.Length + 1, Resources.StrDetails.Length);
                labelStatus.Tag = details;
            }
            // This keeps the label above its siblings in mainPanel's z-order, so no overlapping
            // sibling covers it.
            labelStatus.BringToFront();
        }

        public void ShowCredentialsControl(bool isCookiesRequired)
        {
            Control ctrl = null;
            // The cookies form fills the control and loads the node's URL. The username form sits
            // at the top left, with the node's current username already filled in.
            if (isCookiesRequired)
            {
                CredentialsControlCookies cred = new CredentialsControlCookies
                {
                    Dock = DockStyle.Fill
                };
                cred.Navigate(Node.Url);
                ctrl = cred;
                cred.LoggedIn += delegate
                {
                    // Control.Invoke throws when the control has no window handle, so the callback
                    // is dropped in that case.
                    if (!this.IsHandleCreated || this.IsDisposed)
                    {
                        return;
                    }
                    // Passing a MethodInvoker selects Control.Invoke rather than this class's
                    // Invoke(Action). The body runs on the UI thread, and the event's thread
                    // blocks until it finishes.
                    this.Invoke(new MethodInvoker(delegate
                    {
                        // The control may be disposed between queuing the call and running it.
                        if(this.IsDisposed)
                        {
                            return;
                        }
                        this.Controls.Remove(ctrl);
                        // The cookies are read from the form before it is disposed, and Connect
                        // runs afterwards so it can use them.
                        Node.Cookies = cred.Cookies;
                        ctrl.Dispose();
                        Node.Connect();
                    }));
                };
            }
            else
            {
                CredentialsControlUsername cred = new CredentialsControlUsername
                {
                    Username = Node.CurrentUsername,
                    Anchor = AnchorStyles.Top | AnchorStyles.Left,
                    Left = 5,
                    Top = 5
                };
                ctrl = cred;
                cred.Login += delegate
                {
                    if (!this.IsHandleCreated || this.IsDisposed)
                    {
                        return;
                    }
                    this.Invoke(new MethodInvoker(delegate
                    {
                        if (this.IsDisposed)
                        {
                            return;
                        }
                        // Cookies are cleared so that no cookies from an earlier browser sign-in
                        // stay on the node.
                        Node.Cookies = null;
                        this.Controls.Remove(ctrl);
                        // If either field is empty, the node connects without explicit
                        // credentials.
                        if (!string.IsNullOrEmpty(cred.Username) && !string.IsNullOrEmpty(cred.Password))
                        {
                            Node.Connect(cred.Username, cred.Password);
                        } 
                        else
                        {
                            Node.Connect();
                        }
                        // The form is disposed only after Username and Password have been read
                        // from it and Connect has been called.
                        ctrl.Dispose();
                    }));
                };
            }
            // The credentials control is left as the only visible content until the next
            // SetConnectionState call removes it.
            mainPanel.Visible = false;
            labelStatus.Visible = false;
            buttonConnect.Visible = false;
            ctrl.Visible = true;
            // The form is added to this control and not to mainPanel, so it stays visible while
            // mainPanel is hidden. This is also where SetConnectionState looks for it.
            this.Controls.Add(ctrl);
            ctrl.Focus();
        }

        private void labelStatus_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Tags that are missing or not strings are ignored.
            if (labelStatus.Tag == null || !(labelStatus.Tag is string))
            {
                return;
            }

            string details = (string)labelStatus.Tag;
            if (details == OpenSiteProperties)
            {
                Node.OpenSitePropertiesDialog();
            } 
            else
            {
                // The message box uses the console's title as its caption.
                MessageBox.Show(this, details, Node.Console.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// The button's action follows the node's IsConnected state, not the button text. While a
        /// connection is in progress, the button is disabled by SetConnectionState.
        /// </summary>
        private void buttonConnect_Click(object sender, EventArgs e)
        {

            if (!Node.IsConnected)
            {
                Node.Connect();
            }
            else
            {
                Node.Disconnect();
            }
        }

        public void DisplayNotAuthorizedMessage()
        {
            // Any {0} in the resource becomes a line break before the link markers are searched
            // for.
            string status = string.Format(Resources.StrErrorNotAuthorized, Environment.NewLine);
            // A '>' and '<' pair in the resource marks the link text. For "a >b< c" both markers
            // are removed to give "a b c" with link area (2, 1). The text is shown unchanged if
            // either marker is the first character, the link text would be empty, or '<' ends the
            // string.
            int openLink = status.IndexOf('>');
            int closeLink = status.IndexOf('<');
            // A '<' placed before the '>' gives a negative or zero gap, so the text is also shown
            // unchanged in that case.
            if (openLink > 0 && closeLink > 0 && (closeLink - openLink) > 1 && closeLink != status.Length - 1)
            {
                status = status.Substring(0, openLink) + status.Substring(openLink + 1, closeLink - openLink - 1) + status.Substring(closeLink + 1);
                labelStatus.Text = status;
                this.labelStatus.LinkArea = new LinkArea(openLink, closeLink - openLink - 1);
            } 
            else
            {
                labelStatus.Text = status;
            }
            // The tag is set in both branches, so a click on whichever link area is active opens
            // the site properties dialog. The label's visibility is not changed here.
            labelStatus.Tag = OpenSiteProperties;
        }

        public void UpdateSiteDetailsHeader(SiteInformation siteInfo)
        {
            // A null value becomes an empty record, so each field shows its fallback text.
            if (siteInfo == null)
            {
                siteInfo = new SiteInformation(string.Empty);
            }
            this.labelSharePointVersion.Text = string.IsNullOrEmpty(siteInfo.SharePointVersion) ? Resources.StrNA : siteInfo.SharePointVersion;
            this.labelServerVersion.Text = string.IsNullOrEmpty(siteInfo.ServerVersion) ? Resources.StrNA : siteInfo.ServerVersion;
            // Unlike the other fields, this one has no N/A fallback; whatever Utils.GetBytesCount
            // returns is shown.
            this.labelStorageUsed.Text = Utils.GetBytesCount(siteInfo.StorageUsed);
            // Zero is read as "no quota", so 37 shows as "37%" but 0 never shows as "0%".
            this.labelStoragePercentageUsed.Text = siteInfo.StoragePercentageUsed == 0 ? Resources.StrNoQuota : siteInfo.StoragePercentageUsed.ToString() + "%";
            // The date uses DateTime's default ToString format for the current culture.
            this.labelCreated.Text = !siteInfo.Created.HasValue ? Resources.StrNA : siteInfo.Created.Value.ToString();
        }

        /// <summary>
        /// These let callers that hold only the view interface run work on this control's thread
        /// through ControlInvokeHelper.
        /// </summary>
        public void Invoke(Action method)
        {
            ControlInvokeHelper.InvokeHelper(this, method);

        }
        public IAsyncResult BeginInvoke(Action method)
        {
            return ControlInvokeHelper.BeginInvokeHelper(this, method);
        }

        /// <summary>
        /// Activation needs no work in this view.
        /// </summary>
        public void OnActivated()
        {
        }

        /// <summary>
        /// The components container is disposed only when disposing is true. Child controls are
        /// disposed by base.Dispose along with this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended on every container while children are added, then resumed at the
        /// end. mainPanel and labelStatus start hidden, so nothing shows until the first
        /// SetConnectionState or ShowCredentialsControl call. The details table has five rows, with
        /// field names in column 0 and values in column 1; the second column takes all the width
        /// left after the names. The Connect button has no anchor, so it stays centred as the
        /// control is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelStatus = new LinkLabel();
            this.mainPanel = new Panel();
            this.buttonConnect = new Button();
            this.panelSiteDetails = new Panel();
            this.panelSiteDetailsTable = new TableLayoutPanel();
            this.labelCreatedHeader = new Label();
            this.labelSharePointVersionHeader = new Label();
            this.labelServerVersionHeader = new Label();
            this.labelStorageUsedHeader = new Label();
            this.labelStoragePercentageUsedHeader = new Label();
            this.labelCreated = new Label();
            this.labelSharePointVersion = new Label();
            this.labelServerVersion = new Label();
            this.labelStorageUsed = new Label();
            this.labelStoragePercentageUsed = new Label();
            this.labelSiteInformation = new Label();
            this.header = new WebsiteHeaderControl();
            this.mainPanel.SuspendLayout();
            this.panelSiteDetails.SuspendLayout();
            this.panelSiteDetailsTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.labelStatus.Location = new Point(1, 217);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(450, 30);
            this.labelStatus.TabIndex = 6;
            this.labelStatus.TabStop = true;
            this.labelStatus.Text = "linkLabel1";
            this.labelStatus.TextAlign = ContentAlignment.MiddleCenter;
            this.labelStatus.UseMnemonic = false;
            this.labelStatus.Visible = false;
            this.labelStatus.LinkClicked += new LinkLabelLinkClickedEventHandler(this.labelStatus_LinkClicked);
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.buttonConnect);
            this.mainPanel.Controls.Add(this.panelSiteDetails);
            this.mainPanel.Controls.Add(this.labelStatus);
            this.mainPanel.Controls.Add(this.header);
            this.mainPanel.Dock = DockStyle.Fill;
            this.mainPanel.Location = new Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new Size(450, 350);
            this.mainPanel.TabIndex = 7;
            this.mainPanel.Visible = false;
            // 
            // buttonConnect
            // 
            this.buttonConnect.Anchor = AnchorStyles.None;
            this.buttonConnect.Location = new Point(174, 250);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new Size(103, 23);
            this.buttonConnect.TabIndex = 0;
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new EventHandler(this.buttonConnect_Click);
            // 
            // panelSiteDetails
            // 
            this.panelSiteDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panelSiteDetails.BackColor = Color.White;
            this.panelSiteDetails.BorderStyle = BorderStyle.FixedSingle;
            this.panelSiteDetails.Controls.Add(this.panelSiteDetailsTable);
            this.panelSiteDetails.Controls.Add(this.labelSiteInformation);
            this.panelSiteDetails.Location = new Point(0, 62);
            this.panelSiteDetails.Name = "panelSiteDetails";
            this.panelSiteDetails.Size = new Size(450, 113);
            this.panelSiteDetails.TabIndex = 1;
            // 
            // panelSiteDetailsTable
            // 
            this.panelSiteDetailsTable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panelSiteDetailsTable.ColumnCount = 2;
            this.panelSiteDetailsTable.ColumnStyles.Add(new ColumnStyle());
            this.panelSiteDetailsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.panelSiteDetailsTable.Controls.Add(this.labelCreatedHeader, 0, 0);
            this.panelSiteDetailsTable.Controls.Add(this.labelSharePointVersionHeader, 0, 1);
            this.panelSiteDetailsTable.Controls.Add(this.labelServerVersionHeader, 0, 2);
            this.panelSiteDetailsTable.Controls.Add(this.labelStorageUsedHeader, 0, 3);
            this.panelSiteDetailsTable.Controls.Add(this.labelStoragePercentageUsedHeader, 0, 4);
            this.panelSiteDetailsTable.Controls.Add(this.labelCreated, 1, 0);
            this.panelSiteDetailsTable.Controls.Add(this.labelSharePointVersion, 1, 1);
            this.panelSiteDetailsTable.Controls.Add(this.labelServerVersion, 1, 2);
            this.panelSiteDetailsTable.Controls.Add(this.labelStorageUsed, 1, 3);
            this.panelSiteDetailsTable.Controls.Add(this.labelStoragePercentageUsed, 1, 4);
            this.panelSiteDetailsTable.Location = new Point(8, 28);
            this.panelSiteDetailsTable.Name = "panelSiteDetailsTable";
            this.panelSiteDetailsTable.RowCount = 5;
            this.panelSiteDetailsTable.RowStyles.Add(new RowStyle());
            this.panelSiteDetailsTable.RowStyles.Add(new RowStyle());
            this.panelSiteDetailsTable.RowStyles.Add(new RowStyle());
            this.panelSiteDetailsTable.RowStyles.Add(new RowStyle());
            this.panelSiteDetailsTable.RowStyles.Add(new RowStyle());
            this.panelSiteDetailsTable.Size = new Size(434, 81);
            this.panelSiteDetailsTable.TabIndex = 1;
            // 
            // labelCreatedHeader
            // 
            this.labelCreatedHeader.AutoSize = true;
            this.labelCreatedHeader.Location = new Point(0, 0);
            this.labelCreatedHeader.Margin = new Padding(0, 0, 5, 3);
            this.labelCreatedHeader.Name = "labelCreatedHeader";
            this.labelCreatedHeader.Size = new Size(47, 13);
            this.labelCreatedHeader.TabIndex = 4;
            this.labelCreatedHeader.Text = "Created:";
            // 
            // labelSharePointVersionHeader
            // 
            this.labelSharePointVersionHeader.AutoSize = true;
            this.labelSharePointVersionHeader.Location = new Point(0, 16);
            this.labelSharePointVersionHeader.Margin = new Padding(0, 0, 5, 3);
            this.labelSharePointVersionHeader.Name = "labelSharePointVersionHeader";
            this.labelSharePointVersionHeader.Size = new Size(100, 13);
            this.labelSharePointVersionHeader.TabIndex = 0;
            this.labelSharePointVersionHeader.Text = "SharePoint Version:";
            // 
            // labelServerVersionHeader
            // 
            this.labelServerVersionHeader.AutoSize = true;
            this.labelServerVersionHeader.Location = new Point(0, 32);
            this.labelServerVersionHeader.Margin = new Padding(0, 0, 5, 3);
            this.labelServerVersionHeader.Name = "labelServerVersionHeader";
            this.labelServerVersionHeader.Size = new Size(79, 13);
            this.labelServerVersionHeader.TabIndex = 1;
            this.labelServerVersionHeader.Text = "Server Version:";
            // 
            // labelStorageUsedHeader
            // 
            this.labelStorageUsedHeader.AutoSize = true;
            this.labelStorageUsedHeader.Location = new Point(0, 48);
            this.labelStorageUsedHeader.Margin = new Padding(0, 0, 5, 3);
            this.labelStorageUsedHeader.Name = "labelStorageUsedHeader";
            this.labelStorageUsedHeader.Size = new Size(102, 13);
            this.labelStorageUsedHeader.TabIndex = 2;
            this.labelStorageUsedHeader.Text = "Total Storage Used:";
            // 
            // labelStoragePercentageUsedHeader
            // 
            this.labelStoragePercentageUsedHeader.AutoSize = true;
            this.labelStoragePercentageUsedHeader.Location = new Point(0, 64);
            this.labelStoragePercentageUsedHeader.Margin = new Padding(0, 0, 5, 3);
            this.labelStoragePercentageUsedHeader.Name = "labelStoragePercentageUsedHeader";
            this.labelStoragePercentageUsedHeader.Size = new Size(144, 13);
            this.labelStoragePercentageUsedHeader.TabIndex = 3;
            this.labelStoragePercentageUsedHeader.Text = "% of Available Storage Used:";
            // 
            // labelCreated
            // 
            this.labelCreated.AutoSize = true;
            this.labelCreated.Location = new Point(152, 0);
            this.labelCreated.Name = "labelCreated";
            this.labelCreated.Size = new Size(66, 13);
            this.labelCreated.TabIndex = 4;
            this.labelCreated.Text = "labelCreated";
            // 
            // labelSharePointVersion
            // 
            this.labelSharePointVersion.AutoSize = true;
            this.labelSharePointVersion.Location = new Point(152, 16);
            this.labelSharePointVersion.Name = "labelSharePointVersion";
            this.labelSharePointVersion.Size = new Size(116, 13);
            this.labelSharePointVersion.TabIndex = 0;
            this.labelSharePointVersion.Text = "labelSharePointVersion";
            // 
            // labelServerVersion
            // 
            this.labelServerVersion.AutoSize = true;
            this.labelServerVersion.Location = new Point(152, 32);
            this.labelServerVersion.Name = "labelServerVersion";
            this.labelServerVersion.Size = new Size(95, 13);
            this.labelServerVersion.TabIndex = 1;
            this.labelServerVersion.Text = "labelServerVersion";
            // 
            // labelStorageUsed
            // 
            this.labelStorageUsed.AutoSize = true;
            this.labelStorageUsed.Location = new Point(152, 48);
            this.labelStorageUsed.Name = "labelStorageUsed";
            this.labelStorageUsed.Size = new Size(91, 13);
            this.labelStorageUsed.TabIndex = 2;
            this.labelStorageUsed.Text = "labelStorageUsed";
            // 
            // labelStoragePercentageUsed
            // 
            this.labelStoragePercentageUsed.AutoSize = true;
            this.labelStoragePercentageUsed.Location = new Point(152, 64);
            this.labelStoragePercentageUsed.Name = "labelStoragePercentageUsed";
            this.labelStoragePercentageUsed.Size = new Size(146, 13);
            this.labelStoragePercentageUsed.TabIndex = 3;
            this.labelStoragePercentageUsed.Text = "labelStoragePercentageUsed";
            // 
            // labelSiteInformation
            // 
            this.labelSiteInformation.AutoSize = true;
            this.labelSiteInformation.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.labelSiteInformation.Location = new Point(7, 7);
            this.labelSiteInformation.Name = "labelSiteInformation";
            this.labelSiteInformation.Size = new Size(106, 17);
            this.labelSiteInformation.TabIndex = 0;
            this.labelSiteInformation.Text = "Site Information";
            // 
            // header
            // 
            this.header.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.header.BackColor = SystemColors.ControlLightLight;
            this.header.BorderStyle = BorderStyle.FixedSingle;
            this.header.Location = new Point(0, 0);
            this.header.Name = "header";
            this.header.Size = new Size(449, 58);
            this.header.TabIndex = 0;
            // 
            // NodeSiteControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mainPanel);
            this.Name = "NodeSiteControl";
            this.Size = new Size(450, 350);
            this.mainPanel.ResumeLayout(false);
            this.panelSiteDetails.ResumeLayout(false);
            this.panelSiteDetails.PerformLayout();
            this.panelSiteDetailsTable.ResumeLayout(false);
            this.panelSiteDetailsTable.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
