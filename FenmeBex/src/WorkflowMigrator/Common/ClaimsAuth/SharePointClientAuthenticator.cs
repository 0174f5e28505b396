/*
 * Connects to a SharePoint site by working out which authentication works and then building CSOM
 * client contexts and web clients that use it. Login must run before the other calls: it resets
 * the stored cookies and credentials, may move Url from http to https, checks whether the site
 * uses forms or claims sign-in, and then tries cookie sources in order before falling back to
 * Windows credentials. The resulting AuthenticationMethod, the cookie collection and the
 * credential fields are the shared state that CreateClientContext, CreateWebClient and
 * TestConnection later read to authenticate their requests.
 */
using System;
using System.Linq;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Microsoft.SharePoint.Client;
using SP = Microsoft.SharePoint.Client;
using System.Net;
using Newtonsoft.Json.Linq;
using FenmeBex.Network;
using Newtonsoft.Json;

namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    /// <summary>
    /// Provides means to connect to a sharepoint site in terms of context creation, CSOM access, REST API access.
    /// </summary>
    public class SharePointClientAuthenticator
    {
        /// <summary>
        /// Cookies from whichever retrieval step succeeded; LoginInternal resets it to an empty
        /// collection, so it is only null if a caller sets Cookies to null.
        /// </summary>
        private CookieCollection _cookies;
        private NetworkCredential _credentials;
        private NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Given to every ClientContextEx this class creates, including the short-lived ones used
        /// to test credentials.
        /// </summary>
        private readonly IRetryHandler _retryHandler;

        /// <summary>
        /// Creates a new SharePointClientAuthenticator object.
        /// </summary>
        /// <param name="url">Site url.</param>
        /// <param name="retryHandler">Retry handler with which to get client context.</param>
        public SharePointClientAuthenticator( string url, IRetryHandler retryHandler)
            : this(new Uri(url), retryHandler)
        {
        }

        /// <summary>
        /// Creates a new SharePointClientAuthenticator object.
        /// </summary>
        /// <param name="url">Site url.</param>
        /// <param name="retryHandler">Retry handler with which to get client context.</param>
        public SharePointClientAuthenticator( Uri url, IRetryHandler retryHandler)
        {
            // The Uri constructor behind the string overload already fails on a null or malformed
            // string; this guards direct Uri callers.
            if (url == null) { throw new ArgumentNullException("url"); }
            // Cookie is the default until Login decides otherwise, so CreateContext before Login
            // builds a cookie-based context.
            this.AuthenticationMethod = Authentication.Cookie;
            // A page address is trimmed to its folder, so a link copied from a browser still
            // yields a site url.
            this.Url = RemoveFilename(url);
            // The retry handler is required because every context created later depends on it.
            this._retryHandler = retryHandler ?? throw new ArgumentNullException("retryHandler");
        }

        /// <summary>
        /// Valid authentication schemes.
        /// </summary>
        public enum Authentication
        {
            /// <summary>
            /// Uses cookies. Cookies are retrieved interactively from user.
            /// </summary>
            CookieInteractive,

            /// <summary>
            /// Uses cookies.
            /// </summary>
            Cookie,

            /// <summary>
            /// Uses NTLM authentication.
            /// </summary>
            Ntlm,

            /// <summary>
            /// Uses NEGOTIATE authnentication.
            /// </summary>
            Negotiate
        }

        /// <summary>
        /// Gets or sets authentication used by this class with the site.
        /// </summary>
        public Authentication AuthenticationMethod { get; protected set; }

        /// <summary>
        /// Gets cookies for cookie-based authentication. This may be null if NTLM authentication is used.
        /// </summary>
        public CookieCollection Cookies
        {
            get
            {
                // Each read returns a new collection wrapping the stored cookies, so adding to the
                // returned collection does not change what this class stores.
                return new CookieCollection
                {
                    _cookies
                };
            }
            set
            {
                _cookies = value;
            }
        }

        /// <summary>
        /// Gets credentials for NTLM authentication. This may be null if cookie authentication is used.
        /// </summary>
        public ICredentials Credentials
        {
            get
            {
                // No credentials were saved, as after an anonymous login or a cookie login, so
                // callers fall back to their own defaults.
                if (_credentials == null)
                {
                    return null;
                }
                switch (AuthenticationMethod)
                {
                    case Authentication.Negotiate:
                        // For Negotiate, the credential is bound to the site url and the
                        // "Negotiate" scheme only, so it is not offered to other hosts or schemes.
                        return new CredentialCache
                        {
                            { Url, "Negotiate", new NetworkCredential(_credentials.UserName, _credentials.Password, _credentials.Domain) }
                        };
                    default:
                        // Ntlm and the cookie modes get a plain NetworkCredential that any
                        // challenge scheme may use; a new copy is built on each read.
                        return new NetworkCredential(_credentials.UserName, _credentials.Password, _credentials.Domain);
                }
            }
        }

        /// <summary>
        /// Gets absolute url to sharepoint site.
        /// </summary>
        public Uri Url { get; set; }

        /// <summary>
        /// Removes filename from url, e.g. http://site/test.aspx -> http://site.
        /// </summary>
        /// <param name="uri">Url.</param>
        /// <returns>Url without filaname.</returns>
        protected static Uri RemoveFilename(Uri uri)
        {
            if (uri == null) { throw new ArgumentNullException("uri"); }
            // LocalPath is the unescaped path without query or fragment.
            var localPath = uri.LocalPath;
            // Only .aspx pages are trimmed; a folder or a path ending in another extension is
            // returned unchanged.
            if (localPath != null && localPath.Contains("/") &&
                localPath.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
            {
                // Cut at the last slash: "/sub/test.aspx" becomes "/sub", and "/test.aspx" becomes
                // "".
                localPath = localPath.Substring(0, localPath.LastIndexOf('/'));
                uri = new Uri(uri.GetLeftPart(UriPartial.Authority).TrimEnd('/') + "/" + localPath.TrimStart('/'));
            }
            return uri;
        }

        /// <summary>
        /// Gets the web URL effective for provided user
        /// </summary>
        /// <returns>Actual web url. This should be used for client context url.</returns>
        protected Uri GetWebUrl()
        {
            // Any failure, whether in the network, HTTP or JSON parsing, is logged and answered
            // with Url, so context creation does not depend on this lookup.
            try
            {
                var client = CreateWebClient();

                // The POST body is empty; these headers ask the REST endpoint for a verbose OData
                // JSON reply.
                client.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-url-encoded");
                client.Headers.Add(HttpRequestHeader.Accept, "application/json; odata=verbose");

                // contextinfo answers with the full url of the web the request actually reached,
                // which can differ from Url.
                var response = client.UploadString($"{this.Url}/_api/contextinfo", string.Empty);
                var responseObj = JObject.Parse(response);
                // The path follows the verbose JSON shape, where the result is wrapped in a "d"
                // object; if the token is absent, Url is used.
                var webFullUrlToken = responseObj.SelectToken(".d.GetContextWebInformation.WebFullUrl");
                if (webFullUrlToken != null)
                {
                    return new Uri(webFullUrlToken.Value<string>());
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return this.Url;
        }

        /// <summary>
        /// Creates client context with url provided.
        /// </summary>
        /// <returns>New client context object.</returns>
        public ClientContextEx CreateClientContext()
        {
            // The resolved web url is used instead of Url so that the context addresses the actual
            // web.
            var url = GetWebUrl();
            var ctx = CreateContext(url.ToString());
            // Loading the web at once makes a failed authentication show up here, not at the
            // caller's first query.
            ctx.Execute(() => ctx.Load(ctx.Web));
            return ctx;
        }

        /// <summary>
        /// Creates web client for specified url. Uses current authentication for creation.
        /// </summary>
        /// <returns>New web client object.</returns>
        protected WebClient CreateWebClient()
        {
            // The web client must authenticate the same way the contexts do, so it follows
            // AuthenticationMethod.
            switch (AuthenticationMethod)
            {
                case Authentication.Cookie:
                case Authentication.CookieInteractive:
                    // Both cookie modes put the stored cookies into a new container and hand it to
                    // WebClientEx.
                    var cookieContainer = new CookieContainer();
                    cookieContainer.Add(Cookies);
                    return new WebClientEx(cookieContainer);
                case Authentication.Ntlm:
                case Authentication.Negotiate:
                    return new WebClient
                    {
                        Credentials = Credentials
                    };
            }
            // Reached only for an AuthenticationMethod value not listed above.
            throw new InvalidOperationException("The authentication method is uknown.");
        }

        /// <summary>
        /// Creates client context for the provided url.
        /// </summary>
        /// <param name="url">Web url.</param>
        /// <returns>Retriable client context.</returns>
        protected ClientContextEx CreateContext(string url)
        {
            // CookieInteractive is not matched here and falls to the default branch, which gives a
            // context with neither cookies nor credentials.
            switch (AuthenticationMethod)
            {
                case Authentication.Cookie:
                    return new ClientContextEx(url, Cookies, _retryHandler);

                case Authentication.Ntlm:
                case Authentication.Negotiate:
                    // Credentials is read at this point, so a Negotiate login gives a
                    // CredentialCache limited to that scheme and Ntlm gives a plain
                    // NetworkCredential.
                    return new ClientContextEx(url, _retryHandler) { Credentials = Credentials };

                default:
                    return new ClientContextEx(url, _retryHandler);
            }
        }

        /// <summary>
        /// Logs in anonimously.
        /// </summary>
        /// <returns>Actual authentication used after login.</returns>
        public Authentication Login()
        {
            // With null, a forms site ends in Cookie mode with no cookies and any other site ends
            // in Ntlm mode with no saved credentials.
            return Login(null);
        }

        /// <summary>
        /// Logs in with specific credentials.
        /// </summary>
        /// <param name="credentials">Credentials to log in with. NetworkCredential.Domain can be provided as: simple name, FQDN, or a user@domain or domain\user notation. If null, anonimous login is used.</param>
        /// <returns>Actual authentication used after login.</returns>
        public Authentication Login(NetworkCredential credentials)
        {
            try
            {
                // LoginInternal also sets AuthenticationMethod itself; the assignment here makes
                // the returned value and the stored one match.
                return AuthenticationMethod = LoginInternal(credentials);
            }

            catch (Exception e)
            {
                logger.Error(e, "Login method returned error.");
                // The original exception is rethrown with its stack intact after logging.
                throw;
            }
        }

        private Authentication LoginInternal(NetworkCredential credentials)
        {
            // State from an earlier login is cleared first, so that a failed attempt here cannot
            // reuse old cookies.
            _cookies = new CookieCollection();
            _credentials = credentials;
            // Surrounding spaces in the user name are trimmed, changing the caller's
            // NetworkCredential object.
            if (_credentials != null) { _credentials.UserName = _credentials.UserName?.Trim(); }
            // This sets the process-wide certificate validation callback, so it affects every
            // HTTPS request in the process, not just this site.
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
                CertificateValidators.CertificateValidationCallBack;
            // redirect to ssl if needed
            Redirect();
            // is the site fba/mbi or classic
            if( IsFormsMode())
            {
                logger.Info("Site uses FBA mode.");
                if (credentials != null && !String.IsNullOrEmpty(credentials.UserName))
                {
                    // Cookie sources are tried in order: online credentials, then the
                    // authentication.asmx web service, then CSOM forms login; each later one runs
                    // only while no cookies are held.
                    RetrieveCookiesO365(credentials);
                    if (_cookies == null || _cookies.Count == 0 )
                    {
                        RetrieveCookiesAuthenticationService(this.Url.ToString(), credentials);
                    }
                    if (_cookies == null || _cookies.Count == 0)
                    {
                        RetrieveCookiesFormsBased(credentials);
                    }
                    if (_cookies != null && _cookies.Count > 0)
                    {
                        logger.Info("AuthenticationMethod = Authentication.Cookie [cookies retrieved]");
                        AuthenticationMethod = Authentication.Cookie;
                        return AuthenticationMethod;
                    }
                    // No source produced cookies, so the same credentials are tried as Windows
                    // credentials; SaveNtlmCredentials may switch this to Negotiate.
                    AuthenticationMethod = Authentication.Ntlm;
                    SaveNtlmCredentials(credentials);
                    logger.Info("AuthenticationMethod = Authentication.Ntlm, fallback to Ntlm");
                    return AuthenticationMethod;
                }
                // A forms site with no user name gets Cookie mode with an empty cookie collection.
                logger.Info("AuthenticationMethod = Authentication.Cookie [no cookies]");
                AuthenticationMethod = Authentication.Cookie;
                return AuthenticationMethod;
            }
            else
            {
                // A site that is not in forms mode always uses Windows authentication; credentials
                // are stored only when a user name is present.
                AuthenticationMethod = Authentication.Ntlm;
                if( credentials != null && !String.IsNullOrEmpty(credentials.UserName))
                {
                    SaveNtlmCredentials(credentials);
                }
                logger.Info("AuthenticationMethod = Authentication.Ntlm.");
                return AuthenticationMethod;
            }
        }

        private void SaveNtlmCredentials(NetworkCredential credentials)
        {
            // At most two parts: "CORP\jdoe" gives user "jdoe" and domain "CORP". "jdoe" or
            // "\jdoe" gives one part, and the credentials stay as passed.
            var split = credentials.UserName.Split(new[] { '\\' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length == 2)
            {
                _credentials = new NetworkCredential(split[1], credentials.Password, split[0]);
            }
            // Probes in order: the plain credential, then one limited to NTLM, then one limited to
            // Negotiate. Only a Negotiate-only success changes AuthenticationMethod, and if all
            // fail the caller's setting is kept.
            if (!TestCredential(_credentials))
            {
                var ntlmCredentials = new CredentialCache
                    {
                        {
                            Url,
                            "NTLM",
                            _credentials
                        }
                    };
                if (!TestCredential(ntlmCredentials))
                {
                    var negotiateCredentials = new CredentialCache
                    {
                        {
                            this.Url,
                            "Negotiate",
                            _credentials
                        }
                    };
                    if (TestCredential(negotiateCredentials))
                    {
                        AuthenticationMethod = Authentication.Negotiate;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when a context at Url using these credentials can load the web; any
        /// exception is logged and gives false.
        /// </summary>
        private bool TestCredential(ICredentials credentials)
        {
            try
            {
                logger.Info("Logging in...");
                // The context is disposed after the single probe and is not kept.
                using (var ctx = new ClientContextEx(Url, _retryHandler) { Credentials = credentials })
                    ctx.Execute(() => ctx.Load(ctx.Web));
                logger.Info("Logged in.");
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, "Test credenials has failed.");
                return false;
            }
        }

        /// <summary>
        /// Determines if site has mixed (form-based and windows) or forms-based authentication.
        /// </summary>
        /// <returns>True if forms based authentication is used, False otherwise.</returns>
        protected bool IsFormsMode()
        {
            string loginUrl;
            Uri navigationEndUrl;
            // A non-empty login url from the claims lookup is enough to treat the site as forms or
            // claims based, without asking the web service.
            ClaimsWebAuth.GetClaimParams(this.Url.ToString(), out loginUrl, out navigationEndUrl);
            if (!string.IsNullOrEmpty(loginUrl))
            {
                logger.Info("IsFormsMode=true, loginUrl is not empty.");
                return true;
            }
            // explicit check for form-based authentication
            using (var authentication = new AuthenticationService.Authentication())
            {
                // The legacy authentication web service sits under _vti_bin of the site.
                authentication.Url = this.Url.ToString().TrimEnd('/') + "/_vti_bin/authentication.asmx";
                authentication.AllowAutoRedirect = true; // allows redirect, also to https
                authentication.CookieContainer = new CookieContainer();
                // The Mode call is made with the process's Windows identity, not the credentials
                // given to Login.
                authentication.UseDefaultCredentials = true;
                try
                {
                    var response = authentication.Mode();
                    // Only Forms counts; None, Windows and Passport all give false.
                    var isFormsMode = response == AuthenticationService.AuthenticationMode.Forms;
                    logger.Info(string.Format("IsFormsMode={0}, mode={1}", isFormsMode, response));
                    return isFormsMode;
                }
                catch (Exception e)
                {
                    // A failed call is logged and treated as not forms mode.
                    logger.Error(e, "authentication.asmx/Mode failed.");
                }
            }
            logger.Info("FormsMode=false");
            return false;
        }

        private void Redirect()
        {
            // Url is replaced, so every later request, including the forms-mode check, goes to the
            // https address when one was found.
            this.Url = Redirect(this.Url);
        }

        /// <summary>
        /// Delegate definition for the test connection
        /// </summary>
        /// <param name="context">Client Context being tested</param>
        public delegate void TestConnectionDelegate(ClientContextEx context);

        /// <summary>
        /// Tests authentication by sending a request with this authenticator.
        /// </summary>
        /// <param name="additionalTest">Additional test to run during execution of client context</param>
        public void TestConnection(TestConnectionDelegate additionalTest = null)
        {
            HttpStatusCode code;

            try
            {
                // CreateClientContext below also resolves the web url and loads the web before
                // this test adds the current user.
                logger.Info($"Test connection Url={this.Url}, Auth={this.AuthenticationMethod}");
                using (var context = CreateClientContext())
                {
                    context.Execute(() =>
                    {
                        context.Load(context.Web);
                        context.Load(context.Web.CurrentUser);
                    });
                    // The caller's extra check runs on the same authenticated context, and any
                    // exception it throws passes through the handlers below.
                    additionalTest?.Invoke(context);
                }
            }
            catch (FenmeBex.SharePoint.Common.RetriableContextException e)
            {
                // The retrying context wraps the transport failure; only an inner WebException
                // with an HTTP response can be mapped.
                var webException = e.InnerException as WebException;
                if (webException != null)
                {
                    if (webException.Response is HttpWebResponse)
                    {
                        code = ((webException.Response as HttpWebResponse).StatusCode);
                        // 401 and 403 become ClientContextUnauthorizedException; its flag tells
                        // whether interactive cookie login was in use.
                        if ((code == HttpStatusCode.Unauthorized) || (code == HttpStatusCode.Forbidden))
                        {
                            logger.Error(webException);
                            throw new ClientContextUnauthorizedException(AuthenticationMethod == Authentication.CookieInteractive);
                        }
                        else
                        {
                            // Other status codes and failures without an HTTP response are
                            // rethrown unchanged.
                            throw;
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
                else
                {
                    throw;
                }
            }
            catch (SP.ServerUnauthorizedAccessException uae)
            {
                logger.Error(uae);
                // An access denial reported by the server through CSOM is mapped to the same
                // exception as HTTP 401 and 403.
                throw new ClientContextUnauthorizedException(AuthenticationMethod == Authentication.CookieInteractive);
            }
            catch (WebException webException)
            {
                // A WebException that reaches here directly gets the same status mapping as the
                // wrapped case above.
                if (webException.Response is HttpWebResponse)
                {
                    code = ((webException.Response as HttpWebResponse).StatusCode);
                    if ((code == HttpStatusCode.Unauthorized) || (code == HttpStatusCode.Forbidden))
                    {
                        logger.Error(webException);
                        throw new ClientContextUnauthorizedException(AuthenticationMethod == Authentication.CookieInteractive);
                    }
                    else
                    {
                        throw;
                    }
                }
                else
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// Logs in through the authentication.asmx Login method; on success _cookies gets the
        /// cookies the service set for url, and on any failure _cookies is left as it was.
        /// </summary>
        private void RetrieveCookiesAuthenticationService(string url, NetworkCredential credentials)
        {
            logger.Info("Requesting cookies from authentication.asmx");
            using (var authentication = new Common.AuthenticationService.Authentication())
            {
                authentication.Url = url.TrimEnd('/') + "/_vti_bin/authentication.asmx";
                authentication.AllowAutoRedirect = true; // allows redirect, also to https
                authentication.CookieContainer = new CookieContainer();
                authentication.UseDefaultCredentials = true;
                try
                {
                    // "CORP" with "jdoe" gives "CORP\jdoe"; with no domain the bare user name is
                    // sent.
                    var username = (string.IsNullOrEmpty(credentials.Domain) ? string.Empty : (credentials.Domain + "\\")) + credentials.UserName;
                    var login = authentication.Login(username, credentials.Password);
                    if (login.ErrorCode == Common.AuthenticationService.LoginErrorCode.NoError)
                    {
                        logger.Info("Login succeeded, cookies were retrieved.");
                        // Only cookies that match the given url are taken from the service's
                        // container.
                        _cookies = authentication.CookieContainer.GetCookies(new Uri(url));
                    }
                    else
                    {
                        logger.Error($"Login failed, code={login.ErrorCode}.");
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e, "Login failed.");
                }
            }
        }
        private void RetrieveCookiesWif(string url, NetworkCredential credentials)
        {
            logger.Info("Requesting cookies through WIF.");
            try
            {
                var username =
                    (string.IsNullOrEmpty(credentials.Domain) ? string.Empty : (credentials.Domain + "\\")) +
                    credentials.UserName;
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                {
                    url = "https://" + url.Substring("http://".Length);
                }
                if (!url.EndsWith("/"))
                {
                    url += "/";
                }
                var claims = new MsOnlineClaimsHelper(username, credentials.Password, url);
                _cookies = claims.CookieContainer.GetCookies(new Uri(url));
                logger.Info("Cookies were retrieved successfully.");
            }
            catch (Exception e)
            {
                logger.Error(e, "WIF login failed.");
            }
        }
        /// <summary>
        /// Exceptions are logged and swallowed, so LoginInternal goes on to the next cookie source
        /// with _cookies still empty.
        /// </summary>
        private void RetrieveCookiesO365(NetworkCredential credentials)
        {
            try
            {
                logger.Info("Requesting O365 cookies");
                RetrieveCookiesO365Impl(credentials);
            }
            catch (Exception e)
            {
                logger.Error(e, "Could not get cookies from O365 site.");
            }
        }

        private void RetrieveCookiesO365Impl(NetworkCredential credentials)
        {
            var username =
                (string.IsNullOrEmpty(credentials.Domain) ? string.Empty : (credentials.Domain + "\\")) +
                credentials.UserName;

            // SharePointOnlineCredentials takes the password as a SecureString, so it is converted
            // first.
            var onlineCredentials = new SharePointOnlineCredentials(username, ToSecureString(credentials.Password));
            // The returned string is a single "name=value" pair, which is split into a Cookie
            // below.
            var cookieString = onlineCredentials.GetAuthenticationCookie(Url);
            if (cookieString == null)
            {
                // Raised so the caller logs the failure and leaves _cookies empty.
                throw new System.UnauthorizedAccessException("GetAuthenticationCookie returned no cookies. Check that username and password are valid.");
            }

            string name = string.Empty;
            int separatorIndex = cookieString.IndexOf('=');
            // "A=xyz" gives name "A" and value "xyz". With no '=', a leading '=' or a trailing
            // '=', the name stays empty and the whole string is the value.
            if (separatorIndex > 0 && separatorIndex != cookieString.Length - 1)
            {
                name = cookieString.Substring(0, separatorIndex);
                cookieString = cookieString.Substring(separatorIndex + 1);
            }
            var cookie = new Cookie(name, cookieString);
            // The host alone: a cookie's domain has no port, even for a site such as "site:8443".
            cookie.Domain = Url.Host;
            // The new collection replaces the stored one and holds only this cookie.
            _cookies = new CookieCollection();
            _cookies.Add(cookie);
            logger.Info("O365 cookies were retrieved successfully.");
        }

        /// <summary>
        /// Like the O365 step, failures are only logged so that login can fall back to NTLM.
        /// </summary>
        private void RetrieveCookiesFormsBased(NetworkCredential credentials)
        {
            try
            {
                logger.Info("Requesting FormsBased cookies");
                RetrieveCookiesFormsBasedImpl(credentials);
            }
            catch (Exception e)
            {
                logger.Error(e, "Could not login using FBA");
            }
        }

        private void RetrieveCookiesFormsBasedImpl(NetworkCredential credentials)
        {
            var username =
                (string.IsNullOrEmpty(credentials.Domain) ? string.Empty : (credentials.Domain + "\\")) +
                credentials.UserName;

            var context = new ClientContextEx(Url, _retryHandler);
            // Forms mode makes the CSOM request setup sign in with the given name and password
            // instead of Windows credentials.
            context.AuthenticationMode = ClientAuthenticationMode.FormsAuthentication;
            context.FormsAuthenticationLoginInfo = new SP.FormsAuthenticationLoginInfo(username,
                credentials.Password);

            var webRequest = WebRequest.CreateHttp(context.Url);
            // SetupRequestCredential prepares the request for the context's forms login; the
            // cookies are then read back from the request's container.
            ClientContext.SetupRequestCredential(context, webRequest);
            var newCookieColl = new CookieCollection();
            foreach (Cookie cookie in webRequest.CookieContainer.GetCookies(new Uri(context.Url)))
            {
                newCookieColl.Add(cookie);
            }
            // An empty result leaves _cookies unchanged, so LoginInternal still sees no cookies
            // and falls back to NTLM.
            if (newCookieColl.Count > 0)
            {
                _cookies = newCookieColl;
                logger.Info("FormsBased cookies were retrieved successfully.");
            }
        }

        /// <summary>
        /// Transforms string into secure string
        /// </summary>
        /// <param name="str">String to convert</param>
        /// <returns>Converted secure string</returns>
        public static System.Security.SecureString ToSecureString(string str)
        {
            System.Security.SecureString secureString = new System.Security.SecureString();
            // A null or empty input gives an empty SecureString, not an exception.
            if (!String.IsNullOrEmpty(str))
            {
                foreach (var c in str)
                {
                    secureString.AppendChar(c);
                }
            }
            return secureString;
        }

        /// <summary>
        /// Redirects url if http is used instead of https. Changes url! Taxes server.
        /// </summary>
        /// <param name="url">Url to redirect.</param>
        /// <returns>Possibly redirected url.</returns>
        public static Uri Redirect(Uri url)
        {
            // An https url is returned at once with no request made.
            if (url.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase))
            {
                return url;
            }
            var logger = NLog.LogManager.GetCurrentClassLogger();
            logger.Info("Checking for https redirect.");
            try
            {
                // A GET without credentials is enough: an https redirect shows up in the response
                // uri of the failed request.
                using (var webClient = new WebClient())
                {
                    webClient.DownloadString(url);
                }
                // A successful download leaves the url unchanged.
                logger.Info("OK");
            }
            catch (System.Net.WebException ex)
            {
                logger.Error(ex);
                var webResponse = ex.Response as System.Net.HttpWebResponse;
                if (webResponse != null && webResponse.ResponseUri != null)
                {
                    logger.Info("ResponseUri=" + webResponse.ResponseUri.ToString());
                    // Only a response whose final uri is https changes the url; other errors keep
                    // the original url.
                    if (webResponse.ResponseUri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase))
                    {
                        url = new Uri("https:" + url.ToString().Substring(5));
                        logger.Info("Url has been changed to " + url);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures other than WebException are logged and the url is returned unchanged.
                logger.Error(e);
            }
            return url;
        }

        /// <summary>
        /// Redirects url if http is used instead of https. Changes url! Taxes server.
        /// </summary>
        /// <param name="url">Url to redirect.</param>
        /// <returns>Possibly redirected url.</returns>
        public static string Redirect(string url)
        {
            // The string is parsed into a Uri, so a malformed url throws here, and the result is
            // the Uri's string form.
            return Redirect(new Uri(url)).ToString();
        }
    }
}
