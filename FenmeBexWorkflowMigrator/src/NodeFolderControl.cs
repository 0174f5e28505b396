/*
 * Renders a folder's HTML page listing each child site with its title, SharePoint title and
 * version, user and URL. The template is read once in the constructor, and RefreshData fills its
 * placeholders on each call. Web links clicked in the page open outside the embedded browser.
 */
using System;
using System.Net;
using System.Text;
using FenmeBex.DesktopConsole;
using FenmeBex.WorkflowMigrator.Html;

namespace FenmeBex.WorkflowMigrator
{
    internal class NodeFolderControl : NodeFolderControlHtml
    {
        private readonly string _html;

        public NodeFolderControl( NodeFolder node ) : base( node )
        {
            _html = GetHtmlText( "NodeFolderControl.html" );

            webBrowser.Navigating += ( s, a ) =>
                {
                    // Any URL starting with http, including https, is cancelled here and handed to
                    // the system opener instead.
                    if( a.Url.ToString().StartsWith( "http" ) )
                    {
                        a.Cancel = true;
                        Interop.OpenUrl( Handle, a.Url.ToString() );
                    }
                };
        }

        public override void RefreshData()
        {
            {
                string html = _html;
                html = html.Replace( "%foldername%", WebUtility.HtmlEncode( Node.Title ) );
                html = ReplaceTableBody( html );

                webBrowser.DocumentText = html;
            }
        }

        string ReplaceTableBody( string html )
        {
            StringBuilder sb = new StringBuilder();

            // Only child nodes that are NodeSite become rows; all others are skipped.
            foreach( Node childNode in Node.Nodes )
            {
                NodeSite childNodeSite = childNode as NodeSite;
                if( childNodeSite != null )
                {
                    AddRow( sb, childNodeSite );
                }
            }

            return html.Replace( "%tablebody%", sb.ToString() );
        }

        static void AddRow( StringBuilder sb, NodeSite site )
        {
            // Site information is created on first use and kept on the site for later refreshes.
            if( site.SiteInformation == null )
            {
                site.SiteInformation = new SiteInformation( site.Url );
            }

            // The user name falls back from the site information, to the site's own Username, to
            // the current Windows user name.
            string username = site.SiteInformation.Username;
            if( string.IsNullOrEmpty( username ) )
            {
                username = site.Username;
            }
            if( string.IsNullOrEmpty( username ) )
            {
                username = Environment.UserName;
            }

            sb.AppendLine( "<tr>" );
            // Every value is HTML-encoded before it is inserted into the row.
            sb.AppendColumn( WebUtility.HtmlEncode( site.Title ) );
            sb.AppendColumn( WebUtility.HtmlEncode( site.SiteInformation.Title ) );
            sb.AppendColumn( WebUtility.HtmlEncode( site.SiteInformation.SharePointVersion ) );
            sb.AppendColumn( WebUtility.HtmlEncode( username ) );
            sb.AppendColumn( string.Format( @"<a href=""{0}"">{0}</a>", WebUtility.HtmlEncode( site.Url ) ) );

            sb.AppendLine( "</tr>" );
        }
    }
}
