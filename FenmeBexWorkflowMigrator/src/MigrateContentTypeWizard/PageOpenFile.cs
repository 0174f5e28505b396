/*
 * Loads a content-type package from the chosen file when the user moves forward through the
 * wizard, and stores the package and its content types on the wizard. If the file cannot be read
 * or holds no content types, it keeps the user on the page. It builds on the base open-file page,
 * setting its own description and file filter, and runs the base page's check first.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement;
using ZipPackage = FenmeBex.WorkflowManagement.ZipPackage;

namespace FenmeBex.WorkflowMigrator.MigrateContentTypeWizard {
    public class PageOpenFile : MigrateWizard.PageOpenFile {

        public PageOpenFile() {
            InitializeComponent();
        }

        public PageOpenFile(Wizard wizard)
            : base(wizard) {

            InitializeComponent();

            Description = FenmeBex.WorkflowMigrator.Properties.Resources.StrContentTypeOpenFileDesc;
            Filter = FenmeBex.WorkflowMigrator.Properties.Resources.StrPackageContentTypeFilter;
        }

        /// <summary>
        /// Casts the base wizard to this wizard type, so a page built with any other wizard type
        /// throws here.
        /// </summary>
        public new Wizard Wizard {
            get { return (Wizard)base.Wizard; }
        }

        /// <summary>
        /// Returning false keeps the wizard on this page; moving backward skips loading entirely.
        /// </summary>
        public override bool Deactivated() {
            if (base.Deactivated() == false)
                return false;

            if (Wizard.MoveForward) {
                try {
                    var pack = new ZipPackage.Package(SelectedFile);
                    Wizard.SourcePackage = pack;

                    // SourcePackage is already set at this point, so it stays set even when an
                    // empty package refuses navigation.
                    if (pack.ContentTypes.Count() == 0)
                    {
                        MessageBox.Show(this, FenmeBex.WorkflowMigrator.Properties.Resources.StrErrorNoContentTypesInFile, Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    Wizard.Items =  pack.ContentTypes.ToArray();

                    // With more than one content type the wizard switches to multi-item settings;
                    // a single item needs no extra step.
                    if (Wizard.Items.Length > 1)
                        Wizard.ShowSettingsMulti();
                }
                catch (Exception ex) {
                    WriteLogFull(ex.ToString());
                    MessageBox.Show(this, FenmeBex.WorkflowMigrator.Properties.Resources.StrErrorNoContentTypesInFile, Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            return true;
        }


        IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
