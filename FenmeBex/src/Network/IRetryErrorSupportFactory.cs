/*
 * Declares a factory whose Create gives an IRetryErrorSupport.
 */
namespace FenmeBex.Network
{
	public interface IRetryErrorSupportFactory
	{
		IRetryErrorSupport Create();
	}
}
