/*
 * Breaker states; the breaker's IsClosed counts HalfOpen as closed, not open.
 */
namespace FenmeBex.Network
{
	internal enum CircuitBreakerState { Closed, HalfOpen, Open }
}
