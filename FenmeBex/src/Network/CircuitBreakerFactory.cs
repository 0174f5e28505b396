namespace FenmeBex.Network
{
	/// <summary>
	/// Provide an implementation of <see cref="ICircuitBreakerFactory"/>.
	/// </summary>
	public class CircuitBreakerFactory : ICircuitBreakerFactory
	{
		public CircuitBreakerFactory()
		{ }
		
		/// <summary>
		/// Creates a new instance of <see cref="ICircuitBreaker"/> class.
		/// </summary>
		public ICircuitBreaker Create()
		{
			// Each call returns a separate breaker, so LastException is never shared between
			// handlers.
			return new CircuitBreaker();
		}
	}
}
