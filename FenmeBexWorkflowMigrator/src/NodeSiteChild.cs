using System.Collections.Generic;
using FenmeBex.DesktopConsole;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// A child node of a connected site (workflows, lists, subsites, terms, content types). Its
    /// workers run on pool threads with a clone of the site's client context.
    /// </summary>
    public abstract class NodeSiteChild : Node
    {
        protected NodeSiteChild(string title)
            : base(title)
        {
        }

        public abstract NodeSiteType NodeType { get; }

        public new NodeSite Parent => base.Parent as NodeSite;

        public new MigratorConsole Console => base.Console as MigratorConsole;

        public bool IsRefreshInProgress { get; set; }

        public bool IsConnected => Parent != null && Parent.IsConnected;

        public ClientContextEx ClientContext { get; private set; }

        public string Url => Parent?.Url;

        /// <summary>
        /// Marks the refresh as running; the derived node clears the flag when its worker is done.
        /// </summary>
        public virtual void RefreshData()
        {
            IsRefreshInProgress = true;
        }

        protected virtual void OnColumnVisibilityChanged(string columnName, bool isVisible)
        {
        }

        protected override void OnViewCreated()
        {
            base.OnViewCreated();
            if (View is INodeSiteColumnView columnView)
                columnView.ColumnVisibilityChanged += (s, e) => OnColumnVisibilityChanged(e.ColumnHeader.Name, e.IsVisible);
        }

        /// <summary>
        /// Throws when the site is not connected (any more).
        /// </summary>
        protected void CreateClientContext()
        {
            var context = Parent?.ClientContext;
            if (context == null)
                throw new System.InvalidOperationException("The site is not connected.");
            ClientContext = context.Clone();
        }

        protected SiteInformation GetSiteInformation()
        {
            return new SiteInformation(ClientContext);
        }

        /// <summary>
        /// True when the hidden column list changed.
        /// </summary>
        protected bool SaveColumnVisibility(List<string> hiddenColumns, string columnName, bool isVisible)
        {
            if (isVisible)
                return hiddenColumns.Remove(columnName);
            if (hiddenColumns.Contains(columnName))
                return false;
            hiddenColumns.Add(columnName);
            return true;
        }

        protected void RestoreColumnVisibility(IEnumerable<string> hiddenColumnNames)
        {
            (View as INodeSiteColumnView)?.RestoreVisibility(hiddenColumnNames);
        }
    }
}
