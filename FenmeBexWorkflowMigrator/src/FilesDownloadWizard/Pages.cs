/*
 * Two pages of the file-download wizard. The source page lets the user keep all files or pick
 * folders in a folder dialog opened on the root folders of the wizard's source lists. It blocks
 * moving on while the folder option is chosen with nothing picked. The options page stores which
 * file versions to save in the wizard and then asks the wizard to build its save actions, but only
 * when moving forward.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement.Lists;
using PelriRia.ExchangeSearch.Controls;

namespace FenmeBex.WorkflowMigrator.FilesDownloadWizard
{
    /// <summary>
    /// All files of the libraries, or only the folders chosen in the folder dialog.
    /// </summary>
    public class PageSourceList : WizardPage
    {
        private readonly RadioButton radioAll = new RadioButton { Text = "All files and folders", Checked = true, AutoSize = true, Location = new Point(17, 10) };
        private readonly RadioButton radioFolders = new RadioButton { Text = "Only the selected folders:", AutoSize = true, Location = new Point(17, 36) };
        private readonly TextBox textFolders = new TextBox { ReadOnly = true, Multiline = true, ScrollBars = ScrollBars.Vertical };
        private readonly Button buttonBrowse = new Button { Text = "Select..." };
        /// <summary>
        /// Last folder selection. It is kept when the user switches back to all files, so it
        /// reappears if the folder option is chosen again.
        /// </summary>
        private string[] folders = new string[0];

        public PageSourceList(Wizard wizard)
            : base(wizard)
        {
            Title = Properties.Resources.StrDownloadFilesButton;
            Description = "Choose the files to save.";
            textFolders.SetBounds(37, 62, 320, 200);
            buttonBrowse.SetBounds(363, 61, 80, 23);
            radioFolders.CheckedChanged += (s, e) =>
            {
                textFolders.Enabled = buttonBrowse.Enabled = radioFolders.Checked;
                // Revalidates because switching options changes whether the page may move on.
                ValidatePage();
            };
            buttonBrowse.Click += (s, e) => SelectFolders();
            // Folder controls start disabled to match the default all-files choice.
            textFolders.Enabled = buttonBrowse.Enabled = false;
            Controls.AddRange(new Control[] { radioAll, radioFolders, textFolders, buttonBrowse });
        }

        public new Wizard Wizard => (Wizard)base.Wizard;

        /// <summary>
        /// Library-relative folder paths, each prefixed with the library title when there are
        /// several libraries; none for all files.
        /// </summary>
        public IEnumerable<string> SourceFolderUrls => radioFolders.Checked ? folders : new string[0];

        public override bool IsDataValid => radioAll.Checked || folders.Length > 0;

        private void SelectFolders()
        {
            var context = Wizard.Context;
            // One root folder per source list, looked up by list id in the wizard's client
            // context.
            var rootFolders = Wizard.SourceLists.Select(l => context.Web.Lists.GetById(l.Id).RootFolder).ToArray();
            using (var dialog = new FolderSelectDialog(context, rootFolders))
            {
                // Reopening the dialog restores the previous selection.
                if (folders.Length > 0)
                    dialog.SelectedFolders = folders;
                // Cancelling leaves the earlier selection and its text unchanged.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                folders = dialog.SelectedFolders.ToArray();
            }
            textFolders.Text = string.Join(Environment.NewLine, folders);
            ValidatePage();
        }
    }

    /// <summary>
    /// Which versions of each file are saved; moving on builds the save actions.
    /// </summary>
    public class PageOptions : WizardPage
    {
        private readonly RadioButton radioCurrent = new RadioButton { Text = "Current version only", Checked = true, AutoSize = true, Location = new Point(17, 10) };
        private readonly RadioButton radioAll = new RadioButton { Text = "All versions", AutoSize = true, Location = new Point(17, 36) };
        private readonly RadioButton radioMajor = new RadioButton { Text = "Major versions only", AutoSize = true, Location = new Point(17, 62) };

        public PageOptions(Wizard wizard)
            : base(wizard)
        {
            Title = "Options";
            Description = "Choose the versions of the files to save.";
            Controls.AddRange(new Control[] { radioCurrent, radioAll, radioMajor });
        }

        public new Wizard Wizard => (Wizard)base.Wizard;

        public override bool Deactivated()
        {
            // Going back leaves the choice unapplied. Only a forward move stores the option and
            // builds the save actions, with SaveHistory assigned before CreateSaveActions runs.
            if (Wizard.MoveForward)
            {
                // When neither all nor major versions is checked, the option falls back to the
                // current version only.
                Wizard.SaveHistory = radioAll.Checked ? SaveDocumentHistoryOption.AllVersions
                    : radioMajor.Checked ? SaveDocumentHistoryOption.MajorVersions : SaveDocumentHistoryOption.CurrentVersionOnly;
                Wizard.CreateSaveActions();
            }
            return base.Deactivated();
        }
    }
}
