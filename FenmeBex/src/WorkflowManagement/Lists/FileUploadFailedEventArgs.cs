using System;

namespace FenmeBex.WorkflowManagement.Lists
{
	/// <summary>
	/// Raised when a file could not be read, saved or uploaded; the handler answers with <see cref="Result"/>.
	/// </summary>
	public class FileUploadFailedEventArgs : EventArgs
	{
		public FileUploadFailedEventArgs(string filename, Exception error)
		{
			this.Filename = filename;
			this.Error = error;
		}

		public string Filename { get; }

		public Exception Error { get; }

		public bool Handled { get; set; }

		public FileCopyFailedDialogResult Result { get; set; }
	}
}
