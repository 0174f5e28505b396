using System;
using System.Drawing;
using System.Text;
using FenmeBex.WorkflowMigrator.MigrateWorkflowWizard;
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowManagement.Taxonomy;

namespace FenmeBex.WorkflowMigrator.MigrateTermWizard
{
	/// <summary>
	/// Represents a term upload operation.
	/// </summary>
	internal class ActionMigrateTerm : PageActionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ActionMigrateTerm"/> class
		/// with the specified <paramref name="termItem"/> item and <paramref name="options"/>.
		/// </summary>
		/// <param name="termItem">Term item to upload.</param>
		/// <param name="keeper">Overwrite option keeper.</param>
		/// <param name="options">Upload options.</param>
		/// <param name="isLicensed">Whether an extended version of FenmeBex Workflow Manager is installed.</param>
		public ActionMigrateTerm(TermItem termItem, OverwriteOptionKeeper keeper, TermItemUploadOptions options, bool isLicensed)
			: base(termItem.Title, options.LogFile)
		{
			Item = termItem;
			Options = options;
			IsLicensed = isLicensed;
			Url = options.TargetSiteContext.Url;
			Keeper = keeper;
		}

		/// <summary>
		/// Gets a value that indicates a term item to upload.
		/// </summary>
		public TermItem Item { get; private set; }

		/// <summary>
		/// Gets upload options.
		/// </summary>
		public TermItemUploadOptions Options { get; private set; }

		/// <summary>
		/// Gets whether an extended version of the solution is licensed.
		/// </summary>
		public bool IsLicensed { get; private set; }

		/// <summary>
		/// Gets a target URL.
		/// </summary>
		public string Url { get; private set; }

		/// <summary>
		/// Gets an overwrite option keeper.
		/// </summary>
		public OverwriteOptionKeeper Keeper { get; private set; }

		/// <summary>
		/// Runs the action.
		/// </summary>
		protected override void RunInternal()
		{
			// The action takes ownership of the options here. They are disposed when the run ends,
			// whatever the outcome, so they cannot be reused for a second run.
			using (Options)
			{
				EventHandler<UpdateProgressEventArgs> updateHandler = (e, a) =>
				{
					PercentDone = a.PercentDone;
					StatusMessage = a.Message;
				};
				Options.UpdateProgress += updateHandler;
				try
				{
					SubscribeRetryLimitExceeded(Options.TargetSiteContext.RetryHandler);
					// UploadTermImpl sets no AlreadyExistsAction for Skip, so this first attempt
					// keeps whatever the options already hold. An existing term set comes back as
					// the exception handled below.
					UploadTermImpl(OverwriteDialogResult.Skip);
					StatusMessage = string.Empty;
				}
				catch (MigrationItemAlreadyExistsException ex)
				{
					WriteLog("Term item exists on target site: {0}, asking user to overwrite...", ex.Title);
					// The keeper decides whether the user is asked or a remembered choice is
					// reused.
					var dlgResult = Keeper.GetOverwriteChoice(ex.Item, ex.Title, Item.SourcePath, Options.Url);
					WriteLog("Term item already exists on target site: {0}, action={1}", Item.Title, dlgResult);
					switch (dlgResult)
					{
						case OverwriteDialogResult.Overwrite:
						case OverwriteDialogResult.Rename:
							// The retry runs inside the catch block, so a second conflict or
							// failure propagates without another prompt.
							UploadTermImpl(dlgResult);
							if (dlgResult == OverwriteDialogResult.Rename)
							{
								StatusMessage = string.Format(Properties.Resources.StrItemHasBeenRenamed, Properties.Resources.StrTermSet, Options.NewTermTitle);
							}
							else if (dlgResult == OverwriteDialogResult.Overwrite)
							{
								StatusMessage = string.Format(Properties.Resources.StrItemHasBeenOverwritten, Properties.Resources.StrTermSet.ToLower());
							}
							break;
						case OverwriteDialogResult.Skip:
							// Skip ends the action as an error tagged through Data, so the term
							// set is reported as not copied.
							throw new Exception(string.Format(Properties.Resources.StrItemAlreadyExists, Properties.Resources.StrTermSet.ToLower(), Item.Title)) { Data = { { ExceptionType, ExceptionTypeValue } } };
						case OverwriteDialogResult.Cancel:
							throw new PageActionsAbortException();
						default:
							throw new InvalidOperationException();
					}
				}
				finally
				{
					// Progress always reaches 100, and the handlers are detached on success, error
					// and abort alike. This happens before the options are disposed.
					PercentDone = 100;
					Options.UpdateProgress -= updateHandler;
					UnsubscribeRetryLimitExceeded(Options.TargetSiteContext.RetryHandler);
				}
			}
		}

		/// <summary>
		/// Gets a detailed message.
		/// </summary>
		/// <param name="msg">A message.</param>
		/// <returns>A detailed message.</returns>
		public override string GetDetailedMessage(string msg)
		{
			var sb = new StringBuilder();
			sb.AppendFormat(Properties.Resources.StrTermSetDetailedMessageTitle, Environment.NewLine, Item.Title, Url, msg);
			// Leading and trailing line breaks are trimmed so the appended details do not open
			// with blank lines.
			sb.Append(DetailedMessage.Trim(Environment.NewLine.ToCharArray()));
			return sb.ToString();
		}

		/// <summary>
		/// Only Overwrite and Rename change AlreadyExistsAction; any other value leaves it as it
		/// is. The item's own context, when it has one, gets the retry-limit handler only for the
		/// duration of the upload.
		/// </summary>
		private void UploadTermImpl(OverwriteDialogResult choice)
		{
			switch (choice)
			{
				case OverwriteDialogResult.Overwrite:
					Options.AlreadyExistsAction = MigrationItemAlreadyExists.Overwrite;
					break;
				case OverwriteDialogResult.Rename:
					Options.AlreadyExistsAction = MigrationItemAlreadyExists.Rename;
					break;
			}
			WriteLog("Uploading the item from '{0}' to '{1}'.", Item.Path, Options.TargetTerm.Path);
			try
			{
				if (Item.Context != null)
				{
					SubscribeRetryLimitExceeded(Item.Context.RetryHandler);
				}
				Item.Upload(Options);
			}
			finally
			{
				if (Item.Context != null)
				{
					UnsubscribeRetryLimitExceeded(Item.Context.RetryHandler);
				}
			}
		}

		/// <summary>
		/// Gets an PageAction image.
		/// </summary>
		/// <returns>An Image object.</returns>
		public override Image GetImage()
		{
			return Item.GetIcon();
		}

		/// <summary>
		/// Gets the action mutex name.
		/// </summary>
		/// <returns>The action mutex name.</returns>
		public override string GetLockName()
		{
			// Every term action returns the same lock name, so these actions run one at a time.
			return Globals.ActionSingleThread;
		}
	}
}
