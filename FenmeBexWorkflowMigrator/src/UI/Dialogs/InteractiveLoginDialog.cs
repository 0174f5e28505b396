using System;
using System.Drawing;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowMigrator.UI.Controls;

namespace FenmeBex.WorkflowMigrator.UI.Dialogs
{
    /// <summary>
    /// Modal sign-in window around a cookie-capturing control. It returns OK only after LoggedIn
    /// fires.
    /// </summary>
    internal class InteractiveLoginDialog : Form
    {
        private readonly string loginUrl;
        private readonly CredentialsControlCookies credentialsControl = new CredentialsControlCookies();

        public InteractiveLoginDialog(string siteName, string loginUrl)
        {
            if (string.IsNullOrWhiteSpace(loginUrl))
            {
                throw new ArgumentException($"'{nameof(loginUrl)}' cannot be null or whitespace", nameof(loginUrl));
            }

            this.loginUrl = loginUrl;
            this.SuspendLayout();
            Text = siteName + " - " + loginUrl;
            StartPosition = FormStartPosition.CenterParent;
            Width = 800;
            Height = 600;
            Icon = IconGenerator.IconFromImage(Resources.ImgSiteActive16);
            // Cancel by default, so closing the window or the Cancelled event yields Cancel.
            DialogResult = DialogResult.Cancel;

            // credentialsControl
            Controls.Add(credentialsControl);
            credentialsControl.Dock = DockStyle.Fill;

            // InteractiveLoginDialog
            credentialsControl.Cancelled += (e, a) => this.Close();
            // DialogResult is set before Close so that ShowDialog returns OK.
            credentialsControl.LoggedIn += (e, a) => {
                DialogResult = DialogResult.OK;
                this.Close();
            };
            ResumeLayout(false);
        }

        /// <summary>
        /// Never null: an empty collection is returned when no cookies were captured.
        /// </summary>
        public System.Net.CookieCollection Cookies => credentialsControl.Cookies ?? new System.Net.CookieCollection();

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The control is also in Controls, so base.Dispose can reach it too; IsDisposed keeps
            // this call from repeating disposal.
            if (disposing && !credentialsControl.IsDisposed)
            {                
                credentialsControl.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Load" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Navigation starts only when the dialog loads, not when it is constructed.
            credentialsControl.Navigate(loginUrl);
        }
    }
}
