/*
 * Shows a fixed HTML page for the root folder node, set once in the constructor.
 */
namespace FenmeBex.WorkflowMigrator
{
    internal class NodeRootFolderControl : NodeFolderControlHtml
    {
        public NodeRootFolderControl( NodeFolder node ) : base( node )
        {
            webBrowser.DocumentText = GetHtmlText( "NodeRootFolderControlText.html" );
        }
    }
}
