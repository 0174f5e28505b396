// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// only the members the project's code calls.
using System;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// A list or document library.
	/// </summary>
	public partial class List : ClientObject
	{
		internal List(ClientRuntimeContext context, JArray path) : base(context, path)
		{
		}

		public Folder RootFolder => GetChild(nameof(RootFolder), (c, p) => new Folder(c, p));

		public Guid Id => GetProperty<Guid>(nameof(Id));

		public string Title => GetProperty<string>(nameof(Title));

		public string Description => GetProperty<string>(nameof(Description));

		public int BaseTemplate => GetProperty<int>(nameof(BaseTemplate));

		public BaseType BaseType => GetProperty<BaseType>(nameof(BaseType));

		public bool Hidden => GetProperty<bool>(nameof(Hidden));

		public int ItemCount => GetProperty<int>(nameof(ItemCount));

		public DateTime LastItemModifiedDate => GetProperty<DateTime>(nameof(LastItemModifiedDate));

		/// <summary>
		/// Whether a library keeps earlier versions of its files.
		/// </summary>
		public bool EnableVersioning
		{
			get => GetProperty<bool>(nameof(EnableVersioning));
			set => SetProperty(nameof(EnableVersioning), value);
		}

		public FieldCollection Fields => GetChild(nameof(Fields), (c, p) => new FieldCollection(c, p));

		public ViewCollection Views => GetChild(nameof(Views), (c, p) => new ViewCollection(c, p));

		public ListItemCollection GetItems(CamlQuery query)
		{
			return new ListItemCollection(Context, ObjectPath.Method(Path, nameof(GetItems), query));
		}

		public ListItem GetItemById(int id)
		{
			return new ListItem(Context, ObjectPath.Method(Path, nameof(GetItemById), id));
		}

		/// <summary>
		/// A new item; its values are set with the indexer and sent by <see cref="ListItem.Update"/>.
		/// </summary>
		public ListItem AddItem(ListItemCreationInformation parameters)
		{
			return InvokeNew(nameof(AddItem), (c, p) => new ListItem(c, p), parameters);
		}

		public void Update()
		{
			QueueUpdate();
		}

		public void DeleteObject()
		{
			Invoke(nameof(DeleteObject));
		}
	}
}
