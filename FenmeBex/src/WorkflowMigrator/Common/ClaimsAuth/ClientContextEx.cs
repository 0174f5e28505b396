/*
 * Extends the SharePoint client context with optional cookie forwarding, a forms-auth header on
 * every request, and serialized query execution around a shared lock. The constructors copy the
 * cookies once, and each outgoing request then gets its own cookie container built from that copy.
 * ExecuteQuery and Execute both take SyncRoot, so queries issued through them from several threads
 * run one after another. Execute and ExecuteAsync hand a delegate that queues loads and then sends
 * them to the retry handler given at construction. Clone builds a new context from the same
 * settings and makes one round trip before returning it.
 */
namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using FenmeBex.Network;
    using Microsoft.SharePoint.Client;

    public class ClientContextEx : ClientContext
    {
        /// <summary>
        /// Required; the main constructor throws ArgumentNullException when it is null.
        /// </summary>
        private readonly IRetryHandler _retryHandler;

        /// <summary>
        /// The managed id of the thread that ran the constructor, recorded after all other setup.
        /// </summary>
        public int ConstructorThreadId { get; }

        public ClientContextEx(Uri webFullUrl, IRetryHandler retryHandler) : this(webFullUrl, null, retryHandler)
        {
        }

        public ClientContextEx(string webFullUrl, IRetryHandler retryHandler) : this(new Uri(webFullUrl), retryHandler)
        {
        }

        public object SyncRoot { get; } = new object();

        public ClientContextEx(Uri webFullUrl, CookieCollection cookies, IRetryHandler retryHandler) :
            base(webFullUrl)
        {
            // 8 * 60 * 1000 = 480000 ms, an eight-minute request timeout.
            this.RequestTimeout = 8 * 60 * 1000;
            // Cookies are copied into a private collection only when there is at least one;
            // otherwise _cookies stays null, so Cookies and GetCookieContainer return null.
            if (cookies != null && cookies.Count > 0)
            {
                this._cookies = new CookieCollection();
                this._cookies.Add(cookies);
            }

            // Runs before every request: it adds the header and, when cookies were given, replaces
            // the request's cookie container with a fresh one holding them.
            this.ExecutingWebRequest += (s, e) =>
                                        {
                                            e.WebRequestExecutor.RequestHeaders.Add(
                                                "X-FORMS_BASED_AUTH_ACCEPTED",
                                                "f");
                                            if (this._cookies != null)
                                            {
                                                e.WebRequestExecutor.WebRequest.CookieContainer =
                                                    new CookieContainer();
                                                foreach (Cookie c in this._cookies)
                                                {
                                                    e.WebRequestExecutor.WebRequest.CookieContainer.Add(c);
                                                }
                                            }
                                        };
            this._retryHandler = retryHandler ?? throw new ArgumentNullException(nameof(retryHandler));
            this.ConstructorThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public ClientContextEx(string webFullUrl, CookieCollection cookies, IRetryHandler retryHandler)
            : this(new Uri(webFullUrl), cookies, retryHandler)
        {
        }

        public event EventHandler<EventArgs> Disposing;

        /// <summary>
        /// Null when the context was built without cookies.
        /// </summary>
        public IEnumerable<Cookie> Cookies => this._cookies?.OfType<Cookie>();

        public SharePointGeneration Generation
        {
            get
            {
                // Major version 14 maps to Sp2010 and 15 to Sp2013; any other value gives Unknown.
                switch (this.ServerVersion.Major)
                {
                    case 14:
                        return SharePointGeneration.Sp2010;
                    case 15:
                        return SharePointGeneration.Sp2013;
                    default:
                        return SharePointGeneration.Unknown;
                }
            }
        }

        protected CookieCollection _cookies { get; private set; }

        public IRetryHandler RetryHandler => this._retryHandler;

        public ClientContextEx Clone()
        {
            ClientContextEx ctx = null;
            // The lock keeps the settings read here from mixing with a query running on the same
            // context.
            lock (this.SyncRoot)
            {
                // Passing _cookies makes the new constructor copy them again, so the clone keeps
                // its own collection.
                ctx = new ClientContextEx(this.Url, this._cookies, this._retryHandler)
                      {
                          Credentials = this.Credentials,
                          AuthenticationMode = this.AuthenticationMode,
                          RequestTimeout = this.RequestTimeout,
                          ApplicationName = this.ApplicationName
                      };
            }

            // Loading Web and CurrentUser makes one round trip through the retry handler before
            // the clone is returned.
            ctx.Execute(
                () =>
                    {
                        ctx.Load(ctx.Web);
                        ctx.Load(ctx.Web.CurrentUser);
                    });
            return ctx;
        }

        public CookieContainer GetCookieContainer()
        {
            if (this.Cookies == null)
            {
                return null;
            }

            CookieContainer container = new CookieContainer();
            foreach (Cookie c in this.Cookies)
            {
                container.Add(c);
            }

            return container;
        }

        /// <summary>
        /// All queries sent this way are serialized on SyncRoot and run inside
        /// WrapQuery.ExecuteWithCatch.
        /// </summary>
        public override void ExecuteQuery()
        {
            lock (this.SyncRoot)
            {
                WrapQuery.ExecuteWithCatch(
                    () => base.ExecuteQuery());
            }
        }

        public void Execute(Action action)
        {
            lock (this.SyncRoot)
            {
                // The action and the send sit in one delegate, so each time the retry handler
                // invokes it the loads are queued again before they are sent. It calls
                // base.ExecuteQuery, so the WrapQuery wrapper is not applied here.
                this._retryHandler.ExecuteQuery(
                    () =>
                        {
                            action();
                            base.ExecuteQuery();
                        });
            }
        }

        public async Task ExecuteAsync(Action action)
        {
            // As in Execute, each invocation by the retry handler re-queues the action's loads
            // before sending them with ExecuteQueryAsync.
            await this._retryHandler.ExecuteQueryAsync(
                async () =>
                    {
                        action();
                        await this.ExecuteQueryAsync();
                    });
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing is raised only on explicit disposal and before base.Dispose, so handlers
            // still see a usable context.
            if (disposing)
            {
                this.OnDisposing();
            }

            base.Dispose(disposing);
        }

        private void OnDisposing()
        {
            if (this.Disposing != null)
            {
                this.Disposing(this, new EventArgs());
            }
        }
    }
}
