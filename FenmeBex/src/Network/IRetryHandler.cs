using System;
using System.Threading.Tasks;

namespace FenmeBex.Network
{
	/// <summary>
	/// Runs a query (action) again while its error is retriable, up to a limit of attempts.
	/// </summary>
	public interface IRetryHandler
	{
		Guid Id { get; }

		event EventHandler<AttemptFailedEventArgs> AttemptFailed;
		event EventHandler<RetryLimitExceededEventArgs> RetryLimitExceeded;

		/// <summary>
		/// The next call runs once, with no automatic retries.
		/// </summary>
		IRetryHandler DisableAutoRetry();

		void ExecuteQuery(Action action);

		Task ExecuteQueryAsync(Func<Task> action);
	}
}
