// The stand-in SharePoint server (these machines have no SharePoint): a collection of the object model.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharePointServer.Model
{
	internal interface IModelItem
	{
		Guid Id { get; }
	}

	internal class ModelCollection<T> : List<T> where T : IModelItem
	{
		public ModelCollection()
		{
		}

		public ModelCollection(IEnumerable<T> items) : base(items)
		{
		}

		public T GetById(Guid id)
		{
			return this.FirstOrDefault(item => item.Id == id)
				?? throw new ArgumentException($"No {typeof(T).Name.Replace("Model", "")} with the id {id} exists.");
		}
	}
}
