/*
 * Declares the site node's own view: it shows connection state with optional details, asks for
 * credentials with or without cookies, shows site details, and reports missing authorization.
 */
using FenmeBex.DesktopConsole;

namespace FenmeBex.WorkflowMigrator
{
    public interface INodeSiteView : INodeView
    {
        void SetConnectionState(NodeConnectionState state);
        void SetConnectionState(NodeConnectionState state, string details);
        void ShowCredentialsControl(bool isCookiesRequired);
        void UpdateSiteDetailsHeader(SiteInformation siteInfo);
        void DisplayNotAuthorizedMessage();
    }
}
