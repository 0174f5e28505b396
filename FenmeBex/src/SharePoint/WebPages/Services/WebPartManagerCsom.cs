using System;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth;
using FenmeBex.WorkflowMigrator.Common.ClaimsAuth.Extensions;
using Microsoft.SharePoint.Client;

namespace FenmeBex.SharePoint.WebPages.Services
{
	/// <summary>
	/// Provide an implementation of <see cref="IWebPartManager"/> service.
	/// </summary>
	public partial class WebPartManagerCsom : IWebPartManager
	{
		#region Private Fields

		private readonly ClientContextEx context;

		#endregion

		#region Ctor

		/// <param name="context">Instance of <see cref="ClientContextEx"/> object.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public WebPartManagerCsom(ClientContextEx context)
		{
			// All CSOM calls of this manager go through this one context, which must not be null.
			this.context = context ?? throw new ArgumentNullException("context");
		}

		#endregion
	}
}
