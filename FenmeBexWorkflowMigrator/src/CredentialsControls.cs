/*
 * Three WinForms user controls for signing in and for showing folder pages. The cookie control
 * loads a page in an embedded browser. When Done is pressed, it turns the page's cookie string
 * into a CookieCollection for the last navigated URL and then raises LoggedIn; Cancel only raises
 * Cancelled. The user-name control exposes its text boxes and raises Login on click, leaving the
 * sign-in itself to the subscriber. The HTML base class hosts a browser for a folder node and
 * reads page text from embedded resources for its subclasses.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Browser sign-in: the user signs in on the page, then presses Done; the page's cookies are
    /// taken for the site.
    /// </summary>
    public class CredentialsControlCookies : UserControl
    {
        private readonly WebBrowser webBrowser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
        private readonly Panel panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
        private readonly Button buttonDone = new Button { Text = "Done", Anchor = AnchorStyles.Top | AnchorStyles.Right };
        private readonly Button buttonCancel = new Button { Text = Resources.StrCancel, Anchor = AnchorStyles.Top | AnchorStyles.Right };
        private Uri url;

        public CredentialsControlCookies()
        {
            // Button positions come from the control's default width at construction time; the
            // right anchor then keeps them at the right edge when the control is resized.
            buttonDone.SetBounds(Width - 172, 6, 80, 24);
            buttonCancel.SetBounds(Width - 86, 6, 80, 24);
            panelButtons.Controls.AddRange(new Control[] { buttonDone, buttonCancel });
            Controls.Add(webBrowser);
            Controls.Add(panelButtons);
            buttonDone.Click += (s, e) =>
            {
                // Cookies are read at the moment Done is clicked, so they reflect what the page
                // set after sign-in. The property stays null if the page has no cookies or
                // Navigate was never called.
                Cookies = ReadCookies();
                LoggedIn?.Invoke(this, EventArgs.Empty);
            };
            buttonCancel.Click += (s, e) => Cancelled?.Invoke(this, EventArgs.Empty);
        }

        public CookieCollection Cookies { get; private set; }

        public event EventHandler LoggedIn;

        public event EventHandler Cancelled;

        public void Navigate(string url)
        {
            // The URL is kept because cookies can only be parsed and returned for a specific Uri.
            this.url = new Uri(url);
            webBrowser.Navigate(this.url);
        }

        private CookieCollection ReadCookies()
        {
            var text = webBrowser.Document?.Cookie;
            if (string.IsNullOrEmpty(text) || url == null)
                return null;
            var container = new CookieContainer();
            // document.cookie yields pairs like "a=1; b=2" separated by semicolons. Commas are
            // escaped because CookieContainer.SetCookies treats a comma as a separator between
            // cookies, so a value such as "x,y" would otherwise split into two cookies.
            foreach (var cookie in text.Split(';'))
                container.SetCookies(url, cookie.Trim().Replace(",", "%2C"));
            return container.GetCookies(url);
        }
    }

    /// <summary>
    /// User name and password with a Login button.
    /// </summary>
    public class CredentialsControlUsername : UserControl
    {
        private readonly TextBox textUsername = new TextBox();
        private readonly TextBox textPassword = new TextBox { UseSystemPasswordChar = true };
        private readonly Button buttonLogin = new Button { Text = "Login" };

        public CredentialsControlUsername()
        {
            var labelUsername = new Label { Text = "User name:", AutoSize = true, Location = new Point(3, 9) };
            var labelPassword = new Label { Text = "Password:", AutoSize = true, Location = new Point(3, 37) };
            textUsername.SetBounds(80, 6, 200, 20);
            textPassword.SetBounds(80, 34, 200, 20);
            buttonLogin.SetBounds(200, 62, 80, 24);
            buttonLogin.Click += (s, e) => Login?.Invoke(this, EventArgs.Empty);
            Controls.AddRange(new Control[] { labelUsername, textUsername, labelPassword, textPassword, buttonLogin });
            Size = new Size(290, 92);
        }

        public string Username
        {
            get => textUsername.Text;
            set => textUsername.Text = value;
        }

        /// <summary>
        /// Read-only here: nothing in the control fills the password box from outside.
        /// </summary>
        public string Password => textPassword.Text;

        public event EventHandler Login;
    }

    /// <summary>
    /// Base of the folder pages: an embedded browser showing HTML pages embedded in the program.
    /// </summary>
    internal class NodeFolderControlHtml : UserControl, INodeFolderView
    {
        protected WebBrowser webBrowser;

        public NodeFolderControlHtml(NodeFolder node)
        {
            Node = node;
            webBrowser = new WebBrowser { Dock = DockStyle.Fill, AllowWebBrowserDrop = false, IsWebBrowserContextMenuEnabled = false };
            Controls.Add(webBrowser);
        }

        protected NodeFolder Node { get; }

        public Control Control => this;

        protected static string GetHtmlText(string resourceName)
        {
            // Disposing the reader also closes the resource stream.
            using (var reader = new System.IO.StreamReader(EmbeddedResourceStream.Get(resourceName)))
                return reader.ReadToEnd();
        }

        public virtual void RefreshData()
        {
        }

        /// <summary>
        /// These overloads take an Action and hand it to the shared helper instead of going through
        /// Control.Invoke's Delegate overload.
        /// </summary>
        public void Invoke(Action method) => UI.ControlInvokeHelper.InvokeHelper(this, method);

        public IAsyncResult BeginInvoke(Action method) => UI.ControlInvokeHelper.BeginInvokeHelper(this, method);

        public void OnActivated()
        {
        }
    }
}
