/*
 * Declares the small value sets the migrator UI shares: license levels, a site node's connection
 * state, the kinds of child under a site node, outcomes of a page action, how a site is
 * authenticated, and tree image indexes.
 */
using FenmeBex.Migrator.UI.AppConfig;
using FenmeBex.Migrator.UI.Config;
using FenmeBex.WorkflowMigrator.Config;
using System.Windows.Forms;
using FenmeBex.DesktopConsole;

namespace FenmeBex.WorkflowMigrator
{
    public enum License
    {
        None,
        Trial,
        N1,
        N5,
        N10,
        Corporate
    }

    public enum NodeConnectionState
    {
        Disconnected,
        ConnectingInProgress,
        Connected
    }

    /// <summary>
    /// Members count from 0 in declared order, so Subsites is 0 and Terms is 4.
    /// </summary>
    public enum NodeSiteType : int
    {
        Subsites,
        Workflows,
        Lists,
        ContentTypes,
        Terms
    }

    public enum PageActionState
    {
        Waiting,
        Running,
        Success,
        SuccessWithWarning,
        Failed
    }

    public enum SiteAuthenticationMethod
    {
        Ntlm,
        LoginPassword,
        WebBrowser
    }

    /// <summary>
    /// Values run 0 to 7 in declared order, so inserting or reordering a member shifts every later
    /// value.
    /// </summary>
    public enum TreeIconIndex
    {
        NodeFolder,
        NodeSite,
        NodeWorkflows,
        NodeLists,
        NodeContentTypes,
        NodeSubsites,
        NodeSiteActive,
        NodeTerms
    }
}
