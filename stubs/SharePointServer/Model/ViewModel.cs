// The stand-in SharePoint server (these machines have no SharePoint): a view of a list (View), in web.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SharePointServer.Model
{
	internal sealed class ViewModel
	{
		public Guid Id { get; set; }

		public string Title { get; set; }

		public bool DefaultView { get; set; }

		public uint RowLimit { get; set; }

		public string ViewQuery { get; set; }

		public ViewFieldsModel ViewFields { get; set; } = new ViewFieldsModel();

		internal ListModel List { get; set; }

		public void Update(JObject changes)
		{
			Json.Populate(changes, this);
			List.Web.Save();
		}
	}

	/// <summary>
	/// A view's column names; changes are kept by the view's Update.
	/// </summary>
	internal sealed class ViewFieldsModel : List<string>
	{
		public void RemoveAll()
		{
			Clear();
		}
	}

	internal sealed class ViewModelCollection : List<ViewModel>
	{
		internal ListModel List { get; set; }

		public ViewModel GetById(Guid id)
		{
			var view = this.FirstOrDefault(v => v.Id == id) ?? throw new ArgumentException($"No view with the id {id} exists.");
			view.List = List;
			return view;
		}

		public ViewModel Add(ViewCreationModel parameters)
		{
			var view = new ViewModel
			{
				Id = Guid.NewGuid(), Title = parameters.Title, RowLimit = parameters.RowLimit, ViewQuery = parameters.Query,
				DefaultView = parameters.SetAsDefaultView || Count == 0, List = List,
			};
			view.ViewFields.AddRange(parameters.ViewFields ?? new string[0]);
			if (view.DefaultView)
				ForEach(v => v.DefaultView = false);
			Add(view);
			List.Web.Save();
			return view;
		}
	}

	internal sealed class ViewCreationModel
	{
		public string Title { get; set; }

		public string[] ViewFields { get; set; }

		public string Query { get; set; }

		public uint RowLimit { get; set; }

		public bool SetAsDefaultView { get; set; }
	}
}
