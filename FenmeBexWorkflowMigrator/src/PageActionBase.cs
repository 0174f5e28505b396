/*
 * Defines the life cycle of a page action. A subclass supplies RunInternal, and the public Run
 * wraps it: it sets RunResult to Success, SuccessWithWarning or Failed, logs the exception chain,
 * and raises RunActionCompleted. Log lines written through WriteLog carry the action's sequential
 * id, and detailed messages collect in a per-action buffer. Subclasses that use retry handlers
 * subscribe to their retry-limit event. That event first retries silently for a short window, then
 * asks the user through UserDialogRequested whether to resend.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Linq;
using System.Threading;
using FenmeBex.Network;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Common;
using ComponentOwl.BetterListView;
using Microsoft.SharePoint.Client;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// A base class for a page action, to be shown on the deployment page.
    /// </summary>
    /// <remarks>A page action is any action (synchronous or asynchronous) that shall
    /// be performed by the async worker, and shown in a <see cref="TechnologyActionsListView"/>.</remarks>
    public abstract class PageActionBase
    {
        #region Fields

        /// <summary>
        /// Key and value that a thrower puts into Exception.Data so that Run records
        /// SuccessWithWarning instead of Failed; Run checks only the outermost exception's Data.
        /// </summary>
        public static string ExceptionType = "ExceptionType";
        public static string ExceptionTypeValue = "Warning";
        private string _displayName;
        private BetterListViewItem _lvi;
        private int _actionId;
        private PageActionState _state;
        protected Exception _error;
        protected LogFile _logFile;
        private StringBuilder _detailedMessage = new StringBuilder();

        /// <summary>
        /// Shared by all actions: each constructor copies the current value as its id and then
        /// increments it, so the first action created gets id 0, the next 1, and so on.
        /// </summary>
        private static int _actionIdNext = 0;

        #endregion

        #region Events

        public delegate void DeploymentActionRunActionComplete(object sender, PageActionCompletedEventArgs e);
        public event DeploymentActionRunActionComplete RunActionCompleted;

        #endregion

        #region Constructor
        /// <summary>
        /// RunResult stays Waiting until Run finishes.
        /// </summary>
        public PageActionBase(string displayName, LogFile logFile)
        {
            _displayName = displayName;
            _logFile = logFile;
            // by default
            RunResult = PageActionState.Waiting;
            // set ID for action
            _actionId = _actionIdNext;
            // increment ID next
            System.Threading.Interlocked.Increment(ref _actionIdNext);

            // The placeholders are given in reverse order, so the display name is printed before
            // the type name.
            WriteLog("Action created: '{1}', '{0}'", GetType().FullName, _displayName);
        }

        #endregion

        #region Properties

        public int ActionId
        {
            get { return _actionId; }
        }

        public string DetailedMessage
        {
            get { return _detailedMessage.ToString(); }
        }

        public Exception Error
        {
            get { return _error; }
        }

        /// <summary>
        /// Check, if detailed message is empty
        /// </summary>
        public bool IsDetailedMessageEmpty
        {
            get { return _detailedMessage.Length == 0; }
        }

        public BetterListViewItem ListViewItem
        {
            get { return _lvi; }
            set { _lvi = value; }
        }

        public string Name
        {
            get { return _displayName; }
        }

        /// <summary>
        /// Gets or sets a list of actions that shall be performed after this action.
        /// </summary>
        public PageActionBase[] NextActions { get; set; }

        /// <summary>
        /// Gets the result of deploying the requested technologies.
        /// </summary>
        public PageActionState RunResult { get; private set; }

        /// <summary>
        /// Run sets this to Running; the outcome of a run is reported through RunResult.
        /// </summary>
        public PageActionState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }


        #endregion
       
        #region Methods

        /// <summary>
        /// Runs this action.
        /// </summary>
        protected abstract void RunInternal();

        /// <summary>
        /// Handlers run synchronously on the calling thread; with no subscriber, args is left
        /// without a dialog result.
        /// </summary>
        public void RaiseUserDialogRequested(UserDialogEventArgs args)
        {
            if (UserDialogRequested != null)
                UserDialogRequested(this, args);
        }

        public virtual string GetLockName()
        {
            return null;
        }

        /// <summary>
        /// On return RunResult is Success or SuccessWithWarning or Failed; only a
        /// PageActionsAbortException escapes to the caller.
        /// </summary>
        public void Run()
        {
            WriteLog("Action started");
            State = PageActionState.Running;

            try
            {
                // RunInternal runs on this thread, so the next line is reached only when it
                // returns without throwing.
                this.RunInternal();

                // if we're still running at this point, everything is great!
                RunResult = PageActionState.Success;
            }
            catch (Exception ex)
            {
                _error = ex;
                string outcome = "";
                // For example, an exception with Data["ExceptionType"] = "Warning" gives
                // SuccessWithWarning; any other exception, including one with that key set to
                // another value, gives Failed.
                if (ex.Data.Contains(ExceptionType) && Convert.ToString(ex.Data[ExceptionType]) == ExceptionTypeValue)
                {
                    outcome = "warning";
                    RunResult = PageActionState.SuccessWithWarning;
                }
                else
                {
                    outcome = "failed";
                    RunResult = PageActionState.Failed;
                }

                WriteLog("[ERROR] Action {0}: {1}, {2}, {3}, {4}",
                     outcome, GetType().FullName, ex.GetType().FullName, ex.Message, ex.StackTrace);

                int MaxInnerExceptions = 20;
                int count = 0;

                // count is tested before it is incremented, so at most 20 inner exceptions are
                // logged, numbered 1 to 20; with two nested inner exceptions the loop logs INNER
                // EXCEPTION-1 and -2 and leaves ex at the innermost one.
                while (ex.InnerException != null && count++ < MaxInnerExceptions)
                {
                    ex = ex.InnerException;
                    WriteLog("[INNER EXCEPTION-{3}] {0}, {1}, {2}",
                        ex.GetType().FullName, ex.Message, ex.StackTrace, count);
                }
                // ex now holds the deepest exception the loop reached, so server error details are
                // logged only when that one is a ServerException.
                if (ex is Microsoft.SharePoint.Client.ServerException)
                {
                    Microsoft.SharePoint.Client.ServerException se = (Microsoft.SharePoint.Client.ServerException)ex;
                    WriteLog("Server error code={0}, correlation={1}",
                        se.ServerErrorCode, se.ServerErrorTraceCorrelationId);
                }
                //// In case if PageActionsAbortException exception has been thrown we need to propagate it to the page action executor
                if (ex is PageActionsAbortException)
                {
                    // The abort test looks at the inner exception, but this rethrows the
                    // originally caught one. The completion log and RunActionCompleted are then
                    // skipped, although RunResult has already been set.
                    throw;
                }
            }

            switch (RunResult)
            {
                case PageActionState.Success:
                    WriteLog("Action completed successfully");
                    break;
                case PageActionState.SuccessWithWarning:
                    WriteLog("Action completed successfully with warning(s)");
                    break;
                case PageActionState.Failed:
                    WriteLog("Action completed with errors");
                    break;
            }

            // Raised on the thread that called Run, after the outcome has been logged.
            if (RunActionCompleted != null)
                RunActionCompleted(this, new PageActionCompletedEventArgs(RunResult));
        }

        public event EventHandler<UserDialogEventArgs> UserDialogRequested;

        /// <summary>
        /// Writes a detailed message.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public void WriteDetailedMessage(string message)
        {
            // Each call adds one line; DetailedMessage returns all lines in the order they were
            // written.
            _detailedMessage.Append(message);
            _detailedMessage.AppendLine();
        }

        /// <summary>
        /// Writes a detailed message.
        /// </summary>
        /// <param name="format">The message to write.</param>
        /// <param name="args">Arguments to use in formatted string.</param>
        public void WriteDetailedMessage(string format, params object[] args)
        {
            // AppendFormat throws FormatException if format refers to more arguments than args
            // supplies.
            _detailedMessage.AppendFormat(format, args);
            _detailedMessage.AppendLine();
        }

        /// <summary>
        /// Writes a log entry.
        /// </summary>
        protected void WriteLog(string format, params object[] args)
        {
            // Without a log file nothing is written. The prefix contains no braces, so format
            // indices still match args; for id 3 the log shows "[A3] Action started".
            if (_logFile != null)
            {
                _logFile.Write(LogLevel.Normal,
                    "[A" + ActionId + "] " + format, args);
            }
        }

        /// <summary>
        /// Writes a log entry.
        /// </summary>
        protected void WriteLog(string text)
        {
            if (_logFile != null)
            {
                _logFile.Write(LogLevel.Normal,
                    "[A" + ActionId + "] " + text);
            }
        }

        /// <summary>
        /// The base version ignores message and returns an empty string.
        /// </summary>
        public virtual string GetDetailedMessage(string message)
        {
            return string.Empty;
        }

        /// <summary>
        /// Only subclasses can set this; the base class never writes it.
        /// </summary>
        public int PercentDone { get; protected set; }

        public string StatusMessage { get; protected set; }
        /// <summary>
        /// Override this method to display an image instead of progress bar
        /// </summary>
        /// <returns></returns>
        public virtual Image GetImage()
        {
            return null;
        }

        #region Retry succeeded operation

        /// <summary>
        /// Ids of the retry handlers this action has subscribed to, which prevents a second
        /// subscription that would run RetryLimitExceeded twice per event.
        /// </summary>
        private readonly HashSet<Guid> _subscribedRetryHandlers = new HashSet<Guid>();
        /// <summary>
        /// Start of the silent auto-retry window: set when the action is created and reset each
        /// time the user chooses Retry.
        /// </summary>
        private DateTime autoRetryStartTime = DateTime.UtcNow;
        private int autoRetryThresholdInSeconds = 20;
        /// <summary>
        /// Serializes concurrent retry-limit callbacks, so at most one dialog is requested at a
        /// time.
        /// </summary>
        private readonly object UserDialogSyncRoot = new object();

        protected void SubscribeRetryLimitExceeded(IRetryHandler retryHandler)
        {
            // A handler whose Id is already recorded is not attached again.
            if (!_subscribedRetryHandlers.Contains(retryHandler.Id))
            {
                _subscribedRetryHandlers.Add(retryHandler.Id);
                retryHandler.RetryLimitExceeded += this.RetryLimitExceeded;
            }
        }

        protected void UnsubscribeRetryLimitExceeded(IRetryHandler retryHandler)
        {
            // Only a handler this action attached is detached; an unknown Id is ignored.
            if (_subscribedRetryHandlers.Contains(retryHandler.Id))
            {
                _subscribedRetryHandlers.Remove(retryHandler.Id);
                retryHandler.RetryLimitExceeded -= this.RetryLimitExceeded;
            }
        }

        /// <summary>
        /// Decides whether the failed query is resent by setting e.RetryQueryAgain; the finally
        /// block logs the decision on every path through the try.
        /// </summary>
        private void RetryLimitExceeded(object sender, RetryLimitExceededEventArgs e)
        {
            _logFile?.Write(LogLevel.Normal, "Retry limit exceeded. " + e.Error?.ToString());
            try
            {
                lock (this.UserDialogSyncRoot)
                {
                    // Another subscriber has already asked for a resend, so nothing more is
                    // decided.
                    if (e.RetryQueryAgain)
                    {
                        return;
                    }
                    // For example, a callback 5 seconds after the window start retries silently;
                    // one at 30 seconds falls through to the dialog.
                    if ((DateTime.UtcNow - this.autoRetryStartTime).TotalSeconds <= this.autoRetryThresholdInSeconds)
                    {
                        e.RetryQueryAgain = true;
                        return;
                    }
                    INetworkErrorDialog dialog = new AutoRetryNetworkDialog(e.Error);
                    UserDialogEventArgs args = new UserDialogEventArgs(dialog);
                    this.RaiseUserDialogRequested(args);
                    // If no subscriber supplied a result, RetryQueryAgain keeps its incoming false
                    // value and the query is not resent.
                    if (args.HasDialogResult)
                    {
                        e.RetryQueryAgain = dialog.Result == RetriableNetworkErrorDialogResult.Retry;
                        if (e.RetryQueryAgain)
                        {
                            // Choosing Retry opens a new 20-second window of silent retries.
                            this.autoRetryStartTime = DateTime.UtcNow;
                        }
                    }
                }
            }
            finally
            {
                _logFile?.Write(LogLevel.Normal, string.Format("Resend the query: {0}", e.RetryQueryAgain));
            }
        }

        #endregion
    }

    #endregion

    #region

    /// <summary>
    /// Provides information after a page action has been completed.
    /// </summary>
    public class PageActionCompletedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PageActionCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="state">Result of the page action.</param>
        public PageActionCompletedEventArgs(PageActionState state)
        {
            State = state;
        }

        /// <summary>
        /// Gets the result of the page action.
        /// </summary>
        public PageActionState State { get; private set; }
    }

    /// <summary>
    /// Thrown to stop the page actions; Run lets it propagate instead of recording it as a failure.
    /// </summary>
    public class PageActionsAbortException : Exception
    {
        public PageActionsAbortException() : base(Resources.ActionCancelled)
        {
        }
    }
}
#endregion
