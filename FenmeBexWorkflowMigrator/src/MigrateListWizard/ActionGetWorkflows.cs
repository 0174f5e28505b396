using System;
using System.Collections.Generic;
using System.Linq;
using FenmeBex.WorkflowManagement.Lists;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Common;

namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
    /// <summary>
    /// Represents action that gets workflows list on target server.
    /// </summary>
    public class ActionGetWorkflows : PageActionBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="ActionGetWorkflows"/> class.
        /// </summary>
        public ActionGetWorkflows(ListItem list, ListItemUploadOptions options, LogFile logFile)
            : base(string.Format(Properties.Resources.StrActionGetWorkflows, list.Title), logFile)
        {
            List = list;
            Options = options;
        }
        /// <summary>
        /// Source SharePoint list or document library.
        /// </summary>
        public ListItem List { get; private set; }
        /// <summary>
        /// Options that specify operation details.
        /// </summary>
        public ListItemUploadOptions Options { get; private set; }
        /// <summary>
        /// Run's specified action.
        /// </summary>
        protected override void RunInternal()
        {
            // Only logs the workflow count on the target site; the list argument is used just for
            // the action title.
            WriteLog("Get workflows list from the target server.");
            // Workflows are read from the target context in Options, not from the source list.
            var workflows = WorkflowManager.GetWorkflows(Options.TargetSiteContext);
            WriteLog("Workflows: {0}", workflows.Count);

        }
    }
}
