using System;

namespace FenmeBex.Network
{
	/// <summary>
	/// Provide implementation of <see cref="IRetryHandlerFactory"/>.
	/// </summary>
	public class RetryHandlerFactory : IRetryHandlerFactory
	{
		#region Public Properties

		/// <summary>
		/// The maximum attempts for retry a query.
		/// </summary>
		public int MaxAttempts { get; } = 5;

		#endregion

		#region Ctor

		public RetryHandlerFactory(IRetryErrorSupportFactory retryErrorSupportFactory)
		{
			this.retryErrorSupportFactory = retryErrorSupportFactory ?? throw new ArgumentNullException("retryErrorSupportFactory");
		}

		#endregion

		#region Private Fields

		private readonly IRetryErrorSupportFactory retryErrorSupportFactory;

		#endregion

		#region IRetryHandlerFactory Members

		/// <summary>
		/// Creates a new instance of <see cref="IRetryHandler"/> class.
		/// </summary>
		public IRetryHandler Create()
		{
			// Each handler gets a fresh error support instance and the tripling delay, not
			// LinearDelay.
			return new RetryHandler(retryErrorSupportFactory.Create(), MaxAttempts, ExponentialDelay);
		}

		/// <summary>
		/// Creates a new instance of <see cref="IRetryHandler"/> class with CircuitBreaker decoration.
		/// </summary>
		/// <param name="circuitBreaker">The CircuitBreaker instance which is used for the retry handler.</param>
		public IRetryHandler Create(ICircuitBreaker circuitBreaker)
		{
			// The breaker sits inside the retry loop, so it sees every single attempt, not just
			// the final result.
			return new RetryHandlerWithCircuitBreakerDecorator(this.Create(), circuitBreaker);
		}
		#endregion

		#region Protected Static Methods

		/// <summary>
		/// It calculates a delay.
		/// The calculation depends of the current attempt. The value will be from 500ms up to 20500ms (for 5 attempts).
		/// </summary>
		/// <param name="attempt">The current attempt. Note: The value must be more then 0.</param>
		protected static int LinearDelay(int attempt)
		{
			// Attempt 3 gives 5000 * 2 + 500 = 10500 ms.
			if (attempt <= 0) { throw new ArgumentOutOfRangeException("attempt"); }

			// 500, 5500, 10500, 15500, 20500, etc.
			return 5000 * (attempt - 1) + 500;
		}

		/// <summary>
		/// It calculates a delay.
		/// The calculation depends of the current attempt.
		/// </summary>
		/// <param name="attempt">The current attempt. Note: The value must be more then 0.</param>
		protected static int ExponentialDelay(int attempt)
		{
			// Attempt 5 gives 500 * 3^4 = 40500 ms; growth is tripling per attempt, so large
			// attempts can overflow int.
			if (attempt <= 0) { throw new ArgumentOutOfRangeException(nameof(attempt)); }

			// Applies incremental delays: 500ms, 1.5s, 4.5s, 13.5s, 40.5s, etc.
			return (int)(500d * Math.Pow(3, attempt - 1));
		}
		#endregion
	}
}
