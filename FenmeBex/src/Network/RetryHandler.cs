/*
 * Runs a caller's action and retries it when it throws, up to MaxAttempts attempts per round, with
 * a wait between attempts. After each failure, the AttemptFailed subscribers, the one-shot
 * disableAutoRetries flag and the error-support policy decide in turn whether to stop. Once the
 * limit is hit, RetryLimitExceeded subscribers may start a new round. Whenever retrying stops, the
 * error is logged and rethrown either as is or as the custom exception from
 * retryErrorSupport.WrapException. The synchronous and asynchronous versions follow the same
 * steps; only their way of waiting differs.
 */
using NLog;
using Microsoft.SharePoint.Client;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FenmeBex.Network
{
	/// <summary>
	/// This class is used to provide a resiliency for CSOM calls.
	/// </summary>
	public class RetryHandler : IRetryHandler
	{
		#region Pulbic Properties

		/// <summary>
		/// Checked to be above zero in the constructor; it bounds one round of attempts, not the
		/// total, because RetryLimitExceeded can restart the count.
		/// </summary>
		public int MaxAttempts { get; }

		/// <summary>
		/// A fresh random value per handler instance; the circuit-breaker decorator exposes its
		/// inner handler's value.
		/// </summary>
		public Guid Id { get; } = Guid.NewGuid();

		#endregion

		#region Protected Fields

		/// <summary>
		/// Set by DisableAutoRetry and cleared in the finally block of either ExecuteQuery method,
		/// so it affects only the call it precedes; it is shared by all calls on this instance.
		/// </summary>
		protected bool disableAutoRetries;
		protected readonly IRetryErrorSupport retryErrorSupport;

		#endregion

		#region Private Fields

		/// <summary>
		/// Maps the 1-based attempt number to a wait in milliseconds; with the factory's
		/// exponential formula, attempt 2 gives 500 * 3 = 1500.
		/// </summary>
		private readonly Func<int, int> delayIntervalFormula;

		#endregion

		#region Ctor

		public RetryHandler(IRetryErrorSupport retryErrorSupport, int maxAttempts, Func<int, int> delayIntervalFormula)
		{
			if (maxAttempts <= 0)
			{
				throw new ArgumentOutOfRangeException("maxAttempts");
			}

			this.MaxAttempts = maxAttempts;

			this.retryErrorSupport = retryErrorSupport ?? throw new ArgumentNullException("retryErrorSupport");

			this.delayIntervalFormula = delayIntervalFormula ?? throw new ArgumentNullException("delayIntervalFormula");
			// The formula is called once here, and only for attempt 1, as a sanity check.
			if (delayIntervalFormula(1) < 0) { throw new ArgumentException("The delayIntervalFormula is invalid."); }
		}

		#endregion

		#region Event Handlng

		public event EventHandler<AttemptFailedEventArgs> AttemptFailed;
		public event EventHandler<RetryLimitExceededEventArgs> RetryLimitExceeded;

		protected bool OnAttemptFailed(Exception error, int attempt)
		{
			AttemptFailedEventArgs args = new AttemptFailedEventArgs(error, attempt);
			AttemptFailed?.Invoke(this, args);
			// Subscribers can change ContinueNextRetries on the shared args; the value read after
			// all of them have run decides whether the loop goes on.
			return args.ContinueNextRetries;
		}

		protected bool OnRetryLimitExceeded(Exception error, int attempt)
		{
			RetryLimitExceededEventArgs e = new RetryLimitExceededEventArgs(error, attempt);
			this.RetryLimitExceeded?.Invoke(this, e);
			// True makes the loop reset its counter and begin a new round of attempts.
			return e.RetryQueryAgain;
		}
		#endregion

		#region IRetryHandler Members

		public IRetryHandler DisableAutoRetry()
		{
			this.disableAutoRetries = true;
			// Returns itself so the call can be chained, e.g.
			// DisableAutoRetry().ExecuteQuery(...).
			return this;
		}

		public void ExecuteQuery(Action action)
		{
			if (action == null) { throw new ArgumentNullException(nameof(action)); }

			try
			{
				for (int attempt = 1; attempt <= this.MaxAttempts; attempt++)
				{
					try
					{
						action();
						return;
					}
					catch (Exception error)
					{
						// Subscribers are asked first, so they can stop retrying even for errors
						// the policy would retry.
						if (!this.OnAttemptFailed(error, attempt)) 
						{
							this.LogExecuteQueryException(error);
							// A custom exception replaces the error when the policy supplies one;
							// otherwise the bare throw rethrows the original and keeps its stack
							// trace.
							if (this.retryErrorSupport.WrapException(error, out Exception customError))
							{
								throw customError;
							}
							else
							{
								throw;
							}
						}

						if (this.disableAutoRetries)
						{
							this.LogExecuteQueryException(error);
							if (this.retryErrorSupport.WrapException(error, out Exception customError))
							{
								throw customError;
							}
							else
							{
								throw;
							}
						}

						// Errors the policy does not recognize end the call at the first failure,
						// with no wait.
						if (!this.retryErrorSupport.IsRetrySupported(error))
						{
							this.LogExecuteQueryException(error);
							if (this.retryErrorSupport.WrapException(error, out Exception customError))
							{
								throw customError;
							}
							else
							{
								throw;
							}
						}

						if (attempt >= this.MaxAttempts)
						{
							if (this.OnRetryLimitExceeded(error, attempt))
							{
								// The loop's increment turns 0 into 1, so a new round of
								// MaxAttempts starts at once, without a delay: with MaxAttempts 5,
								// a failure on attempt 5 leads straight to attempt 1.
								attempt = 0;
							}
							else
							{
								this.LogExecuteQueryException(error);
								if (this.retryErrorSupport.WrapException(error, out Exception customError))
								{
									throw customError;
								}
								else
								{
									throw;
								}
							}
						}
						else
						{
							// The wait is the larger of the error's hint and the formula, e.g. a
							// 10000 ms hint and 1500 ms for attempt 2 give a 10000 ms wait.
							int retryIntervalFromError = this.retryErrorSupport.GetMinimalWaitInterval(error);
							int retryIntervalFromFormula = this.delayIntervalFormula(attempt);
							// Blocks the calling thread for the whole wait.
							Thread.Sleep(Math.Max(retryIntervalFromError, retryIntervalFromFormula));
						}
					}
				}
			}
			finally
			{
				// Runs on success and on a throw, so a DisableAutoRetry request never carries over
				// to a later call.
				this.disableAutoRetries = false;
			}
		}

		public async Task ExecuteQueryAsync(Func<Task> action)
		{
			if (action == null) { throw new ArgumentNullException(nameof(action)); }

			try
			{
				for (int attempt = 1; attempt <= this.MaxAttempts; attempt++)
				{
					try
					{
						await action();
						return;
					}
					catch (Exception error)
					{
						if (!this.OnAttemptFailed(error, attempt))
						{
							this.LogExecuteQueryException(error);
							if (this.retryErrorSupport.WrapException(error, out Exception customError))
							{
								throw customError;
							}
							else
							{
								throw;
							}
						}

						if (this.disableAutoRetries)
						{
							this.LogExecuteQueryException(error);
							if (this.retryErrorSupport.WrapException(error, out Exception customError))
							{
								throw customError;
							}
							else
							{
								throw;
							}
						}

						if (!this.retryErrorSupport.IsRetrySupported(error))
						{
							this.LogExecuteQueryException(error);
							if (this.retryErrorSupport.WrapException(error, out Exception customError))
							{
								throw customError;
							}
							else
							{
								throw;
							}
						}

						if (attempt >= this.MaxAttempts)
						{
							if (this.OnRetryLimitExceeded(error, attempt))
							{
								attempt = 0;
							}
							else
							{
								this.LogExecuteQueryException(error);
								if (this.retryErrorSupport.WrapException(error, out Exception customError))
								{
									throw customError;
								}
								else
								{
									throw;
								}
							}
						}
						else
						{
							int retryIntervalFromError = this.retryErrorSupport.GetMinimalWaitInterval(error);
							int retryIntervalFromFormula = this.delayIntervalFormula(attempt);
							// Unlike the synchronous version, waits without blocking a thread.
							await Task.Delay(Math.Max(retryIntervalFromError, retryIntervalFromFormula));
						}
					}
				}
			}
			finally
			{
				this.disableAutoRetries = false;
			}
		}
		#endregion

		#region Private Static Fields

		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		#endregion

		#region Private Methods

		/// <summary>
		/// Logs the error; for a CSOM ServerException it also logs the server-side code, type name,
		/// value, correlation id and server stack trace.
		/// </summary>
		private void LogExecuteQueryException(Exception e)
		{
			logger.Error(e, "The execute query failed with the exception.");
			if (e is ServerException server)
			{
				// The hex format writes negative codes in two's complement, e.g. -1 as ffffffff.
				logger.Error(string.Format("ServerErrorCode={0} (0x{1:x})", server.ServerErrorCode, server.ServerErrorCode));
				logger.Error("ServerErrorTypeName=" + server.ServerErrorTypeName);
				logger.Error("ServerErrorValue=" + server.ServerErrorValue);
				logger.Error("ServerErrorTraceCorrelationId=" + server.ServerErrorTraceCorrelationId);
				logger.Error("ServerStackTrace=" + server.ServerStackTrace);
			}
		}
		#endregion
	}
}
