/*
 * Puts a circuit breaker inside an inner retry handler's loop: each single attempt of the action
 * runs through the breaker. The breaker therefore records every attempt's exception, not only the
 * final one. The inner handler's AttemptFailed and RetryLimitExceeded events are re-raised to this
 * decorator's subscribers, and Id is taken from the inner handler.
 */
using System;
using System.Threading.Tasks;

namespace FenmeBex.Network
{
	/// <summary>
	/// This class is used to provide a resiliency for CSOM calls with CircuitBreaker decoration.
	/// <seealso cref="RetryHandlerFactory.Create(ICircuitBreaker)"/>
	/// </summary>
	internal class RetryHandlerWithCircuitBreakerDecorator : IRetryHandler
	{
		#region Public Properties

		public Guid Id => this.innerHandler.Id;

		#endregion

		#region Private Fields

		private readonly ICircuitBreaker circuitBreaker;
		private readonly IRetryHandler innerHandler;

		#endregion

		#region Ctor

		public RetryHandlerWithCircuitBreakerDecorator(IRetryHandler innerHandler, ICircuitBreaker circuitBreaker)
		{
			this.innerHandler = innerHandler ?? throw new ArgumentNullException(nameof(innerHandler));
			// Subscribed in the constructor; the forwarded sender is the inner handler, and the
			// args object is the same one, so decisions such as ContinueNextRetries made by the
			// decorator's subscribers reach the inner loop.
			this.innerHandler.AttemptFailed += this.RaiseAttemptFailed;
			this.innerHandler.RetryLimitExceeded += this.RaiseRetryLimitExceeded;

			this.circuitBreaker = circuitBreaker ?? throw new ArgumentNullException(nameof(circuitBreaker));
		}
		#endregion

		#region Event Handling

		public event EventHandler<AttemptFailedEventArgs> AttemptFailed;
		public event EventHandler<RetryLimitExceededEventArgs> RetryLimitExceeded;

		#endregion

		#region IRetryHandling Members

		public IRetryHandler DisableAutoRetry()
		{
			// Returns the decorator, so chained calls after this still pass through the circuit breaker.
			this.innerHandler.DisableAutoRetry();
			return this;
		}

		public void ExecuteQuery(Action action)
		{
			// The breaker wraps the action, not the retry loop, so the inner handler retries
			// whatever the breaker rethrows.
			Action actionWithCircuitBreaker = () => this.circuitBreaker.ExecuteQuery(action);
			this.innerHandler.ExecuteQuery(actionWithCircuitBreaker);
		}

		public async Task ExecuteQueryAsync(Func<Task> action)
		{
			Func<Task> actionWithCircuitBreaker = async () => await this.circuitBreaker.ExecuteQueryAsync(action);
			await this.innerHandler.ExecuteQueryAsync(actionWithCircuitBreaker);
		}
		#endregion

		#region Private Methods

		private void RaiseAttemptFailed(object sender, AttemptFailedEventArgs e)
		{
			this.AttemptFailed?.Invoke(sender, e);
		}

		private void RaiseRetryLimitExceeded(object sender, RetryLimitExceededEventArgs e)
		{
			this.RetryLimitExceeded?.Invoke(sender, e);
		}
		#endregion
	}
}
