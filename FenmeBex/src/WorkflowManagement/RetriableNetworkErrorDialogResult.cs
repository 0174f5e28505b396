/*
 * Two answers for a retriable network error: retry, or cancel.
 */
namespace FenmeBex.WorkflowManagement
{
	public enum RetriableNetworkErrorDialogResult
	{
		Retry,
		Cancel
	}
}
