using System;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.UI.Controls;

namespace FenmeBex.WorkflowMigrator.UI.Dialogs
{
    public class InteractiveSignoutDialog : Form
    {
        private System.ComponentModel.IContainer components;
        public static readonly string SharePointOnlineSignOutUrl = "https://login.microsoftonline.com/common/oauth2/logout";

        private readonly WebBrowser webBrowser;

        public InteractiveSignoutDialog()
        {
            // Required for Windows Form Designer support
            this.InitializeComponent();
            this.Icon = IconGenerator.IconFromImage(Resources.ImgSite16);
            this.DialogResult = DialogResult.OK; //it's OK regardless if we can successfuly signout, we continue with new credentials
            //http://stackoverflow.com/questions/16290449/winforms-return-html-string-from-webbrowser-control
            webBrowser = new WebBrowser();
            Controls.Add(webBrowser);
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.ScriptErrorsSuppressed = true; //stop error boxes 
            webBrowser.Navigated += WebBrowser_Navigated;
            // Navigation starts here, before the dialog is shown.
            webBrowser.Navigate(SharePointOnlineSignOutUrl);
        }

        private void WebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        /// <summary>
        /// logoutUrl only feeds the title; the browser always opens SharePointOnlineSignOutUrl.
        /// </summary>
        public InteractiveSignoutDialog(string siteName, string logoutUrl): this()
        {
            var siteUrl = new Uri(new Uri(logoutUrl), "/");
            // This runs after this(), so it replaces the designer's placeholder title.
            Text = siteName +  " - " +siteUrl;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // InteractiveSignoutDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 441);
            this.Name = "InteractiveSignoutDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InteractiveLogoutDialog";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
