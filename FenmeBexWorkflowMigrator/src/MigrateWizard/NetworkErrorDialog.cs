/*
 * Shows a Windows task dialog that reports a network exception and asks the user to Retry or
 * Cancel. The constructor demands a non-null exception. ShowDialog builds the dialog from resource
 * strings and the exception message, maps two command buttons to enum values, and writes the
 * chosen value into Result.
 */
using FenmeBex.WorkflowManagement;
using FenmeBex.WorkflowMigrator.Properties;
using System;
using System.Windows.Forms;

namespace FenmeBex.WorkflowMigrator.MigrateWizard
{
	public class NetworkErrorDialog : INetworkErrorDialog, IUserDialog
	{
		/// <summary>
		/// Starts as Cancel, so a dialog closed through cancellation leaves Result as Cancel.
		/// </summary>
		public RetriableNetworkErrorDialogResult Result { get; set; } = RetriableNetworkErrorDialogResult.Cancel;

		Exception _error;
		public NetworkErrorDialog(Exception error)
		{
			_error = error ?? throw new ArgumentNullException(nameof(error));
		}

		public Exception Error => _error;

		public bool ShowDialog(IWin32Window owner)
		{
			var options = new TaskDialogInterop.TaskDialogOptions
			{
				MainInstruction = Resources.StrNetworkErrorDialogText,
				Content = _error.Message,
				Title = Globals.ProductShortName,
				AllowDialogCancellation = true,
				MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Error
			};

			var buttons = new TaskDialogCommandButtonCollection<RetriableNetworkErrorDialogResult>()
			{
				{ RetriableNetworkErrorDialogResult.Retry, Resources.StrNetworkErrorDialogRetry, Resources.StrNetworkErrorDialogRetryDesc },
				{ RetriableNetworkErrorDialogResult.Cancel, Resources.StrCancel, Resources.StrNetworkErrorDialogCancelDesc }
			};
			options.CommandButtons = buttons.ToStringArray();
			// owner must be non-null, because its handle is read directly.
			options.OwnerHandle = owner.Handle;

			var result = TaskDialogInterop.TaskDialog.Show(options);

			// Result is updated only on a button choice; the method returns false when the dialog
			// was cancelled.
			if (result.Result != TaskDialogInterop.TaskDialogSimpleResult.Cancel)
				Result = buttons.GetResult(result);

			return result.Result != TaskDialogInterop.TaskDialogSimpleResult.Cancel;
		}

		/// <summary>
		/// Opens clicked links that start with "http", treating data as a window handle, and
		/// returns true only when it did so.
		/// </summary>
		protected bool OnTaskDialogCallback(TaskDialogInterop.IActiveTaskDialog dlg, TaskDialogInterop.VistaTaskDialogNotificationArgs args, object data)
		{
			if (args.Notification == TaskDialogInterop.VistaTaskDialogNotification.HyperlinkClicked &&
				!String.IsNullOrEmpty(args.Hyperlink) && args.Hyperlink.StartsWith("http", StringComparison.OrdinalIgnoreCase))
			{
				FenmeBex.WorkflowMigrator.Common.Interop.OpenUrl((IntPtr)data, args.Hyperlink);
				return true;
			}
			return false;
		}
	}
}
