/*
 * Wizard page that loads the chosen package file when the user moves forward, and keeps the user
 * on the page if loading fails or the package holds no terms. It reuses the base open-file page,
 * setting its own description and file filter, and reads the wizard as the term wizard type.
 */
using FenmeBex.WorkflowManagement.Taxonomy;
using FenmeBex.WorkflowManagement.ZipPackage;
using FenmeBex.WorkflowMigrator.Properties;
using NLog;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FenmeBex.Migrator.UI.Model;
using FenmeBex.WorkflowMigrator.MigrateWizard;

namespace FenmeBex.WorkflowMigrator.MigrateTermWizard
{
	/// <summary>
	/// Page where you can select a package file to import the terms
	/// </summary>
	public class PageOpenFile : FenmeBex.WorkflowMigrator.MigrateWizard.PageOpenFile
	{
		private IContainer components;

		public PageOpenFile()
		{
			InitializeComponent();
		}

		public PageOpenFile(Wizard wizard) : base(wizard)
		{
			InitializeComponent();
			Description = Resources.StrTermOpenFileDesc;
			Filter = Resources.StrPackageTermFilter;
		}

		public new Wizard Wizard
		{
			// An incompatible wizard instance makes this cast throw InvalidCastException.
			get { return (Wizard) base.Wizard; }
		}


		/// <summary>
		/// Called when [deactivated]
		/// Loads the selected file after the NextButton has been clicked
		/// </summary>
		public override bool Deactivated()
		{
			// Base checks run first; if they reject, no file is opened.
			if (!base.Deactivated())
				return false;

			// Going back skips loading and leaves the wizard's package and terms as they were.
			if (Wizard.MoveForward)
			{
				try
				{
					Package package = new Package(SelectedFile);
					// Assigned before the empty check, so an empty package stays on the wizard.
					Wizard.SourcePackage = package;

					if (package.Terms.Count == 0)
					{
						MessageBox.Show(this, Resources.StrErrorNoTermsInFile, Resources.StrUploadTermButton,
							MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return false;
					}

					Wizard.Terms = package.Terms.ToArray();

					// With exactly one term the multi-term settings are not shown.
					if (Wizard.Terms.Length > 1)
					{
						Wizard.ShowSettingsMulti();
					}
				}
				catch (Exception ex)
				{
					// Any failure while opening or reading is logged in full and keeps the page.
					WriteLogFull(ex.ToString());
					MessageBox.Show(this, Resources.StrErrorLoadingTerms, Resources.StrUploadTermButton,
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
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
			components = new Container();
			AutoScaleMode = AutoScaleMode.Font;
		}
	}
}
