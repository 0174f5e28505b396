using System;

namespace FenmeBex.SharePoint.Common
{
	/// <summary>
	/// A transient failure of a SharePoint call; the call may be repeated.
	/// </summary>
	public class RetriableContextException : Exception
	{
		public RetriableContextException(Exception innerException) : base(innerException?.Message, innerException)
		{ }
	}
}
