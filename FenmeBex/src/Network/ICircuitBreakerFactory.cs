/*
 * Declares a factory whose Create gives an ICircuitBreaker.
 */
namespace FenmeBex.Network
{
	public interface ICircuitBreakerFactory
	{
		ICircuitBreaker Create();
	}
}
