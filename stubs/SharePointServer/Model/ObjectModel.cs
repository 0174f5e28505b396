// The stand-in SharePoint server (these machines have no SharePoint): how ProcessQuery reads the model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace SharePointServer.Model
{
	/// <summary>
	/// Resolves the steps of an object path on the model classes by name (case-insensitively): a step
	/// {"name"} reads a public property, a step {"name", "args"} calls a public method. Adding a member
	/// to a model class makes it reachable.
	/// </summary>
	internal static class ObjectModel
	{
		public static object Step(object target, JObject step)
		{
			string name = (string)step["name"];
			if (target == null)
				throw new InvalidOperationException($"'{name}' was asked of an object that does not exist.");
			var type = target.GetType();
			if (step["args"] is JArray args)
			{
				// A collection's own Add(info) comes before the Add(item) of the list it derives from.
				var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).OrderBy(m => m.DeclaringType == type ? 0 : 1)
					.FirstOrDefault(m => m.DeclaringType != typeof(object) && m.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Count)
					?? throw new ArgumentException($"{Name(type)} has no method {name} with {args.Count} arguments.");
				var values = method.GetParameters().Select((p, i) => args[i].ToObject(p.ParameterType, Json.Serializer)).ToArray();
				try
				{
					return method.Invoke(target, values);
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException;
				}
			}
			return FindProperty(type, name).GetValue(target);
		}

		/// <summary>
		/// A loaded value as JSON: a scalar as it is, a collection as its items, an object with the
		/// selected properties, or with its scalar ones when none is selected.
		/// </summary>
		public static JToken Serialize(object value, IList<string> select)
		{
			if (value is JToken token)
				return token.DeepClone();
			if (value == null || IsScalar(value.GetType()))
				return value == null ? JValue.CreateNull() : JToken.FromObject(value);
			if (value is IEnumerable items)
				return new JArray(items.Cast<object>().Select(item => Serialize(item, null)));

			var result = new JObject();
			var properties = select != null && select.Count > 0
				? select.Select(name => FindProperty(value.GetType(), name))
				: value.GetType().GetProperties().Where(p => IsScalar(p.PropertyType) || typeof(JToken).IsAssignableFrom(p.PropertyType));
			foreach (var property in properties)
				result[property.Name] = Serialize(property.GetValue(value), null);
			return result;
		}

		private static PropertyInfo FindProperty(Type type, string name)
		{
			return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
				?? throw new ArgumentException($"{Name(type)} has no property {name}.");
		}

		private static bool IsScalar(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(Guid) || type == typeof(decimal);
		}

		private static string Name(Type type)
		{
			return type.Name.Replace("Model", "");
		}
	}
}
