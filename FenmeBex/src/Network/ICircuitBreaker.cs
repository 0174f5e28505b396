/*
 * Declares a circuit breaker's open and closed state, its last exception, and synchronous and
 * asynchronous runs of an action.
 */
using System;
using System.Threading.Tasks;

namespace FenmeBex.Network
{
	public interface ICircuitBreaker
	{
		bool IsClosed { get; }

		bool IsOpen { get; }

		Exception LastException { get; }

		void ExecuteQuery(Action action);

		Task ExecuteQueryAsync(Func<Task> action);
	}
}
