/*
 * Wizard page that collects the folder where downloaded files are saved and how existing files are
 * handled. Activated copies the wizard's TargetFolder into the text box. Deactivated writes the
 * text and the checked radio button back to the wizard, and blocks moving forward when the folder
 * does not exist. IsDataValid rejects an empty folder, and each text change asks the page to
 * revalidate. The browse button starts a folder dialog from the text box or the saved config
 * value, and saves any chosen folder to the config.
 */
using System;
using System.Windows.Forms;
using PelriRia.ExchangeSearch.Controls;

namespace FenmeBex.WorkflowMigrator.FilesDownloadWizard
{
    public class PageTargetFolder : WizardPage
    {
        public PageTargetFolder()
        {
            this.InitializeComponent();
        }

        public PageTargetFolder(Wizard wizard)
            : base(wizard)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Hides the base property with the download wizard type; the cast throws
        /// InvalidCastException if the page was attached to a different wizard class.
        /// </summary>
        public new Wizard Wizard => (Wizard)base.Wizard;

        public override void Activated()
        {
            this.textFoldername.Text = this.Wizard.TargetFolder;
            base.Activated();
        }

        public override bool Deactivated()
        {
            // Values are written back on every departure, including moving backwards, so they
            // survive a return to this page.
            this.Wizard.TargetFolder = this.textFoldername.Text;
            if (this.radioOverwrite.Checked)
            {
                this.Wizard.OverwriteAction = FenmeBex.WorkflowManagement.MigrationItemAlreadyExists.Overwrite;
            }
            else if (this.radioOverwriteNew.Checked)
            {
                this.Wizard.OverwriteAction = FenmeBex.WorkflowManagement.MigrationItemAlreadyExists.OverwriteNew;
            }
            else if (this.radioRename.Checked)
            {
                this.Wizard.OverwriteAction = FenmeBex.WorkflowManagement.MigrationItemAlreadyExists.Rename;
            }
            else
            {
                // Reached when radioSkip is checked or when no radio button is checked; the
                // designer checks radioOverwrite at start, so Overwrite is the initial choice.
                this.Wizard.OverwriteAction = FenmeBex.WorkflowManagement.MigrationItemAlreadyExists.Ignore;
            }
            if (this.Wizard.MoveForward)
            {
                // The existence check runs only when moving forward; returning false keeps the
                // wizard on this page with focus on the folder box.
                if (!System.IO.Directory.Exists(this.Wizard.TargetFolder))
                {
                    System.Windows.Forms.MessageBox.Show(this, FenmeBex.WorkflowMigrator.Properties.Resources.StrErrorFolderNotExist, this.Title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.textFoldername.Focus();
                    return false;
                }
            }
            return base.Deactivated();
        }

        public override bool IsDataValid
        {
            get
            {
                // An empty folder name makes the page invalid whatever the base checks say; a
                // non-empty but nonexistent path still passes here and is caught in Deactivated.
                if (string.IsNullOrEmpty(this.textFoldername.Text))
                {
                    return false;
                }
                return base.IsDataValid;
            }
        }

        private void buttonBrowseFile_Click(object sender, EventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.SelectedPath = this.textFoldername.Text;
                dialog.Description = this.labelFilePathHeader.Text;
                // With an empty text box, the dialog starts at the last folder saved in the
                // config.
                if (string.IsNullOrEmpty(dialog.SelectedPath))
                {
                    dialog.SelectedPath = Config.MigratorConfig.Default.FilesDownloadWizardTargetFolder;
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.textFoldername.Text = dialog.SelectedPath;
                    // Only a confirmed choice is saved, so a cancelled dialog leaves both the text
                    // box and the config unchanged.
                    FenmeBex.WorkflowMigrator.Config.MigratorConfig.Default.FilesDownloadWizardTargetFolder = dialog.SelectedPath;
                    FenmeBex.WorkflowMigrator.Config.MigratorConfig.Default.Save();
                }
            }
        }

        private void textFoldername_TextChanged(object sender, EventArgs e)
        {
            this.ValidatePage();
        }

        #region Designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button buttonBrowseFile;
        private System.Windows.Forms.Label labelFilePathHeader;
        private System.Windows.Forms.TextBox textFoldername;
        private System.Windows.Forms.GroupBox groupBoxExisting;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton radioOverwrite;
        private System.Windows.Forms.RadioButton radioOverwriteNew;
        private System.Windows.Forms.RadioButton radioSkip;
        private System.Windows.Forms.RadioButton radioRename;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonBrowseFile = new System.Windows.Forms.Button();
            this.labelFilePathHeader = new System.Windows.Forms.Label();
            this.textFoldername = new System.Windows.Forms.TextBox();
            this.groupBoxExisting = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.radioOverwrite = new System.Windows.Forms.RadioButton();
            this.radioOverwriteNew = new System.Windows.Forms.RadioButton();
            this.radioSkip = new System.Windows.Forms.RadioButton();
            this.radioRename = new System.Windows.Forms.RadioButton();
            this.groupBoxExisting.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonBrowseFile
            // 
            this.buttonBrowseFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseFile.Location = new System.Drawing.Point(418, 19);
            this.buttonBrowseFile.Name = "buttonBrowseFile";
            this.buttonBrowseFile.Size = new System.Drawing.Size(29, 22);
            this.buttonBrowseFile.TabIndex = 5;
            this.buttonBrowseFile.Text = "...";
            this.buttonBrowseFile.UseVisualStyleBackColor = true;
            this.buttonBrowseFile.Click += new System.EventHandler(this.buttonBrowseFile_Click);
            // 
            // labelFilePathHeader
            // 
            this.labelFilePathHeader.AutoSize = true;
            this.labelFilePathHeader.Location = new System.Drawing.Point(14, 4);
            this.labelFilePathHeader.Name = "labelFilePathHeader";
            this.labelFilePathHeader.Size = new System.Drawing.Size(98, 13);
            this.labelFilePathHeader.TabIndex = 4;
            this.labelFilePathHeader.Text = "Folder to save files:";
            // 
            // textFoldername
            // 
            this.textFoldername.Location = new System.Drawing.Point(17, 20);
            this.textFoldername.Name = "textFoldername";
            this.textFoldername.Size = new System.Drawing.Size(395, 20);
            this.textFoldername.TabIndex = 3;
            this.textFoldername.TextChanged += new System.EventHandler(this.textFoldername_TextChanged);
            // 
            // groupBoxExisting
            // 
            this.groupBoxExisting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxExisting.Controls.Add(this.label3);
            this.groupBoxExisting.Controls.Add(this.radioOverwrite);
            this.groupBoxExisting.Controls.Add(this.radioOverwriteNew);
            this.groupBoxExisting.Controls.Add(this.radioSkip);
            this.groupBoxExisting.Controls.Add(this.radioRename);
            this.groupBoxExisting.Location = new System.Drawing.Point(14, 47);
            this.groupBoxExisting.Name = "groupBoxExisting";
            this.groupBoxExisting.Size = new System.Drawing.Size(436, 111);
            this.groupBoxExisting.TabIndex = 8;
            this.groupBoxExisting.TabStop = false;
            this.groupBoxExisting.Text = "File Overwrite Options";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(7, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(116, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "If the file already exists:";
            // 
            // radioOverwrite
            // 
            this.radioOverwrite.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.radioOverwrite.AutoEllipsis = true;
            this.radioOverwrite.Checked = true;
            this.radioOverwrite.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioOverwrite.Location = new System.Drawing.Point(138, 22);
            this.radioOverwrite.Name = "radioOverwrite";
            this.radioOverwrite.Size = new System.Drawing.Size(292, 18);
            this.radioOverwrite.TabIndex = 3;
            this.radioOverwrite.TabStop = true;
            this.radioOverwrite.Text = "Overwrite the existing file";
            this.radioOverwrite.UseVisualStyleBackColor = true;
            // 
            // radioOverwriteNew
            // 
            this.radioOverwriteNew.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.radioOverwriteNew.AutoEllipsis = true;
            this.radioOverwriteNew.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioOverwriteNew.Location = new System.Drawing.Point(138, 44);
            this.radioOverwriteNew.Name = "radioOverwriteNew";
            this.radioOverwriteNew.Size = new System.Drawing.Size(292, 18);
            this.radioOverwriteNew.TabIndex = 5;
            this.radioOverwriteNew.Text = "Overwrite the existing file only if the copied file is newer";
            this.radioOverwriteNew.UseVisualStyleBackColor = true;
            // 
            // radioSkip
            // 
            this.radioSkip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.radioSkip.AutoEllipsis = true;
            this.radioSkip.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioSkip.Location = new System.Drawing.Point(138, 88);
            this.radioSkip.Name = "radioSkip";
            this.radioSkip.Size = new System.Drawing.Size(292, 20);
            this.radioSkip.TabIndex = 5;
            this.radioSkip.Text = "Do not copy the file";
            this.radioSkip.UseVisualStyleBackColor = true;
            // 
            // radioRename
            // 
            this.radioRename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.radioRename.AutoEllipsis = true;
            this.radioRename.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioRename.Location = new System.Drawing.Point(138, 66);
            this.radioRename.Name = "radioRename";
            this.radioRename.Size = new System.Drawing.Size(292, 18);
            this.radioRename.TabIndex = 4;
            this.radioRename.Text = "Automatically rename the copied file";
            this.radioRename.UseVisualStyleBackColor = true;
            // 
            // PageTargetFolder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxExisting);
            this.Controls.Add(this.buttonBrowseFile);
            this.Controls.Add(this.labelFilePathHeader);
            this.Controls.Add(this.textFoldername);
            this.Description = "Select the folder where the files will be saved.";
            this.Name = "PageTargetFolder";
            this.Title = "Target Folder";
            this.groupBoxExisting.ResumeLayout(false);
            this.groupBoxExisting.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
