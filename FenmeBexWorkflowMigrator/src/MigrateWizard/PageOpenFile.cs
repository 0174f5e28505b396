/*
 * Wizard page where the user types or browses to an existing file. Activation loads Wizard.Source
 * into the text box, and leaving the page writes the text back to it. The page is valid only while
 * the text is not blank, and each text change re-runs validation.
 */
using FenmeBex.WorkflowMigrator.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.MigrateWizard
{
	public class PageOpenFile : PageBase
	{
		private IContainer components;
		private TextBox textFilename;
		private Label labelFilePathHeader;
		private Button buttonBrowseFile;
		private OpenFileDialog openFileDialog;

		public PageOpenFile()
		{
			InitializeComponent();
		}

		public PageOpenFile(Wizard wizard)
			: base(wizard)
		{
			InitializeComponent();
		}

		public string Filter { get { return openFileDialog.Filter; } set { openFileDialog.Filter = value; } }
		public string SelectedFile { get { return textFilename.Text; } set { textFilename.Text = value; } }

		public override void Activated()
		{
			SelectedFile = Wizard.Source;
			base.Activated();
		}

		public override bool Deactivated()
		{
			// The file's existence is checked only when moving forward, so going back stores even
			// a missing path. A missing path keeps the user on the page with focus in the text
			// box.
			if (Wizard.MoveForward)
			{
				if (!File.Exists(SelectedFile))
				{
					MessageBox.Show(this, Resources.StrErrorFileNotExist, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
					textFilename.Focus();
					return false;
				}
			}

			Wizard.Source = SelectedFile;
			return base.Deactivated();
		}

		public override bool IsDataValid
		{
			get
			{
				if (String.IsNullOrWhiteSpace(textFilename.Text))
					return false;

				return base.IsDataValid;
			}
		}

		private void buttonBrowseFile_Click(object sender, EventArgs e)
		{
			// Seeds the browse dialog with the current text so it starts from the typed file.
			openFileDialog.FileName = textFilename.Text;
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				textFilename.Text = openFileDialog.FileName;
			}
		}

		private void textFilename_TextChanged(object sender, EventArgs e)
		{
			ValidatePage();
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
			textFilename = new TextBox();
			labelFilePathHeader = new Label();
			buttonBrowseFile = new Button();
			openFileDialog = new OpenFileDialog();
			SuspendLayout();
			// 
			// textFilename
			// 
			textFilename.Location = new Point(17, 20);
			textFilename.Name = "textFilename";
			textFilename.Size = new Size(395, 20);
			textFilename.TabIndex = 0;
			textFilename.TextChanged += new EventHandler(textFilename_TextChanged);
			// 
			// labelFilePathHeader
			// 
			labelFilePathHeader.AutoSize = true;
			labelFilePathHeader.Location = new Point(14, 4);
			labelFilePathHeader.Name = "labelFilePathHeader";
			labelFilePathHeader.Size = new Size(52, 13);
			labelFilePathHeader.TabIndex = 1;
			labelFilePathHeader.Text = "Filename:";
			// 
			// buttonBrowseFile
			// 
			buttonBrowseFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonBrowseFile.Location = new Point(418, 19);
			buttonBrowseFile.Name = "buttonBrowseFile";
			buttonBrowseFile.Size = new Size(29, 22);
			buttonBrowseFile.TabIndex = 2;
			buttonBrowseFile.Text = "...";
			buttonBrowseFile.UseVisualStyleBackColor = true;
			buttonBrowseFile.Click += new EventHandler(buttonBrowseFile_Click);
			// 
			// openFileDialog
			// 
			openFileDialog.FileName = "openFileDialog1";
			// 
			// PageOpenFile
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(buttonBrowseFile);
			Controls.Add(labelFilePathHeader);
			Controls.Add(textFilename);
			Name = "PageOpenFile";
			Title = "Open File";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
