/*
 * Shows the folders under one or more SharePoint root folders as a checkable tree and returns the
 * checked ones as paths relative to those roots. The constructor loads the roots into the tree.
 * Assigning SelectedFolders asks the tree to expand to the given paths while a loading panel is
 * shown, and the ExpandToCompleted handler hides that panel again. Check changes spread to
 * ancestors and descendants, and each change recomputes whether OK may be pressed. Reading
 * SelectedFolders walks the tree and keeps only the topmost checked node of each branch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using System.Security.Authentication;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using Microsoft.SharePoint.Client;
using FenmeBex.WorkflowMigrator.FilesUploadWizard;

namespace FenmeBex.WorkflowMigrator.FilesDownloadWizard
{
    public partial class FolderSelectDialog : Form
    {
        #region Public members

        /// <summary>
        /// This constructor only builds the controls: Context stays null and no folders are loaded.
        /// </summary>
        public FolderSelectDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws ArgumentNullException when context is null. The length of rootFolders later
        /// decides whether SelectedFolders puts root names in front of paths.
        /// </summary>
        public FolderSelectDialog(
            ClientContextEx context,
            Folder[] rootFolders
            )
        {
            InitializeComponent();


            // remember context
            Context = context ?? throw new ArgumentNullException(nameof(context));

            

            // init dialog
            folderList.ExpandToCompleted += (e, a) =>
            {
                // Runs when a background ExpandTo finishes. It hides the panel shown by the
                // SelectedFolders setter and recomputes OK from the nodes that are now checked.
                panelLoading.Visible = false;
                EnableButtons();
            };
            folderList.IsCheckRootNodes = true;
            folderList.SetRootFolders(
                context,
                rootFolders
                );
            // force keeps OK enabled right after loading, even though no node is checked yet.
            EnableButtons(force: true);
        }

        #endregion
        #region UI event handlers
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so that the caller of ShowDialog sees OK.
            DialogResult = DialogResult.OK;

            Close();
        }

        #endregion

        #region Private members

        /// <summary>
        /// Tree operation that tells whether any node is checked. Execute does no work, and all the
        /// logic sits in the iteration test.
        /// </summary>
        private class HasAnyFolderOperation : TreeListOperation
        {
            #region Public members

            public bool HasChecked { get; private set; }

            #endregion

            #region Operation overrides

            public override bool CanContinueIteration(TreeListNode node)
            {
                // Returning false ends the walk, so no node after the first checked one is
                // visited.
                if (node.Checked || HasChecked)
                {
                    HasChecked = true;

                    return false;
                }

                return true;
            }

            public override void Execute(TreeListNode node)
            {
            }

            #endregion
        }

        private void EnableButtons(bool force = false)
        {
            var op = new HasAnyFolderOperation();

            folderList.NodesIterator.DoOperation(op);

            buttonOK.Enabled = op.HasChecked || force;
        }

        private void folderList_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
        }

        private void folderList_AfterCheckNode(object sender, NodeEventArgs e)
        {
            try
            {
                // Batches the Checked changes below into one update. The finally block releases
                // the update lock even if a change throws.
                folderList.BeginUpdate();

                if (e.Node.Checked)
                {
                    // Checking a node also checks the nodes under it.
                    folderList.NodesIterator.DoLocalOperation(
                        n => { if (!n.Checked) n.Checked = true; },
                        e.Node.Nodes
                        );
                }
                else
                {
                    // Every ancestor up to the root is unchecked, whatever the option checkbox
                    // says.
                    for (var parentNode = e.Node.ParentNode; parentNode != null; parentNode = parentNode.ParentNode)
                    {
                        parentNode.Checked = false;
                    }

                    // Child nodes are cleared only when this option is on. Otherwise they stay
                    // checked and are reported on their own.
                    if (checkUncheckChildren.Checked)
                    {
                        folderList.NodesIterator.DoLocalOperation(
                            n => { if (n.Checked) n.Checked = false; },
                            e.Node.Nodes
                            );
                    }
                }
            }
            finally
            {
                folderList.EndUpdate();
            }

            EnableButtons();
        }

        public IEnumerable<string> SelectedFolders
        {
            get
            {
                var rootFolders = folderList.RootFolders;
                var op = new GetCheckedFoldersOperation();
                folderList.NodesIterator.DoOperation(op);

                // Entries that differ only in case collapse to one, and sorting ignores case the
                // same way.
                var checkedFolders = op.CheckedFolders
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase);

                var result = new List<string>();
                foreach (var folderUrl in checkedFolders)
                {
                    var relativeUrl = folderUrl;

                    foreach (var rootFolder in rootFolders)
                    {
                        // The root itself or a folder below it, so "/sites/a/Docs2/X" is not taken
                        // for a folder of "/sites/a/Docs".
                        if (relativeUrl.Equals(rootFolder.ServerRelativeUrl, StringComparison.OrdinalIgnoreCase) || relativeUrl.StartsWith(rootFolder.ServerRelativeUrl + "/", StringComparison.OrdinalIgnoreCase))
                        {
                            // Example: root /sites/a/Docs with folder /sites/a/Docs/X/Y gives X/Y,
                            // or Docs/X/Y when there is more than one root. The root itself gives
                            // an empty string, or Docs/ with several roots.
                            relativeUrl = relativeUrl.Substring(rootFolder.ServerRelativeUrl.Length).Trim('/');
                            if (rootFolders.Length > 1)
                            {
                                relativeUrl = rootFolder.Name + "/" + relativeUrl;
                            }
                        }
                    }

                    // A checked root, when there is only one root folder, maps to /.
                    if (string.IsNullOrEmpty(relativeUrl)) relativeUrl = "/";

                    result.Add(relativeUrl);
                }

                return result;
            }
            set
            {
                // Paths are joined with ';' for ExpandTo. The panel stays visible until
                // ExpandToCompleted fires or loading is cancelled.
                folderList.ExpandTo(String.Join(";", value));
                            
                panelLoading.Visible = true;
            }
        }

        /// <summary>
        /// Collects the server-relative URLs of checked nodes. It does not descend below a checked
        /// node, so only the topmost checked folder of each branch is returned.
        /// </summary>
        private class GetCheckedFoldersOperation : TreeListOperation
        {
            #region Operation overrides

            public List<string> CheckedFolders = new List<string>();

            public override bool NeedsFullIteration
            {
                get { return true; }
            }

            public override bool NeedsVisitChildren(TreeListNode node)
            {
                // do not go deeper for checked parents
                if (node.Checked)
                {
                    return false;
                }

                return base.NeedsVisitChildren(node);
            }

            public override void Execute(TreeListNode node)
            {
                if (node.Checked)
                {
                    var model = node.Tag as FolderListControl.FolderNodeModel;
                    // Nodes whose Tag holds no folder model are skipped.
                    if (model == null) return;

                    CheckedFolders.Add(model.Folder.ServerRelativeUrl);
                }
            }

            #endregion
        }

        public ClientContextEx Context { get; }

        #endregion

        private void buttonCancelLoading_Click(object sender, EventArgs e)
        {
            // Stops the pending ExpandTo started by the SelectedFolders setter and hides its
            // panel. OK is not recomputed here.
            folderList.CancelExpandTo();
            panelLoading.Visible = false;
        }
    }
}
