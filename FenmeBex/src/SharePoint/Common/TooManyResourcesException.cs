using System;
using Microsoft.SharePoint.Client;

namespace FenmeBex.SharePoint.Common
{
	/// <summary>
	/// The server refused a request that asks for too much at once; a smaller request may pass.
	/// </summary>
	public class TooManyResourcesException : Exception
	{
		public const string TooManyResourcesMessage = "The request uses too many resources.";
		public const string RequestTooBig = "The request message is too big.";

		public TooManyResourcesException(ServerException innerException) : base(innerException?.Message, innerException)
		{ }
	}
}
