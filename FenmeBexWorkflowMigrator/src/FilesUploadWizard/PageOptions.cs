/*
 * Wizard page holding one option: whether files with a version suffix in their names are uploaded
 * as versions of a document. When the wizard moves forward, the checkbox is written to both the
 * wizard and its Action, checked mapping to Overwrite and unchecked to NoVersions. The hint panel
 * is enabled only while the box is checked.
 */
using System;
using System.Windows.Forms;
using FenmeBex.WorkflowManagement.Lists;

namespace FenmeBex.WorkflowMigrator.FilesUploadWizard
{
    public partial class PageOptions : PelriRia.ExchangeSearch.Controls.WizardPage
    {
        public PageOptions()
        {
            InitializeComponent();
        }

        public PageOptions(Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        public new Wizard Wizard
        {
            get { return (Wizard)base.Wizard; }
        }

        public override void Activated()
        {
            base.Activated();
        }

        public override bool Deactivated()
        {
            // Moving back stores nothing, so the previously saved choice stays as it was.
            if (Wizard.MoveForward)
            {
                this.Wizard.UploadHistory = checkUploadVersionHistory.Checked
                    ? UploadDocumentHistoryOption.Overwrite
                    : UploadDocumentHistoryOption.NoVersions;
                this.Wizard.Action.UploadHistory = this.Wizard.UploadHistory;
            }

            return base.Deactivated();
        }

        public override bool IsDataValid
        {
            get
            {
                return base.IsDataValid;
            }
        }

        private void checkUploadVersionHistory_CheckedChanged(object sender, EventArgs e)
        {
            panelUploadVersionHistory.Enabled = checkUploadVersionHistory.Checked;
        }
    }
}
