using System;
using System.Collections.Generic;

namespace FenmeBex.SharePoint.Common
{
	/// <summary>
	/// Reads a long collection page by page on one client context (see ExecutePagedQuery): the query of
	/// the current page is queued, the caller runs it, then takes the page and completes it, which
	/// queues the next page; after a failed run the page is reset, which queues it again.
	/// </summary>
	public class PagedItemCollection<T> where T : class
	{
		private readonly Func<string, Func<KeyValuePair<IEnumerable<T>, string>>> queuePage;
		private Func<KeyValuePair<IEnumerable<T>, string>> readPage;
		private KeyValuePair<IEnumerable<T>, string>? page;
		private string position;

		/// <param name="queuePage">Queues the query of the page at a position (null for the first page) and
		/// returns what reads it after the query has run: its items and the position of the next page,
		/// null after the last page.</param>
		public PagedItemCollection(Func<string, Func<KeyValuePair<IEnumerable<T>, string>>> queuePage)
		{
			this.queuePage = queuePage ?? throw new ArgumentNullException(nameof(queuePage));
			this.ResetPage();
		}

		/// <summary>
		/// True once the last page has been completed.
		/// </summary>
		public bool IsCompleted { get; private set; }

		public IEnumerable<T> GetPage()
		{
			this.page = this.page ?? this.readPage();
			return this.page.Value.Key;
		}

		public void CompletePage()
		{
			this.GetPage();
			this.position = this.page.Value.Value;
			this.IsCompleted = this.position == null;
			if (!this.IsCompleted)
			{
				this.ResetPage();
			}
		}

		public void ResetPage()
		{
			this.page = null;
			this.readPage = this.queuePage(this.position);
		}
	}
}
