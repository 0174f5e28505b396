namespace FenmeBex.WorkflowManagement
{
	/// <summary>
	/// The answer to a failed file copy; the numbers match AutoRetryDialogResult.
	/// </summary>
	public enum FileCopyFailedDialogResult
	{
		Retry = 0,
		Skip = 1,
		SkipAll = 2,
		Cancel = 3
	}
}
