// Replacement of the SharePoint client library (Microsoft.SharePoint.Client), which no registry serves:
// the object paths of its query protocol (the stand-in server's ProcessQuery resolves them).
using System;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;

namespace Microsoft.SharePoint.Client
{
	/// <summary>
	/// A path names a server object by steps from a root of the context ("Web", "Site", "Utility"):
	/// each step is {"name": N} for a property, or {"name": N, "args": [...]} for a method call.
	/// </summary>
	internal static class ObjectPath
	{
		public static JArray Property(JArray parent, string name)
		{
			return Append(parent, new JObject { ["name"] = name });
		}

		public static JArray Method(JArray parent, string name, params object[] args)
		{
			return Append(parent, new JObject { ["name"] = name, ["args"] = JArray.FromObject(args) });
		}

		/// <summary>
		/// The property an expression such as <c>s =&gt; s.Usage</c> names.
		/// </summary>
		public static string MemberName(LambdaExpression retrieval)
		{
			var body = retrieval.Body is UnaryExpression convert ? convert.Operand : retrieval.Body;
			if (body is MemberExpression member && member.Expression is ParameterExpression)
				return member.Member.Name;
			throw new NotSupportedException("Only a property of the loaded object can be named: " + retrieval);
		}

		private static JArray Append(JArray parent, JObject step)
		{
			var path = parent == null ? new JArray() : new JArray(parent);
			path.Add(step);
			return path;
		}
	}
}
