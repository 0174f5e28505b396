/*
 * Tree node for a folder. It shows the root-folder page when created as root and the folder page
 * otherwise. It shows the console's folder ribbon panel only while it is active and has a parent.
 */
using FenmeBex.DesktopConsole;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.Shared.Extensions;
using FenmeBex.WorkflowMigrator.Common.Workflow.Exporter;

namespace FenmeBex.WorkflowMigrator
{
    internal class NodeFolder : Node
    {
        public NodeFolder(string title, bool isRootFolder = false)
            : base(title)
        {
            IconIndex = (int)TreeIconIndex.NodeFolder;

            if (isRootFolder)
            {
                View = new NodeRootFolderControl(this);
            }
            else
            {
                View = new NodeFolderControl(this);
            }
        }

        INodeFolderView View
        {
            get { return (INodeFolderView)base.View; }
            set { base.View = value; }
        }

        public new MigratorConsole Console
        {
            get { return base.Console as MigratorConsole; }
        }

        public override void OnActivated()
        {
            base.OnActivated();
            Console.PanelFolder.Visible = Parent != null;

            View.RefreshData();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Hides the panel within one suspended ribbon update.
            Console.Ribbon.SuspendUpdating();
            Console.PanelFolder.Visible = false;
            Console.Ribbon.ResumeUpdating(false);
        }

        protected override int Compare(Node other)
        {
            // Folders sort ahead of site nodes; every other pairing uses the base order.
            if (other is NodeSite) return -1;
            return base.Compare(other);
        }
    }
}
