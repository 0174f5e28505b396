/*
 * Declares a factory that creates an IRetryHandler, with or without an ICircuitBreaker.
 */
namespace FenmeBex.Network
{
	public interface IRetryHandlerFactory
	{
		IRetryHandler Create();

		IRetryHandler Create(ICircuitBreaker circuitBreaker);
	}
}
