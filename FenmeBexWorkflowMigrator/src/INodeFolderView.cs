/*
 * Node view for a folder node that can reload its data.
 */
namespace FenmeBex.WorkflowMigrator
{
    interface INodeFolderView : DesktopConsole.INodeView
    {
        void RefreshData();
    }
}
