/*
 * Shows a folder tree under one SharePoint root folder so the user can pick a target folder, or
 * create new ones beneath an existing folder, and returns the choice as a path relative to that
 * root. The constructor loads the root into the tree, starts expanding toward the requested target
 * and shows the loading panel, which is hidden again by the tree's ExpandToCompleted event or by
 * cancelling. Added folders exist only as tree nodes holding a NewFolderNodeModel; SelectedPath
 * builds their path by joining their titles onto the nearest real folder's URL. Focus changes
 * decide which buttons are enabled, and node validation rejects invalid or clashing names.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    public partial class FolderSelectDialog : System.Windows.Forms.Form
    {
        public FolderSelectDialog()
        {
            InitializeComponent();
        }

        public FolderSelectDialog(ClientContextEx context, Folder rootFolder, string targetFolder, bool enableAddFolder = true)
        {
            InitializeComponent();
            // With adding disabled, the context menu is switched off as a whole; the MouseUp
            // handler checks contextMenuNode.Enabled before showing it.
            if (!enableAddFolder)
            {
                contextMenuNode.Enabled = false;
                buttonAddFolder.Visible = false;
            }

            // Hides the loading panel once the tree reports that expansion toward the target has
            // finished.
            folderListControl1.ExpandToCompleted += (e, a) =>
            {
                panelLoading.Visible = false;
            };

            folderListControl1.SetRootFolders(context, new[] {rootFolder});
            folderListControl1.ExpandTo(targetFolder);

            panelLoading.Visible = true;
        }

        /// <summary>
        /// Returns the focused folder's path relative to the first root folder: "/" for the root
        /// itself, otherwise the remainder with outer slashes trimmed. It returns an empty string
        /// when nothing is focused or the path lies outside the root.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                TreeListNode selectedNode = folderListControl1.FocusedNode;
                if (selectedNode == null)
                    return String.Empty;
                var selectedNodeModel = selectedNode.Tag as FolderListControl.NodeModel;


                Folder folder;
                string pathBeneathFolder = String.Empty;
                // Worked example: with root "/sites/a/Docs", focusing a new node "New folder"
                // under real folder "/sites/a/Docs/X" gives "/sites/a/Docs/X/New folder", which
                // becomes "X/New folder".
                if (selectedNodeModel is FolderListControl.NewFolderNodeModel)
                {
                    var folderNode = selectedNode;  // New folders don't directly correspond to real SP Folders, so first go up from this node until a real SP Folder is found
                    var pathBuilder = new System.Text.StringBuilder();
                    // Each step prepends "/" and the title, so climbing from focused new node B to
                    // its new parent A yields "/B" and then "/A/B"; the loop relies on a real
                    // folder existing above every new node.
                    while (!(folderNode.Tag is FolderListControl.FolderNodeModel))
                    {
                        pathBuilder.Insert(0, (folderNode.Tag as FolderListControl.NodeModel).Title);
                        pathBuilder.Insert(0, "/");
                        folderNode = folderNode.ParentNode;
                    }

                    folder = (folderNode.Tag as FolderListControl.FolderNodeModel).Folder;
                    pathBeneathFolder = pathBuilder.ToString();
                }
                else if (selectedNodeModel is FolderListControl.FolderNodeModel)
                {
                    folder = (selectedNode.Tag as FolderListControl.FolderNodeModel).Folder;
                }
                else
                {
                    // Any other node model, such as a message node, has no folder behind it.
                    throw new InvalidOperationException();
                }



                // The folder URL and the root URL are unescaped the same way so that the prefix
                // test compares like text; both the prefix test and the equality test ignore case.
                string path = Decode(folder.ServerRelativeUrl) + pathBeneathFolder;
                var roots = folderListControl1.RootFolders;
                string rootPath = Decode(roots[0].ServerRelativeUrl);

                return path.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase) ? 
                    path.Equals(rootPath, StringComparison.OrdinalIgnoreCase) ?  "/" : path.Substring(rootPath.Length).Trim('/') :
                    String.Empty;
            }
            set
            {
            }
        }

        protected string Decode(string url)
        {
            return Uri.UnescapeDataString(url);
        }

        private void folderListControl1_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            var node = folderListControl1.FocusedNode;
            // A message node (loading, or a folder that could not be read) is no target folder.
            buttonOK.Enabled = folderListControl1.Selection.Count > 0 && !(node?.Tag is FolderListControl.MessageNodeModel);
            // New folders can only be added beneath a real folder or another new folder, never
            // beneath a message node or with nothing focused.
            buttonAddFolder.Enabled = node != null && (node.Tag is FolderListControl.NewFolderNodeModel || node.Tag is FolderListControl.FolderNodeModel); 
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonAddFolder_Click(object sender, EventArgs e)
        {
            var node = folderListControl1.FocusedNode;
            if (node == null)
            {
                return;
            }
            if (folderListControl1.FocusedNode.Tag is FolderListControl.MessageNodeModel)
            {
                return;
            }
            // Expanding first makes the new child visible at once.
            node.Expanded = true;

            string folderName = "New folder";

            // Sibling names are compared case-insensitively; if "New folder" is taken,
            // StringUtils.AppendNumericSuffix chooses a name not in this set.
            HashSet<string> existingNames = new HashSet<string>(node.Nodes.Cast<TreeListNode>().Select(n => n.GetDisplayText(0)), StringComparer.OrdinalIgnoreCase);
            if (existingNames.Contains(folderName))
            {
                folderName = StringUtils.AppendNumericSuffix(folderName, existingNames);
            }

            var nodeTag = new FolderListControl.NewFolderNodeModel(folderName);

            var newNode = folderListControl1.AddNode(nodeTag, node);
            // Focusing the new node and opening its editor lets the user rename it straight away;
            // the edited name is then checked in ValidateNode.
            folderListControl1.FocusedNode = newNode;
            folderListControl1.ShowEditor();
        }

        /// <summary>
        /// Checks the edited name first with SharePointUtils.IsFolderPathValid for the server's
        /// major version, then against sibling nodes backed by real folders, ignoring case; other
        /// new-folder siblings are not compared here.
        /// </summary>
        private void folderListControl1_ValidateNode(object sender, ValidateNodeEventArgs e)
        {
            string folderName = e.Node.GetDisplayText(0);
            if (!SharePointUtils.IsFolderPathValid(folderName, folderListControl1.RootFolders[0].Context.ServerLibraryVersion.Major))
            {
                e.Valid = false;
                folderListControl1.SetColumnError(folderListControl1.Columns[0], Properties.Resources.StrErrorInvalidFolderName);
            }
            else if (e.Node.ParentNode.Nodes.Cast<TreeListNode>().Where(n => n.Tag is FolderListControl.FolderNodeModel).Any(n => n.GetDisplayText(0).Equals(folderName, StringComparison.OrdinalIgnoreCase))) 
            {
                e.Valid = false;
                folderListControl1.SetColumnError(folderListControl1.Columns[0], string.Format(Properties.Resources.StrItemAlreadyExists, Properties.Resources.StrFolder, folderName));
            }
        }

        private void folderListControl1_InvalidNodeException(object sender, InvalidNodeExceptionEventArgs e)
        {
            // Suppresses the tree's own reaction to an invalid node, leaving the column error set
            // in ValidateNode as the feedback.
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.NoAction;
        }

        private void folderListControl1_MouseUp(object sender, MouseEventArgs e)
        {
            var list = sender as TreeList;
            if (contextMenuNode.Enabled)
            {
                // Only a plain right-click while the tree is not editing opens the menu, and only
                // over a cell; the clicked node is focused first so the menu items act on it.
                if ((e.Button == MouseButtons.Right) && ModifierKeys == Keys.None && list.State == TreeListState.Regular)
                {
                    Point clientPoint = list.PointToClient(MousePosition);
                    TreeListHitInfo info = list.CalcHitInfo(clientPoint);
                    if (info.HitInfoType == HitInfoType.Cell)
                    {
                        list.FocusedNode = info.Node;
                        // Only new-folder nodes can be removed, so the Remove item is hidden for
                        // real folders.
                        toolStripItemRemoveFolder.Visible = (info.Node.Tag is FolderListControl.NewFolderNodeModel);
                        contextMenuNode.Show(MousePosition);
                    }
                }
            }
        }

        private void toolStripItemAddFolder_Click(object sender, EventArgs e)
        {
            buttonAddFolder_Click(buttonAddFolder, e);
        }

        private void toolStripItemRemoveFolder_Click(object sender, EventArgs e)
        {
            if (folderListControl1.FocusedNode == null)
            {
                return;
            }
            // Real folders are never deleted here; only nodes added in this dialog are removed.
            if (folderListControl1.FocusedNode.Tag is FolderListControl.NewFolderNodeModel)
            {
                folderListControl1.DeleteNode(folderListControl1.FocusedNode);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The tree starts disabled in the designer, so cancelling the expansion also enables it to
        /// let the user work with it.
        /// </summary>
        private void buttonCancelLoading_Click(object sender, EventArgs e)
        {
            folderListControl1.CancelExpandTo();
            folderListControl1.Enabled = true;
            panelLoading.Visible = false;
        }
    }
}
