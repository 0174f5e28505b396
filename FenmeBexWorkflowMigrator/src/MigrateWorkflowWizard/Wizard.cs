/*
 * Sets up the workflow migration wizard. When workflows are passed it uses the copy button text,
 * and when they are null it uses the upload button text. It creates its pages, registers them in
 * order, and hides the optional ones. Those pages are then shown selectively: the file page when
 * no workflows are given, the multi-item settings page when more than one is given, and the
 * warnings page after actions complete if any migration reports unavailable fields or lists.
 */
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Workflows;
using FenmeBex.WorkflowMigrator.Common;
using FenmeBex.WorkflowMigrator.MigrateWizard;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Properties;


namespace FenmeBex.WorkflowMigrator.MigrateWorkflowWizard
{
	public class Wizard : MigrateWizard.Wizard
	{
		public Wizard(MigratorConsole console, IEnumerable<WorkflowItemBase> workflows, NodeSite targetSite, string itemsSource)
			: base(workflows != null ? Resources.StrCopyWorkflowButton : Resources.StrUploadWorkflowButton, console, workflows, targetSite, itemsSource)
		{
			Image = IsUploadWizard ? Resources.ImgUpload32 : Resources.ImgCopyWorkflow32;
			Text = Resources.StrMigratorWizard;

			PageWelcome = new PageWelcome(this);
			PageSettings = new PageSettings(this);
			PageSettingsMulti = new PageSettingsMulti(this);
			PageOpenFile = new PageOpenFile(this);
			PageWarnings = new PageWarnings(this);
#pragma warning disable CS0618 // Type or member is obsolete
			// Runs after the actions page finishes. It reveals the warnings page only if some
			// ActionMigrateWorkflow has at least one unavailable field or list.
			PageActions.ActionsCompleted += (object e, EventArgs a) =>
#pragma warning restore CS0618 // Type or member is obsolete
			{
				if (PageActions.Actions.OfType<ActionMigrateWorkflow>()
					.Where(mw => mw.UnavailableFields.Count() > 0 || mw.UnavailableLists.Count() > 0)
					.Any()
				)
					UndoPageSkipping(PageWarnings);
			};
			PageFinish = new PageFinish(this, Resources.StrMigrationFullSuccess, Resources.StrMigrationSuccessWithWarnings, Resources.StrMigrationError);

			AddPage(PageWelcome);
			AddPage(PageOpenFile);
			AddPage(PageTargetSite);
			AddPage(PageTargetSiteCredentials, PageTargetSite);
			AddPage(PageSettings);
			AddPage(PageSettingsMulti);
			AddPage(PageSummary);
			AddPage(PageActions);
			AddPage(PageWarnings, PageActions);

			// All four optional pages start skipped; the code below restores the ones that apply.
			SkipPage(PageOpenFile);
			SkipPage(PageSettingsMulti);
			SkipPage(PageWarnings);
			SkipPage(PageTargetSiteCredentials);

			// With 3 workflows, ShowSettingsMulti swaps in the multi-item settings page. With 1
			// workflow, the single settings page stays. With null, the user picks a file instead.
			if (Workflows == null)
				UndoPageSkipping(PageOpenFile);
			else if (Workflows.Count() > 1)
				ShowSettingsMulti();

			// In upload mode the target-site description is filled in with the lowercased workflow
			// word.
			if(IsUploadWizard)
				PageTargetSite.Description = String.Format(Resources.StrUploadWizardTargetSiteDesc, 
					Resources.StrWorkflow.ToLower());
			
		}

		/// <summary>
		/// Builds a new array on each call by casting every item. An item that is not a
		/// WorkflowItemBase makes the cast throw.
		/// </summary>
		public WorkflowItemBase[] Workflows
		{
			get
			{
				return
					Items == null
					? null
					: Items
						.Cast<WorkflowItemBase>()
						.ToArray();
			}

			set
			{
				Items = value;
			}
		}

		/// <summary>
		/// Hides the single-item settings page and shows the multi-item one in its place.
		/// </summary>
		public void ShowSettingsMulti()
		{
			SkipPage(PageSettings);
			UndoPageSkipping(PageSettingsMulti);
		}

		public PageSettingsCommon PageSettings { get; private set; }
		public PageSettingsCommon PageSettingsMulti { get; private set; }

		public PageOpenFile PageOpenFile { get; private set; }
		public PageWarnings PageWarnings { get; private set; }
	}
}
