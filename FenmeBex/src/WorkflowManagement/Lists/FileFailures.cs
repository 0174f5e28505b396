using System;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// Runs the steps of one file; when a step fails, the event's handler chooses: retry, skip the file,
	/// skip it and every later failing file without asking, or cancel (the error is thrown). Without an
	/// answer the file is skipped, as with skip all.
	/// </summary>
	internal sealed class FileFailures
	{
		private readonly object sender;
		private readonly Func<EventHandler<FileUploadFailedEventArgs>> handler;
		private bool skipAll;

		public FileFailures(object sender, Func<EventHandler<FileUploadFailedEventArgs>> handler)
		{
			this.sender = sender;
			this.handler = handler;
		}

		/// <summary>
		/// False when the file is skipped.
		/// </summary>
		public bool Run(string filename, Action step)
		{
			while (true)
			{
				try
				{
					step();
					return true;
				}
				catch (Exception e)
				{
					if (this.skipAll)
						return false;
					var args = new FileUploadFailedEventArgs(filename, e);
					this.handler()?.Invoke(this.sender, args);
					switch (args.Handled ? args.Result : FileCopyFailedDialogResult.SkipAll)
					{
						case FileCopyFailedDialogResult.Retry:
							continue;
						case FileCopyFailedDialogResult.Skip:
							return false;
						case FileCopyFailedDialogResult.SkipAll:
							this.skipAll = true;
							return false;
						default:
							throw;
					}
				}
			}
		}
	}
}
