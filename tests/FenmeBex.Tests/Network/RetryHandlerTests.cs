/*
 * Tests the retry rules of handlers made by a RetryHandlerFactory over a RetrySupportFactory. They
 * check which exceptions are retried, how many attempts are made, what DisableAutoRetry changes,
 * and how a circuit breaker passed to Create sees each failed attempt. Each test counts the calls
 * to the action given to ExecuteQuery to show how often it ran.
 */
using System;
using System.IO;
using FenmeBex.Network;
using FenmeBex.SharePoint.Common;
using Microsoft.SharePoint.Client;
using Xunit;

namespace FenmeBex.Tests.Network
{
	/// <summary>
	/// The retry rules every SharePoint call rests on, through the factory as both programs create it.
	/// </summary>
	public class RetryHandlerTests
	{
		private readonly RetryHandlerFactory factory = new RetryHandlerFactory(new RetrySupportFactory());

		[Fact]
		public void RetriableErrorIsRetriedThenSucceeds()
		{
			int calls = 0;
			// An IOException on the first call is retried, so the action runs twice and the second
			// run returns normally.
			factory.Create().ExecuteQuery(() => { if (++calls == 1) throw new IOException("reset"); });
			Assert.Equal(2, calls);
		}

		[Fact]
		public void NonRetriableErrorsAreThrownAtOnce()
		{
			int calls = 0;
			var handler = factory.Create();
			// The ArgumentException, and the ServerException with code 5, are each thrown
			// unwrapped after a single call, for two calls in all.
			Assert.Throws<ArgumentException>(() => handler.ExecuteQuery(() => { calls++; throw new ArgumentException("bad"); }));
			var server = Assert.Throws<ServerException>(() => handler.ExecuteQuery(() => { calls++; throw new ServerException("denied", 5, "X"); }));
			Assert.Equal(5, server.ServerErrorCode);
			Assert.Equal(2, calls);
		}

		[Fact]
		public void DisabledAutoRetryRunsOnceAndWrapsTheError()
		{
			int calls = 0;
			var handler = factory.Create();
			// With auto retry disabled, the IOException is not repeated. It is thrown wrapped in
			// RetriableNetworkException after one call.
			var error = Assert.Throws<RetriableNetworkException>(() => handler.DisableAutoRetry().ExecuteQuery(() => { calls++; throw new IOException("reset"); }));
			Assert.IsType<IOException>(error.InnerException);
			Assert.Equal(1, calls);
		}

		[Fact]
		public void PastTheLimitRetryLimitExceededIsRaisedAndTheErrorSurfaces()
		{
			int calls = 0;
			RetryLimitExceededEventArgs raised = null;
			var handler = factory.Create();
			handler.RetryLimitExceeded += (s, e) => raised = e;
			// This ServerException code is treated as retriable, so the action runs
			// factory.MaxAttempts times. The event reports the last attempt number, and the
			// ServerException is then thrown wrapped.
			var error = Assert.Throws<RetriableNetworkException>(() => handler.ExecuteQuery(() => { calls++; throw new ServerException("busy", -2147024860, "X"); }));
			Assert.Equal(factory.MaxAttempts, calls);
			Assert.Equal(factory.MaxAttempts, raised.Attempt);
			Assert.IsType<ServerException>(error.InnerException);
		}

		[Fact]
		public void CircuitBreakerSeesEveryAttempt()
		{
			var breaker = new CircuitBreakerFactory().Create();
			var handler = factory.Create(breaker);
			Exception seenByBreaker = null;
			// LastException is read inside AttemptFailed, which shows that the breaker has already
			// recorded the failure when the event is raised.
			handler.AttemptFailed += (s, e) => seenByBreaker = breaker.LastException;
			int calls = 0;
			handler.ExecuteQuery(() => { if (++calls == 1) throw new IOException("reset"); });
			Assert.IsType<IOException>(seenByBreaker);
			// Once the retry succeeds, LastException is cleared and the breaker stays closed.
			Assert.Null(breaker.LastException);
			Assert.True(breaker.IsClosed);

			// A failure with auto retry disabled is still recorded by the breaker.
			Assert.Throws<RetriableNetworkException>(() => handler.DisableAutoRetry().ExecuteQuery(() => throw new IOException("reset")));
			Assert.IsType<IOException>(breaker.LastException);
		}
	}
}
