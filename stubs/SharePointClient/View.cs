// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// A view of a list: its columns, CAML query and page size.
	/// </summary>
	public class View : ClientObject
	{
		internal View(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public Guid Id => GetProperty<Guid>(nameof(Id));

		public string Title => GetProperty<string>(nameof(Title));

		public bool DefaultView => GetProperty<bool>(nameof(DefaultView));

		public uint RowLimit
		{
			get => GetProperty<uint>(nameof(RowLimit));
			set => SetProperty(nameof(RowLimit), value);
		}

		public string ViewQuery
		{
			get => GetProperty<string>(nameof(ViewQuery));
			set => SetProperty(nameof(ViewQuery), value);
		}

		public ViewFieldCollection ViewFields => GetChild(nameof(ViewFields), (c, p) => new ViewFieldCollection(c, p));

		public void Update()
		{
			QueueUpdate();
		}
	}

	/// <summary>
	/// The internal names of a view's columns, in order.
	/// </summary>
	public class ViewFieldCollection : ClientObject, IEnumerable<string>
	{
		private List<string> names;

		internal ViewFieldCollection(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		internal override void Fill(JToken data)
		{
			names = data.ToObject<List<string>>();
		}

		public void Add(string strField)
		{
			Invoke(nameof(Add), strField);
		}

		public void RemoveAll()
		{
			Invoke(nameof(RemoveAll));
		}

		public IEnumerator<string> GetEnumerator()
		{
			// Enumerating before the view fields are loaded throws InvalidOperationException in
			// this stub, while the client library throws its CollectionNotInitializedException.
			return (names ?? throw new InvalidOperationException("The view fields have not been loaded.")).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public sealed class ViewCreationInformation
	{
		public string Title { get; set; }

		public string[] ViewFields { get; set; }

		public string Query { get; set; }

		public uint RowLimit { get; set; }

		public bool SetAsDefaultView { get; set; }
	}

	public class ViewCollection : ClientObjectCollection<View>
	{
		internal ViewCollection(ClientRuntimeContext context, JArray path) : base(context, path, (c, p) => new View(c, p))
		{
		}

		public View Add(ViewCreationInformation viewCreationInformation)
		{
			return InvokeNew(nameof(Add), (c, p) => new View(c, p), viewCreationInformation);
		}
	}
}
