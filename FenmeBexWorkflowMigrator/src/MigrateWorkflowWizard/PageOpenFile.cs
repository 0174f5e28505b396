/*
 * Loads the chosen file as a workflow package when the user moves forward from this page, and
 * keeps them on the page if loading fails or the contents are unusable. An accepted package and
 * its workflows are stored on the wizard, and more than one workflow switches the wizard to its
 * multi-workflow settings.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using FenmeBex.WorkflowMigrator.Properties;
using FenmeBex.WorkflowManagement.Workflows;

namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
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
            InitializeComponent();
            this.Description = Resources.StrWorkflowOpenFileDesc;
            this.Filter = Resources.StrPackageWorkflowFilter;
        }

        /// <summary>
        /// Casts the base wizard to this namespace's Wizard, so any other wizard type throws
        /// InvalidCastException here.
        /// </summary>
        public new Wizard Wizard
        {
            get { return (Wizard)base.Wizard; }
        }

        public override bool Deactivated()
        {
            if (!base.Deactivated()) return false;
            // Going back skips loading and always allows leaving.
            if (Wizard.MoveForward)
            {
                try
                {
                    var package = new FenmeBex.WorkflowManagement.ZipPackage.Package(SelectedFile);
                    // This is assigned before validation, so it stays set even when the page
                    // refuses to advance.
                    Wizard.SourcePackage = package;
                    // Each list is checked only against its own first item, so the two lists may
                    // hold different types. Any on an empty list is false, so an empty list never
                    // reaches index 0.
                    if (package.Workflows.Count + package.Workflows13.Count == 0
                        || package.Workflows.Any(w => w.WorkflowType != package.Workflows[0].WorkflowType)
                        || package.Workflows13.Any(w => w.WorkflowType != package.Workflows13[0].WorkflowType))
                    {
                        MessageBox.Show(this, 
                            Resources.StrErrorNoWorkflowsInFile,
                            Resources.StrUploadWorkflowButton, 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Information);
                        return false;
                    }
                    // Union drops items that compare equal by default equality.
                    Wizard.Workflows = package.Workflows.Cast<WorkflowItemBase>().Union(package.Workflows13.Cast<WorkflowItemBase>()).ToArray();
                    if (Wizard.Workflows.Length > 1)
                        Wizard.ShowSettingsMulti();
                }
                catch (Exception ex)
                {
                    // Full exception text goes to the log, and returning false keeps the user on
                    // this page.
                    WriteLogFull(ex.ToString());
                    MessageBox.Show(this, Resources.StrErrorLoadingWorkflows,
                        Resources.StrUploadWorkflowButton, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
