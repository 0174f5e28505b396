using System;
using System.Collections.Generic;
using System.Linq;

namespace FenmeBex.Network
{
	/// <summary>
	/// Asks its members in order: an error is retriable when one of them says so, and the first member that wraps it wins.
	/// </summary>
	public class CompositeRetryErrorSupport : IRetryErrorSupport
	{
		private readonly IList<IRetryErrorSupport> supports;

		public CompositeRetryErrorSupport(IList<IRetryErrorSupport> supports)
		{
			this.supports = supports ?? throw new ArgumentNullException(nameof(supports));
		}

		public int GetMinimalWaitInterval(Exception error)
		{
			return this.supports.Select(s => s.GetMinimalWaitInterval(error)).DefaultIfEmpty(0).Max();
		}

		public bool IsRetrySupported(Exception error)
		{
			return this.supports.Any(s => s.IsRetrySupported(error));
		}

		public bool WrapException(Exception error, out Exception customError)
		{
			foreach (var support in this.supports)
			{
				if (support.WrapException(error, out customError))
				{
					return true;
				}
			}

			customError = null;
			return false;
		}
	}
}
