using System.Drawing;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    partial class PageTargetList
    {
        /// <summary>
        /// The designed texts and bounds of the page's controls, applied by InitializeComponent by
        /// the controls' names.
        /// </summary>
        private sealed class Layout
        {
            private const AnchorStyles TopLeftRight = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            public void ApplyResources(Control control, string name)
            {
                switch (name)
                {
                    case "$this":
                        var page = (PageTargetList)control;
                        page.Title = "Target Library";
                        page.Description = "Choose the document library to upload the files to.";
                        page.Size = new Size(470, 380);
                        break;
                    case "panel": Set(control, null, 0, 0, 470, 352, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right); break;
                    case "panelRefreshStatus": Set(control, null, 0, 352, 470, 28, AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right); break;
                    case "labelRefreshingLists": Set(control, "Reading the document libraries of the site...", 3, 2, 461, 22, TopLeftRight); break;
                    case "groupBoxDocumentLibrary": Set(control, "Document library", 3, 3, 464, 128, TopLeftRight); break;
                    case "radioUseExisting": Set(control, "Upload to an existing document library", 10, 20, 440, 20); break;
                    case "panelUseExisting": Set(control, null, 26, 42, 430, 28, TopLeftRight); break;
                    case "labelExistingDocumentLibrary": Set(control, "Document library:", 0, 6, 112, 18); break;
                    case "comboExisting": Set(control, null, 115, 3, 310, 21, TopLeftRight); break;
                    case "radioCreateNew": Set(control, "Create a new document library", 10, 72, 440, 20); break;
                    case "panelCreateNew": Set(control, null, 26, 94, 430, 28, TopLeftRight); control.Enabled = false; break;
                    case "labelTitle": Set(control, "Title:", 0, 6, 112, 18); break;
                    case "textTitle": Set(control, null, 115, 3, 310, 20, TopLeftRight); break;
                    case "groupBoxExisting": Set(control, "Files that already exist", 3, 135, 464, 128, TopLeftRight); break;
                    case "label3": Set(control, "When a file already exists in the library:", 10, 20, 440, 18); break;
                    case "radioOverwrite": Set(control, "Overwrite", 20, 40, 420, 20); break;
                    case "radioOverwriteNew": Set(control, "Overwrite if the file is newer", 20, 60, 420, 20); break;
                    case "radioSkip": Set(control, "Skip", 20, 80, 420, 20); break;
                    case "radioRename": Set(control, "Rename", 20, 100, 420, 20); break;
                    case "checkGroupBox": Set(control, "Upload into a folder of the library", 3, 270, 464, 58, TopLeftRight); break;
                    case "labelTargetFolderPath": Set(control, "Folder:", 10, 28, 52, 18); break;
                    case "textTargetFolderPath": Set(control, null, 65, 25, 300, 20, TopLeftRight); break;
                    case "buttonBrowseTargetFolderPath": Set(control, "Browse...", 371, 23, 85, 24, AnchorStyles.Top | AnchorStyles.Right); break;
                }
            }

            private static void Set(Control control, string text, int x, int y, int width, int height, AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left)
            {
                if (text != null)
                    control.Text = text;
                control.SetBounds(x, y, width, height);
                control.Anchor = anchor;
            }
        }
    }
}
