using System;
using System.Threading.Tasks;

namespace FenmeBex.Network
{
	
	/// <summary>
	/// This class provide a minimal implemenation of <see cref="ICircuitBreaker"/>. 
	/// </summary>
	internal class CircuitBreaker : ICircuitBreaker
	{
		#region Private Fields
		
		protected readonly object HalfOpenSyncRoot = new object();
		
		#endregion

		#region Ctor
		
		public CircuitBreaker()
		{
			// A new breaker starts closed, so IsClosed is true until State is set to Open.
			this.State = CircuitBreakerState.Closed;
		}

		#endregion

		#region ICircuitBreaker Members

		/// <summary>
		/// Gets or sets the state of the breaker (closed, half opened or open).
		/// </summary>
		protected CircuitBreakerState State { get; set; }
		
		/// <summary>
		/// Gets whether the breaker is closed.
		/// </summary>
		public bool IsClosed
		{
			get
			{
				// HalfOpen counts as closed here; only Open makes this false.
				return this.State != CircuitBreakerState.Open;
			}
		}
		
		/// <summary>
		/// Gets whether the breaker is open.
		/// </summary>
		public bool IsOpen
		{
			get
			{
				return this.State == CircuitBreakerState.Open;
			}
		}
		
		/// <summary>
		/// Gets the last exception from the query execution. Value can bu null in case of no results communication with the service.
		/// </summary>
		public Exception LastException { get; protected set; }

		/// <summary>
		/// Executes the specified query (action) using the CircuitBreaker pattern.
		/// </summary>
		public void ExecuteQuery(Action action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
					
			try
			{
				action();
				// Clearing only after success means LastException always reflects the most recent
				// call's outcome.
				this.LastException = null;
			}
			catch (Exception exc)
			{
				this.LastException = exc;
				// The error is rethrown unchanged so an outer retry handler still sees the
				// original type.
				throw;
			}
		}
		
		/// <summary>
		/// Executes the specified query (action) using the CircuitBreaker pattern asynchronously.
		/// </summary>
		public async Task ExecuteQueryAsync(Func<Task> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			try
			{
				await action();
				// Mirrors the synchronous path: success clears the recorded failure.
				this.LastException = null;
			}
			catch (Exception ex)
			{
				// The awaited exception is recorded, then rethrown with its stack kept by the bare
				// throw.
				this.LastException = ex;
				throw;
			}
		}
		#endregion
	}
}
