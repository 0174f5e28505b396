/*
 * Wraps a ParameterizedThreadStart and its argument as a page action. The constructor rejects a
 * null delegate and keeps the argument as given, including null. When the base Run calls
 * RunInternal, the delegate runs on Run's thread, so anything it throws is classified and logged
 * by Run.
 */
using System;
using System.Threading;

using FenmeBex.WorkflowMigrator.Common;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// A page action, based on a delegate.
    /// </summary>
    public class DeploymentActionDelegate : PageActionBase
    {
        private ParameterizedThreadStart _delegateToRun;
        private object _parameter;
        
        public DeploymentActionDelegate(string displayName, ParameterizedThreadStart delegateToRun, object parameter, LogFile logFile)
            : base(displayName, logFile)
        {
            if (delegateToRun == null)
            {
                throw new ArgumentNullException("delegateToRun");
            }

            _delegateToRun = delegateToRun;
            _parameter = parameter;
        }

        /// <summary>
        /// Runs the page action.
        /// </summary>
        protected override void RunInternal()
        {
            _delegateToRun(_parameter);
        }
    }
}
