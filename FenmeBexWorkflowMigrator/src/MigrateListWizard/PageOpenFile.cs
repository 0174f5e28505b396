/*
 * A wizard page that, when the user moves forward, opens the selected zip package and loads its
 * lists and term sets into the shared wizard state. Leaving the page is refused when the base
 * check fails, the package has no lists, or loading throws. Packages with several lists also
 * switch the wizard to its multi-list settings.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.MigrateListWizard
{
    public class PageOpenFile : MigrateWizard.PageOpenFile
    {
        private System.ComponentModel.IContainer components;

        public PageOpenFile()
        {
            InitializeComponent();
        }

        public PageOpenFile(Wizard wizard) : base(wizard)
        {
            this.InitializeComponent();

            Description = Properties.Resources.StrListOpenFileDesc;
            Filter = Properties.Resources.StrPackageListFilter;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the base wizard is not this namespace's Wizard
        /// type.
        /// </summary>
        public new Wizard Wizard => (Wizard)base.Wizard;

        public override bool Deactivated()
        {
            if (!base.Deactivated()) return false;
            // Moving backwards skips loading entirely and always lets the page close.
            if (Wizard.MoveForward)
            {
                try
                {
                    var package = new FenmeBex.WorkflowManagement.ZipPackage.Package(SelectedFile);
                    // Assigned before the empty check, so the package stays on the wizard even
                    // when the page refuses to leave.
                    Wizard.SourcePackage = package;
                    if (package.Lists.Count == 0)
                    {
                        MessageBox.Show(this, Properties.Resources.StrErrorNoListsInFile, Properties.Resources.StrUploadListButton, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    // Each ToArray builds a separate array, so later narrowing of ListItems leaves
                    // AllLists intact.
                    Wizard.ListItems = package.Lists.ToArray();
                    Wizard.AllLists = package.Lists.ToArray(); //also keep a record of ALL lists in this export file for cross-list migration
                    Wizard.AllTermSets = package.Terms.OfType<WorkflowManagement.Taxonomy.TermSet>();
                    if (Wizard.ListItems.Length > 1) Wizard.ShowSettingsMulti();
                }
                catch (Exception ex)
                {
                    // The full exception text goes only to the log; the user sees a generic
                    // message.
                    WriteLogFull(ex.ToString());
                    MessageBox.Show(this, Properties.Resources.StrErrorLoadingLists, Properties.Resources.StrUploadListButton, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
